// Engine stand-in: headless replacement for Unity's coroutines and yield instructions (see README)
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Coroutines advance only through Ready and Step: a yielded IEnumerator runs nested on the
	/// stack, and any other yielded value holds the coroutine until Ready lets it resume.
	/// </summary>
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float fSeconds;
		public WaitForSeconds(float seconds) { fSeconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour theOwner;
		internal string sMethod;
		internal Stack<IEnumerator> theStack = new Stack<IEnumerator>();
		internal object theWait;
		internal double dResumeAt;
		internal int nYieldFrame;
		internal bool bDone;

		internal bool Ready(bool bEndOfFrame)
		{
			if (bDone) return false;
			if (theWait is WaitForEndOfFrame) return bEndOfFrame;
			if (bEndOfFrame || nYieldFrame >= Time.frameCount) return false;
			if (theWait is WaitForSeconds) return Time.dTime >= dResumeAt - 1e-6;
			if (theWait is Coroutine) return ((Coroutine)theWait).bDone;
			if (theWait is WWW) return ((WWW)theWait).isDone;
			return true;
		}

		internal void Step()
		{
			while (theStack.Count > 0)
			{
				IEnumerator e = theStack.Peek();
				bool bMoved;
				try { bMoved = e.MoveNext(); }
				catch (Exception ex) { EngineHost.Report(ex); bMoved = false; theStack.Clear(); break; }
				if (bDone) return;
				if (!bMoved) { theStack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator) { theStack.Push((IEnumerator)y); continue; }
				theWait = y;
				nYieldFrame = Time.frameCount;
				if (y is WaitForSeconds) dResumeAt = Time.dTime + ((WaitForSeconds)y).fSeconds;
				return;
			}
			bDone = true;
		}
	}
}
