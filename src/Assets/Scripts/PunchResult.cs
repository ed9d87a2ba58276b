/// <summary>
/// Six possible punch outcomes, declared from Miss through Knockout.
/// </summary>
public enum PunchResult
{
	Miss,
	Block,
	Dodge,
	HalfBlock,
	Hit,
	Knockout
}
