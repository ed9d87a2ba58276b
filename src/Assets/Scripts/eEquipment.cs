/// <summary>
/// Exercise machine kinds numbered zero to two, plus unknown at three.
/// </summary>
public enum eEquipment
{
	stepper = 0,
	ellipitical = 1,
	treadmill = 2,
	unknown = 3
}
