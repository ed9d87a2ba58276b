/*
 * Holds one AnimationState with a remembered speed, fSpeed. Pause saves the live speed and sets it
 * to zero, and UnPause restores it; a flag makes repeated Pause or UnPause calls do nothing.
 */
using UnityEngine;

public class ClipHolder
{
	public AnimationState theState;
	public float fSpeed;

	private float fPausedSpeed;
	private bool bPaused;

	public ClipHolder(AnimationState inState)
	{
		theState = inState;
		fSpeed = inState.speed;
	}

	public float Weight { get { return theState.weight; } }

	public bool IsPlaying()
	{
		return theState.enabled;
	}

	public float TimeFromSpeed { get { return theState.length / Mathf.Abs(fSpeed); } }

	public void Pause()
	{
		if (!bPaused)
		{
			bPaused = true;
			fPausedSpeed = theState.speed;
			theState.speed = 0.0f;
		}
	}

	public void UnPause()
	{
		if (bPaused)
		{
			bPaused = false;
			theState.speed = fPausedSpeed;
		}
	}
}
