/*
 * Base for owners of CoroutineMaster loops: subclasses set isPaused, StopLooping ends this
 * object's loops, and InBitMask tests whether two enum values share any bit.
 */
using System;

public abstract class CoroutineObject
{
	public bool isPaused { get; protected set; }

	protected static bool InBitMask(Enum theMask, Enum theFlag)
	{
		return (Convert.ToInt64(theMask) & Convert.ToInt64(theFlag)) != 0;
	}

	protected void StopLooping()
	{
		CoroutineMaster.StopLoops(this);
	}
}
