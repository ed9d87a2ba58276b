/// <summary>
/// Eight attack sound categories, with player variants numbered five to seven.
/// </summary>
public enum AttackSoundType
{
	None = 0,
	Soft = 1,
	Medium = 2,
	Heavy = 3,
	Special = 4,
	PlayerSoft = 5,
	PlayerMedium = 6,
	PlayerHeavy = 7
}
