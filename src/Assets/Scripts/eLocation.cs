/// <summary>
/// Four venues: the gym at zero, then three ring tiers.
/// </summary>
public enum eLocation
{
	Gym = 0,
	RingLocal = 1,
	RingRegional = 2,
	RingWorld = 3
}
