// Stand-in for the iTween plug-in: each tween is an iTween component on its target that moves, turns, shakes or
// fades it over "time" after "delay" with easing, and sends "onstart"/"oncomplete" by SendMessage, as the plug-in does.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each launch adds an iTween component to the target and records it in a shared static list; Start
/// waits out any delay, then TweenStart sends any onstart message, settles clashes with running
/// tweens of the same kind and records start values, after which Update applies eased progress each
/// frame until it sends any oncomplete message and removes the component.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType { easeInQuad, easeOutExpo, easeInOutSine }

	private static List<iTween> theTweens = new List<iTween>();

	private Hashtable theArgs;
	private string sType, sMethod;
	private float fTime, fDelay, fRunning;
	private EaseType eEase;
	private bool bLocal, bRunning;
	private Vector3 vFrom, vTo;
	private Quaternion qFrom, qTo;
	private Renderer[] theRenderers;
	private Color[] theFromColors;

	#region Launching
	/// <summary>
	/// An odd argument count silently drops the last argument here, whereas iTween logs an error
	/// and returns null.
	/// </summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable theTable = new Hashtable(args.Length / 2);
		for (int i = 0; i < args.Length - 1; i += 2)
		{
			theTable.Add(args[i], args[i + 1]);
		}
		return theTable;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, "move", "add"); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", "to"); }
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, "rotate", "add"); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, "shake", "position"); }
	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, "color", "to"); }
	public static void FadeTo(GameObject target, float alpha, float time) { FadeTo(target, Hash("alpha", alpha, "time", time)); }

	private static void Launch(GameObject target, Hashtable args, string sType, string sMethod)
	{
		iTween theTween = target.AddComponent<iTween>();
		theTweens.RemoveAll(t => !t);
		theTweens.Add(theTween);
		theTween.theArgs = args;
		theTween.sType = sType;
		theTween.sMethod = sMethod;
		// A missing "time" becomes zero here, so the tween ends on its first frame, unlike iTween,
		// which defaults to one second.
		theTween.fTime = Convert.ToSingle(args["time"]);
		theTween.fDelay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		theTween.eEase = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
		theTween.bLocal = args.Contains("islocal") && (bool)args["islocal"];
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween theTween in theTweens.FindAll(t => t && t.gameObject == target))
		{
			theTween.Dispose();
		}
	}
	#endregion

	#region Paths
	public static Vector3 PointOnPath(Transform[] path, float percent)
	{
		Vector3[] pts = new Vector3[path.Length + 2];
		for (int i = 0; i < path.Length; i++)
		{
			pts[i + 1] = path[i].position;
		}
		int n = pts.Length;
		pts[0] = pts[1] + (pts[1] - pts[2]);
		pts[n - 1] = pts[n - 2] + (pts[n - 2] - pts[n - 3]);
		if (pts[1] == pts[n - 2])
		{
			pts[0] = pts[n - 3];
			pts[n - 1] = pts[2];
		}
		int nSections = n - 3, nCurrent = Math.Min((int)Math.Floor(percent * nSections), nSections - 1);
		float u = percent * nSections - nCurrent;
		Vector3 a = pts[nCurrent], b = pts[nCurrent + 1], c = pts[nCurrent + 2], d = pts[nCurrent + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}

	public static void PutOnPath(GameObject target, Transform[] path, float percent)
	{
		target.transform.position = PointOnPath(path, percent);
	}

	/// <summary>
	/// Draws nothing in this stub, whereas iTween draws the path with gizmos.
	/// </summary>
	public static void DrawPathGizmos(Transform[] path) { }
	#endregion

	#region Running
	private IEnumerator Start()
	{
		if (fDelay > 0f)
		{
			yield return new WaitForSeconds(fDelay);
		}
		TweenStart();
	}

	private void TweenStart()
	{
		CallBack("onstart");
		if (ConflictCheck())
		{
			return;
		}
		vFrom = bLocal ? transform.localPosition : transform.position;
		qFrom = bLocal ? transform.localRotation : transform.rotation;
		object theTarget = theArgs["position"] ?? theArgs["rotation"] ?? theArgs["amount"];
		if (sType == "move")
		{
			vTo = sMethod == "add" ? vFrom + qFrom * (Vector3)theTarget : (Vector3)theTarget;
		}
		else if (sType == "rotate")
		{
			vTo = (Vector3)theTarget;
			qTo = Quaternion.Euler(vTo);
		}
		else if (sType == "shake")
		{
			vTo = (Vector3)theArgs["amount"];
		}
		else
		{
			theRenderers = GetComponentsInChildren<Renderer>();
			theFromColors = Array.ConvertAll(theRenderers, r => r.material.color);
			vTo.x = Convert.ToSingle(theArgs["alpha"] ?? theArgs["amount"]);
		}
		bRunning = true;
	}

	private bool ConflictCheck()
	{
		foreach (iTween theOther in theTweens.FindAll(t => t && t.gameObject == gameObject))
		{
			if (theOther == this || !theOther.bRunning || theOther.sType != sType)
			{
				continue;
			}
			if (theOther.sMethod != sMethod)
			{
				return false;
			}
			bool bSame = theOther.theArgs.Count == theArgs.Count;
			foreach (DictionaryEntry theEntry in theArgs)
			{
				bSame &= theOther.theArgs.Contains(theEntry.Key) && Equals(theOther.theArgs[theEntry.Key], theEntry.Value);
			}
			(bSame ? this : theOther).Dispose();
			return bSame;
		}
		return false;
	}

	private void Update()
	{
		if (!bRunning)
		{
			return;
		}
		float fPercent = fTime > 0f ? fRunning / fTime : 1f;
		if (fPercent < 1f)
		{
			Apply(fPercent);
			fRunning += Time.deltaTime;
			return;
		}
		bRunning = false;
		Apply(1f);
		CallBack("oncomplete");
		Dispose();
	}

	private void Apply(float fPercent)
	{
		float t = fPercent >= 1f ? 1f : Ease(fPercent);
		if (sType == "move")
		{
			SetPosition(Vector3.Lerp(vFrom, vTo, t));
		}
		else if (sType == "rotate")
		{
			Quaternion q = sMethod == "add" ? qFrom * Quaternion.Euler(vTo * t) : Quaternion.Slerp(qFrom, qTo, t);
			if (bLocal) transform.localRotation = q; else transform.rotation = q;
		}
		else if (sType == "shake")
		{
			Vector3 vShake = Vector3.Scale(vTo, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)));
			SetPosition(fPercent >= 1f ? vFrom : vFrom + vShake * (1f - fPercent));
		}
		else
		{
			for (int i = 0; i < theRenderers.Length; i++)
			{
				Color theTo = theFromColors[i];
				theTo.a = vTo.x;
				theRenderers[i].material.color = Color.Lerp(theFromColors[i], theTo, t);
			}
		}
	}

	private void SetPosition(Vector3 v)
	{
		if (bLocal) transform.localPosition = v; else transform.position = v;
	}

	private float Ease(float t)
	{
		switch (eEase)
		{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeInOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
			default: return 1f - Mathf.Pow(2f, -10f * t);
		}
	}

	private void CallBack(string sCallback)
	{
		if (!theArgs.Contains(sCallback))
		{
			return;
		}
		GameObject theTarget = (GameObject)theArgs[sCallback + "target"] ?? gameObject;
		theTarget.SendMessage((string)theArgs[sCallback], null, SendMessageOptions.DontRequireReceiver);
	}

	private void Dispose()
	{
		bRunning = false;
		enabled = false;
		StopAllCoroutines();
		theTweens.Remove(this);
		Destroy(this);
	}
	#endregion
}
