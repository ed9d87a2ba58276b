/// <summary>
/// Flags enum of four single-bit block directions, combinable with OR.
/// </summary>
[System.Flags]
public enum BlockBitmask
{
	None = 0,
	BlockUp = 1,
	BlockDown = 2,
	BlockLeft = 4,
	BlockRight = 8
}
