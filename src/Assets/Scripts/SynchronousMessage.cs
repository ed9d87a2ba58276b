/// <summary>
/// Holds three strings: target object, callback name and message text.
/// </summary>
struct SynchronousMessage
{
	public string obj;
	public string callback;
	public string message;
}
