/*
 * Wraps one Animation component so callers can play clips, delay crossfades and pause or change
 * speeds by clip name. The constructor makes one ClipHolder per animation state, and the
 * clip-setting and pause methods act through those holders. Delayed crossfades wait on the
 * controller's own clock, which only Update advances, so the owner must call Update every frame
 * for them to fire. While paused, that clock stops, so a delay counts only unpaused time.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationController
{
	/// <summary>
	/// A crossfade waiting to start; fStartTime is measured on the controller's fTime clock, not on
	/// Time.time.
	/// </summary>
	private class QueuedAnim
	{
		public string sAnim;
		public float fStartTime;
		public float fFade;

		public QueuedAnim(string inAnim, float fInStartTime, float fInFade)
		{
			sAnim = inAnim;
			fStartTime = fInStartTime;
			fFade = fInFade;
		}
	}

	private Animation theAnimation;
	private Dictionary<string, ClipHolder> theClips = new Dictionary<string, ClipHolder>();
	private List<QueuedAnim> theQueue = new List<QueuedAnim>();
	private float fTime;
	private bool bPaused;

	public AnimationController(Animation inAnimation)
	{
		theAnimation = inAnimation;
		// Only the states present at construction get a holder, so clips added later are unknown
		// to HasClip, SetSpeed, SetLayer, SetTime and the pause methods.
		foreach (AnimationState theState in theAnimation)
		{
			theClips[theState.name] = new ClipHolder(theState);
		}
	}

	public Animation GetAnimComponent() { return theAnimation; }

	public bool HasClip(string sAnim) { return theClips.ContainsKey(sAnim); }

	public ClipHolder GetClipHolder(string sAnim)
	{
		ClipHolder theClip;
		theClips.TryGetValue(sAnim, out theClip);
		return theClip;
	}

	public void Update()
	{
		if (bPaused)
		{
			return;
		}

		fTime += Time.deltaTime;
		// Iterates over a copy so entries can be removed during the loop. Example: at fTime 2.0,
		// CrossFadeQueued("A", 0.5, 0.2) stores 2.5, and the first Update that brings fTime to 2.5
		// or more removes it and crossfades over 0.2 s.
		foreach (QueuedAnim theAnim in theQueue.ToArray())
		{
			if (theAnim.fStartTime <= fTime && theQueue.Remove(theAnim))
			{
				CrossFade(theAnim.sAnim, theAnim.fFade);
			}
		}
	}

	#region Playing
	public void Play(string sAnim) { theAnimation.Play(sAnim); }
	public void Play(string sAnim, PlayMode eMode) { theAnimation.Play(sAnim, eMode); }
	public void Stop() { theAnimation.Stop(); }
	public void CrossFade(string sAnim) { theAnimation.CrossFade(sAnim); }
	public void CrossFade(string sAnim, float fFade) { theAnimation.CrossFade(sAnim, fFade); }
	public void Blend(string sAnim, float fWeight, float fFade) { theAnimation.Blend(sAnim, fWeight, fFade); }

	/// <summary>
	/// Only states that are currently enabled are blended, each toward the same weight.
	/// </summary>
	public void BlendAllActiveToWeight(float fWeight, float fFade)
	{
		foreach (KeyValuePair<string, ClipHolder> theClip in theClips)
		{
			if (theClip.Value.IsPlaying())
			{
				Blend(theClip.Key, fWeight, fFade);
			}
		}
	}
	#endregion

	#region Queue
	public void CrossFadeQueued(string sAnim, float fDelay, float fFade)
	{
		theQueue.Add(new QueuedAnim(sAnim, fTime + fDelay, fFade));
	}

	public void ClearAnimQueue()
	{
		theQueue.Clear();
	}

	/// <summary>
	/// Renames every queued entry with the matching name and keeps its start time and fade; returns
	/// false when none matched.
	/// </summary>
	public bool SwapOutAnim(string animToFind, string newAnim)
	{
		bool bFound = false;
		foreach (QueuedAnim theAnim in theQueue)
		{
			if (theAnim.sAnim == animToFind)
			{
				theAnim.sAnim = newAnim;
				bFound = true;
			}
		}
		return bFound;
	}
	#endregion

	#region Clip Settings
	public void SetSpeed(string sAnim, float fSpeed)
	{
		if (HasClip(sAnim))
		{
			// Writes both the stored and the live speed, so SetBackAllPreviousSpeeds later returns
			// to this value.
			theClips[sAnim].fSpeed = theClips[sAnim].theState.speed = fSpeed;
		}
	}

	/// <summary>
	/// Changes only the live speeds and leaves each stored fSpeed alone, which is what
	/// SetBackAllPreviousSpeeds restores.
	/// </summary>
	public void SetAllSpeeds(float fSpeed)
	{
		foreach (ClipHolder theClip in theClips.Values)
		{
			theClip.theState.speed = fSpeed;
		}
	}

	public void SetBackAllPreviousSpeeds()
	{
		foreach (ClipHolder theClip in theClips.Values)
		{
			theClip.theState.speed = theClip.fSpeed;
		}
	}

	public void SetLayer(string sAnim, int nLayer)
	{
		if (HasClip(sAnim))
		{
			theClips[sAnim].theState.layer = nLayer;
		}
	}

	public void SetTime(string sAnim, float fClipTime)
	{
		if (HasClip(sAnim))
		{
			theClips[sAnim].theState.time = fClipTime;
		}
	}

	/// <summary>
	/// Returns 0 for an unknown clip. Example: a 2 s clip whose stored speed is -0.5 gives 2 / 0.5
	/// = 4 s; a stored speed of 0 gives an infinite float result.
	/// </summary>
	public float GetClipTimeFromSpeed(string sAnim)
	{
		return HasClip(sAnim) ? theClips[sAnim].TimeFromSpeed : 0.0f;
	}
	#endregion

	#region Pause
	/// <summary>
	/// Stops the queue clock and zeroes every clip's speed; UnPause restores the speeds each clip
	/// had when it was paused.
	/// </summary>
	public void Pause(string sAnim)
	{
		bPaused = true;
		foreach (ClipHolder theClip in theClips.Values)
		{
			theClip.Pause();
		}
	}

	public void UnPause(string sAnim)
	{
		bPaused = false;
		foreach (ClipHolder theClip in theClips.Values)
		{
			theClip.UnPause();
		}
	}
	#endregion
}
