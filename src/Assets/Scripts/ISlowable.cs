/// <summary>
/// Contract for setting animation speed to a value and restoring it.
/// </summary>
public interface ISlowable
{
	void SlowAnimationSpeed( float fSpeed );
	void ResumeAnimationSpeeds();
}
