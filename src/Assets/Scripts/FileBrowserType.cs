/// <summary>
/// Two-value choice between selecting a file or a directory.
/// </summary>
public enum FileBrowserType
{
	File,
	Directory
}
