/// <summary>
/// Rank tiers Local through National, with Win as value three.
/// </summary>
public enum eRank
{
	Local = 0,
	Regional = 1,
	National = 2,
	Win = 3
}
