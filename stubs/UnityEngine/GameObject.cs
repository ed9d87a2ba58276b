// Engine stand-in: headless replacement for Unity's GameObject (see README)
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> theComponents = new List<Component>();
		internal bool bActiveSelf = true, bInScene, bWasActive;
		Transform theTransform;

		public string tag = "Untagged";
		/// <summary>
		/// Any integer is accepted here, while Unity logs an error for a layer outside 0 to 31.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool bScene)
		{
			this.name = name;
			theTransform = new Transform();
			Attach(theTransform);
			if (bScene) EngineHost.AddToScene(this);
		}

		internal void Attach(Component c)
		{
			c.theGameObject = this;
			theComponents.Add(c);
		}

		public Transform transform { get { return theTransform; } }
		public GameObject gameObject { get { return this; } }

		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		#region Active
		public bool activeInHierarchy
		{
			get { return bActiveSelf && (theTransform.parent == null || theTransform.parent.gameObject.activeInHierarchy); }
		}

		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			bActiveSelf = value;
			EngineHost.RefreshActive(this);
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (Transform t in Tree()) t.gameObject.bActiveSelf = state;
			EngineHost.RefreshActive(this);
		}

		internal IEnumerable<Transform> Tree()
		{
			yield return theTransform;
			foreach (Transform c in theTransform.theChildren.ToArray())
				foreach (Transform t in c.gameObject.Tree()) yield return t;
		}
		#endregion

		#region Components
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			if (bInScene) EngineHost.AddComponentToScene(c);
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(Type type) { return theComponents.FirstOrDefault(c => type.IsInstanceOfType(c)); }

		public T[] GetComponents<T>() where T : Component { return theComponents.OfType<T>().ToArray(); }

		public T GetComponentInChildren<T>() where T : Component { return GetComponentsInChildren<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return Tree().Where(t => includeInactive || t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.theComponents.OfType<T>()).ToArray();
		}
		#endregion

		#region Messages
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver, false); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver, true); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { SendMessage(methodName, value, options, true); }

		internal void SendMessage(string methodName, object value, SendMessageOptions options, bool bWithValue)
		{
			if (!activeInHierarchy) return;
			bool bFound = false;
			foreach (Component c in theComponents.ToArray())
				if (!c.bDestroyed) bFound |= Messages.Call(c, methodName, value, bWithValue);
			if (!bFound && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		#endregion

		#region Find
		public static GameObject Find(string name)
		{
			string[] theParts = name.Split('/');
			bool bRooted = name.StartsWith("/");
			foreach (GameObject g in EngineHost.SceneObjects())
			{
				if (!g.activeInHierarchy || g.name != theParts[theParts.Length - 1]) continue;
				Transform t = g.transform;
				int i = theParts.Length - 2;
				for (; i >= 0 && theParts[i] != ""; i--)
				{
					t = t.parent;
					if (t == null || t.name != theParts[i]) break;
				}
				if ((i < 0 || theParts[i] == "") && (!bRooted || t.parent == null)) return g;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that was never defined just yields an empty array here, unlike Unity, which
			// throws for an undefined tag; FindWithTag then gives null.
			return EngineHost.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
		#endregion

		internal override void DestroyNow(bool bMessages)
		{
			if (bDestroyed) return;
			foreach (Transform c in theTransform.theChildren.ToArray()) c.gameObject.DestroyNow(bMessages);
			foreach (Component c in theComponents.ToArray()) if (!(c is Transform)) c.DestroyNow(bMessages);
			theTransform.SetParentRaw(null);
			theTransform.bDestroyed = true;
			EngineHost.Forget(theTransform);
			bDestroyed = true;
			EngineHost.Forget(this);
		}
	}
}
