/// <summary>
/// Holds only Unassigned at minus one and MAX at zero.
/// </summary>
public enum eTextureList
{
	Unassigned = -1,
	MAX = 0
}
