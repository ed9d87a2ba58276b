/// <summary>
/// Single-method contract for adding an entry for the current time.
/// </summary>
public interface IRecordTime
{
	void AddEntryForTime();
}
