// Engine stand-in: headless replacement for Unity's legacy Animation (see README)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public int intParameter;
		public float floatParameter;
		public string stringParameter;
	}

	public sealed class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
		public AnimationEvent[] events = new AnimationEvent[0];
	}

	public class TrackedReference
	{
		public static implicit operator bool(TrackedReference exists) { return (object)exists != null; }
	}

	public sealed class AnimationState : TrackedReference
	{
		internal Animation theAnimation;
		internal float fTarget, fFadeSpeed;
		internal bool bFading, bStopAfterFade, bFresh;
		internal List<Transform> theMixing = new List<Transform>();
		WrapMode eWrap;

		public string name;
		public AnimationClip clip;
		public float weight, time, speed = 1f;
		public int layer;
		public bool enabled;
		public AnimationBlendMode blendMode;

		public float length { get { return clip.length; } }

		public WrapMode wrapMode
		{
			get { return eWrap != WrapMode.Default ? eWrap : clip.wrapMode != WrapMode.Default ? clip.wrapMode : theAnimation.wrapMode; }
			set { eWrap = value; }
		}

		/// <summary>
		/// This stub only stores the transform, and nothing reads theMixing. Unity instead limits
		/// the state to that transform's hierarchy.
		/// </summary>
		public void AddMixingTransform(Transform mix) { theMixing.Add(mix); }

		internal void Start()
		{
			if (!enabled) bFresh = true;
			enabled = true;
		}

		internal void Halt()
		{
			enabled = bFading = bStopAfterFade = false;
			weight = time = 0f;
		}

		internal void FadeTo(float fWeight, float fLength, bool bStop)
		{
			fTarget = fWeight;
			bStopAfterFade = bStop;
			bFading = fLength > 0f;
			if (bFading) fFadeSpeed = Math.Abs(fWeight - weight) / fLength;
			else weight = fWeight;
			if (!bFading && bStop && fWeight == 0f) Halt();
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		internal AnimationClip[] clips = new AnimationClip[0];
		List<AnimationState> theStates;
		bool bTouched, bAutoDone;

		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		List<AnimationState> States()
		{
			if (theStates != null) return theStates;
			theStates = new List<AnimationState>();
			foreach (AnimationClip c in clips) AddState(c);
			if (clip == null && clips.Length > 0) clip = clips[0];
			if (clip != null && this[clip.name] == null) AddState(clip);
			return theStates;
		}

		void AddState(AnimationClip c) { theStates.Add(new AnimationState { theAnimation = this, name = c.name, clip = c }); }

		public AnimationState this[string name] { get { return States().Find(s => s.name == name); } }

		public IEnumerator GetEnumerator() { return States().ToArray().GetEnumerator(); }

		public bool isPlaying { get { return States().Exists(s => s.enabled); } }

		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		#region Playing
		public bool Play()
		{
			States();
			return clip != null && Play(clip.name, PlayMode.StopSameLayer);
		}
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState theState = Named(animation);
			if (theState == null) return false;
			StopOthers(theState, mode, 0f);
			theState.Start();
			theState.FadeTo(1f, 0f, false);
			return true;
		}

		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState theState = Named(animation);
			if (theState == null) return;
			StopOthers(theState, mode, fadeLength);
			theState.Start();
			theState.FadeTo(1f, fadeLength, false);
		}

		public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f)
		{
			AnimationState theState = Named(animation);
			if (theState == null) return;
			theState.Start();
			theState.FadeTo(targetWeight, fadeLength, false);
		}

		public void Stop()
		{
			bTouched = true;
			foreach (AnimationState s in States()) s.Halt();
		}

		AnimationState Named(string sName)
		{
			bTouched = true;
			AnimationState s = this[sName];
			if (s == null) Debug.LogWarning("The animation state " + sName + " could not be played because it couldn't be found!");
			return s;
		}

		void StopOthers(AnimationState theState, PlayMode mode, float fFade)
		{
			foreach (AnimationState s in States())
				if (s != theState && s.enabled && (mode == PlayMode.StopAll || s.layer == theState.layer)) s.FadeTo(0f, fFade, true);
		}
		#endregion

		#region Frame
		internal override void OnEngineEnable()
		{
			if (bAutoDone) return;
			bAutoDone = true;
			States();
			if (playAutomatically && !bTouched && clip != null) Play();
		}

		/// <summary>
		/// This stub advances only weights, times, stopping and events; no clip is ever sampled
		/// onto Transforms. Unlike in Unity, nothing in the scene moves, and blendMode and mixing
		/// transforms have no effect.
		/// </summary>
		internal override void OnEngineFrame()
		{
			OnEngineEnable();
			float dt = Time.deltaTime;
			foreach (AnimationState s in States())
			{
				if (!s.enabled) continue;
				if (s.bFading)
				{
					float fStep = s.fFadeSpeed * dt;
					s.weight = Math.Abs(s.fTarget - s.weight) <= fStep ? s.fTarget : s.weight + Math.Sign(s.fTarget - s.weight) * fStep;
					if (s.weight == s.fTarget)
					{
						s.bFading = false;
						if (s.bStopAfterFade && s.weight == 0f) { s.Halt(); continue; }
					}
				}
				float fFrom = s.time, fTo = s.time + dt * s.speed, fLength = s.length;
				WrapMode w = s.wrapMode;
				bool bRepeat = w == WrapMode.Loop || w == WrapMode.PingPong;
				bool bInclusive = s.bFresh;
				s.bFresh = false;
				s.time = fTo;
				if (s.weight > 0f) FireEvents(s, Math.Min(fFrom, fTo), Math.Max(fFrom, fTo), bInclusive, bRepeat ? fLength : 0f);
				if (s.time != fTo || !s.enabled) continue;
				bool bEnd = bRepeat ? fLength > 0f && Math.Floor(fFrom / fLength) != Math.Floor(fTo / fLength) : s.speed >= 0f ? fFrom < fLength && fTo >= fLength : fTo <= 0f;
				if (!bEnd) continue;
				if (!bRepeat && w != WrapMode.ClampForever) s.Halt();
			}
		}

		void FireEvents(AnimationState s, float fLow, float fHigh, bool bInclusive, float fPeriod)
		{
			foreach (AnimationEvent e in s.clip.events)
			{
				long k0 = fPeriod > 0f ? (long)Math.Floor((fLow - e.time) / fPeriod) : 0, k1 = fPeriod > 0f ? (long)Math.Floor((fHigh - e.time) / fPeriod) : 0;
				for (long k = k0; k <= k1; k++)
				{
					float t = e.time + k * fPeriod;
					if ((t > fLow || bInclusive && t == fLow) && t <= fHigh && (fPeriod > 0f || t <= s.length)) SendEvent(e);
				}
			}
		}

		void SendEvent(AnimationEvent e)
		{
			bool bFound = false;
			foreach (Component c in gameObject.theComponents.ToArray())
			{
				MethodInfo m = c is MonoBehaviour && !c.bDestroyed ? Messages.Find(c.GetType(), e.functionName, true) : null;
				if (m == null) continue;
				ParameterInfo[] p = m.GetParameters();
				bFound = true;
				Messages.Call(c, e.functionName, p.Length == 0 ? null : EventValue(e, p[0].ParameterType), p.Length == 1);
			}
			if (!bFound) Debug.LogError("AnimationEvent '" + e.functionName + "' has no receiver!");
		}

		static object EventValue(AnimationEvent e, Type t)
		{
			if (t == typeof(int)) return e.intParameter;
			if (t.IsEnum) return Enum.ToObject(t, e.intParameter);
			if (t == typeof(float)) return e.floatParameter;
			if (t == typeof(string)) return e.stringParameter;
			return t == typeof(AnimationEvent) ? e : null;
		}
		#endregion
	}
}
