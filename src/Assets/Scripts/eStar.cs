/// <summary>
/// Three star kinds numbered zero to two, plus None at three.
/// </summary>
public enum eStar
{
	Punch = 0,
	Recovery = 1,
	Retaliate = 2,
	None = 3
}
