/*
 * Runs delayed calls and repeating loops on a hidden singleton object, created on first use. Timed
 * loops run in a coroutine every fRate seconds, and fixed loops run in FixedUpdate. Both skip
 * their call while the owner is paused and end once StopLoops flags them for that owner. Each loop
 * keeps its owner, a CoroutineObject, whose isPaused gates every call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CoroutineMaster : MonoBehaviour
{
	public delegate void NoParam();
	public delegate void OneParam(object theParam);

	private class Loop
	{
		public NoParam theCall;
		public CoroutineObject theOwner;
		public bool bFixed;
		public bool bStopped;

		public Loop(NoParam inCall, CoroutineObject inOwner, bool bInFixed)
		{
			theCall = inCall;
			theOwner = inOwner;
			bFixed = bInFixed;
		}
	}

	private static CoroutineMaster theInstance;
	private List<Loop> theLoops = new List<Loop>();

	private static CoroutineMaster Instance
	{
		get
		{
			// Unity's object test also treats a destroyed component as missing, so a new instance
			// is made after destruction.
			if (!theInstance)
			{
				theInstance = new GameObject("CoroutineMaster").AddComponent<CoroutineMaster>();
			}
			return theInstance;
		}
	}

	#region Register
	public static void RegisterCoroutine(NoParam theCall, float fDelay)
	{
		Instance.StartCoroutine(Instance.IEDelay(theCall, fDelay));
	}

	public static void RegisterCoroutine(OneParam theCall, object theParam, float fDelay)
	{
		// Wraps the call and its parameter in a closure so it can use the no-parameter path.
		RegisterCoroutine(delegate { theCall(theParam); }, fDelay);
	}

	public static void RegisterLoopLogic(NoParam theCall, float fRate, CoroutineObject theOwner)
	{
		// Timed loops are also kept in theLoops so StopLoops can find them; the coroutine holds
		// the same Loop object.
		Instance.StartCoroutine(Instance.IELoop(Instance.AddLoop(theCall, theOwner, false), fRate));
	}

	public static void RegisterFixedLoopLogic(NoParam theCall, CoroutineObject theOwner)
	{
		Instance.AddLoop(theCall, theOwner, true);
	}

	public static void StopLoops(CoroutineObject theOwner)
	{
		foreach (Loop theLoop in Instance.theLoops)
		{
			// Flags before removing, because a running coroutine keeps its Loop after removal and
			// stops only on the flag.
			theLoop.bStopped |= theLoop.theOwner == theOwner;
		}
		Instance.theLoops.RemoveAll(delegate(Loop theLoop) { return theLoop.bStopped; });
	}
	#endregion

	private Loop AddLoop(NoParam theCall, CoroutineObject theOwner, bool bFixed)
	{
		Loop theLoop = new Loop(theCall, theOwner, bFixed);
		theLoops.Add(theLoop);
		return theLoop;
	}

	private IEnumerator IEDelay(NoParam theCall, float fDelay)
	{
		yield return new WaitForSeconds(fDelay);
		theCall();
	}

	private IEnumerator IELoop(Loop theLoop, float fRate)
	{
		while (!theLoop.bStopped)
		{
			yield return new WaitForSeconds(fRate);
			// The flag is checked again after waiting, so a loop stopped during the wait never
			// fires. A paused owner skips the call but keeps the loop alive, and the first call
			// comes after one fRate.
			if (!theLoop.bStopped && !theLoop.theOwner.isPaused)
			{
				theLoop.theCall();
			}
		}
	}

	void FixedUpdate()
	{
		// Iterates a copy so a call that registers or stops loops does not disturb the
		// enumeration.
		foreach (Loop theLoop in theLoops.ToArray())
		{
			if (theLoop.bFixed && !theLoop.bStopped && !theLoop.theOwner.isPaused)
			{
				theLoop.theCall();
			}
		}
	}
}
