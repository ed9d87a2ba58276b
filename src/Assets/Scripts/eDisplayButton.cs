/// <summary>
/// Four face buttons X, Y, A, B, with eNone as four.
/// </summary>
public enum eDisplayButton
{
	eX = 0,
	eY = 1,
	eA = 2,
	eB = 3,
	eNone = 4
}
