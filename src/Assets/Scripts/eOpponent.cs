/// <summary>
/// Seven opponent identities numbered zero to six, ending with Shadow.
/// </summary>
public enum eOpponent
{
	BrickwallBrooser = 0,
	BomberBill = 1,
	HeaveAwayHiggins = 2,
	MinorLeagueMartin = 3,
	LennyTheLifter = 4,
	ButcherPete = 5,
	Shadow = 6
}
