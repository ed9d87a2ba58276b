/// <summary>
/// Combinable boxer condition flags; Ready is zero, meaning no flag set.
/// </summary>
[System.Flags]
public enum BoxerState
{
	Ready = 0,
	InHit = 1,
	InBlockDodge = 4,
	InRecovery = 8,
	Staggered = 16,
	KnockedOut = 32,
	Interrupted = 64,
	Dazed = 128,
	Paused = 256,
	STARPOWER_ATTACK = 512,
	STARPOWER_COUNTER = 1024
}
