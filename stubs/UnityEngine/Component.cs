// Engine stand-in: headless replacement for Unity's Component, Behaviour and MonoBehaviour (see README)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		internal GameObject theGameObject;
		internal HashSet<FieldInfo> thePrefabFields;

		public GameObject gameObject { get { return theGameObject; } }
		public Transform transform { get { return theGameObject.transform; } }
		public string tag { get { return theGameObject.tag; } set { theGameObject.tag = value; } }
		public override string name { get { return theGameObject.name; } set { theGameObject.name = value; } }

		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public T GetComponent<T>() where T : Component { return theGameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return theGameObject.GetComponent(type); }
		public T[] GetComponents<T>() where T : Component { return theGameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return theGameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return theGameObject.GetComponentsInChildren<T>(); }

		public void SendMessage(string methodName) { theGameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { theGameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { theGameObject.SendMessage(methodName, value, options); }

		internal virtual bool IsEnabled { get { return true; } }
		internal virtual void OnEngineFrame() { }
		internal virtual void OnEngineEnable() { }

		internal override void DestroyNow(bool bMessages)
		{
			if (bDestroyed) return;
			if (bMessages && this is MonoBehaviour && ((MonoBehaviour)this).bAwake)
			{
				if (theGameObject.activeInHierarchy && IsEnabled) Messages.Call(this, "OnDisable");
				Messages.Call(this, "OnDestroy");
			}
			bDestroyed = true;
			EngineHost.Unlist(theGameObject.theComponents, this);
			EngineHost.Forget(this);
		}
	}

	public class Behaviour : Component
	{
		bool bEnabled = true;

		public bool enabled
		{
			get { return bEnabled; }
			set
			{
				if (bEnabled == value) return;
				bEnabled = value;
				if (this is MonoBehaviour && ((MonoBehaviour)this).bAwake && theGameObject.activeInHierarchy)
					Messages.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}

		internal override bool IsEnabled { get { return bEnabled; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool bAwake, bStarted;

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			// A name with no matching method leaves m null, so the Invoke below throws here, where
			// Unity logs an error instead of throwing.
			MethodInfo m = Messages.Find(GetType(), methodName, value != null);
			return EngineHost.StartCoroutine(this, (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }), methodName);
		}

		public void StopCoroutine(string methodName) { EngineHost.StopCoroutines(this, methodName); }
		public void StopAllCoroutines() { EngineHost.StopCoroutines(this, null); }

		public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { EngineHost.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { EngineHost.CancelInvoke(this, methodName); }
	}

	static class Messages
	{
		static readonly Dictionary<(Type, string, bool), MethodInfo> theCache = new Dictionary<(Type, string, bool), MethodInfo>();

		internal static MethodInfo Find(Type t, string sName, bool bWithValue)
		{
			MethodInfo m;
			if (theCache.TryGetValue((t, sName, bWithValue), out m)) return m;
			for (Type b = t; b != null && m == null; b = b.BaseType)
				foreach (MethodInfo c in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (c.Name == sName && c.GetParameters().Length <= 1 && !c.IsGenericMethodDefinition && (m == null || c.GetParameters().Length == (bWithValue ? 1 : 0)))
						m = c;
			return theCache[(t, sName, bWithValue)] = m;
		}

		internal static bool Has(Component c, string sName) { return c is MonoBehaviour && Find(c.GetType(), sName, false) != null; }

		internal static bool Call(Component c, string sName) { return Call(c, sName, null, false); }

		internal static bool Call(Component c, string sName, object value, bool bWithValue)
		{
			if (!(c is MonoBehaviour)) return false;
			MethodInfo m = Find(c.GetType(), sName, bWithValue);
			if (m == null) return false;
			try
			{
				object r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
				if (r is IEnumerator) EngineHost.StartCoroutine((MonoBehaviour)c, (IEnumerator)r, null);
			}
			catch (TargetInvocationException e) { EngineHost.Report(e.InnerException); }
			catch (ArgumentException e) { EngineHost.Report(e); }
			return true;
		}
	}
}
