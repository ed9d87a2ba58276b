// Engine stand-in: headless replacement for Unity's player loop and scene (see README)
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static string ResourcesFolder = DefaultResourcesFolder();
		public static string PrefsFolder = Directory.GetCurrentDirectory();
		public static event Action<string> SceneLoaded;

		static List<GameObject> theObjects = new List<GameObject>();
		static List<Component> theComponents = new List<Component>();
		static List<Coroutine> theCoroutines = new List<Coroutine>();
		static List<Invocation> theInvokes = new List<Invocation>();
		static List<Object> theDestroys = new List<Object>();
		static HashSet<string> theReported = new HashSet<string>();
		internal static string sPendingLevel;
		static double dFixedTime;
		static GameObject theTapObject;
		static bool bTapHeld;

		class Invocation { public MonoBehaviour theOwner; public string sMethod; public double dAt; public float fRepeat; }

		static string DefaultResourcesFolder()
		{
			string s = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");
			if (Directory.Exists(s)) return s;
			for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
				if (Directory.Exists(s = Path.Combine(d.FullName, "src", "Assets", "Resources"))) return s;
			return s;
		}

		#region Host API
		public static void Reset()
		{
			foreach (GameObject g in theObjects.ToArray()) g.DestroyNow(false);
			theObjects.Clear();
			theComponents.Clear();
			theCoroutines.Clear();
			theInvokes.Clear();
			theDestroys.Clear();
			theReported.Clear();
			sPendingLevel = null;
			dFixedTime = 0;
			theTapObject = null;
			bTapHeld = false;
			Time.Reset();
			Input.Reset();
			TouchScreenKeyboard.theOpen = null;
			Application.sLevel = "";
			PlayerPrefs.Reload();
			Resources.ClearCache();
		}

		public static void LoadScene(string sName)
		{
			foreach (GameObject g in theObjects.ToArray()) if (g.transform.parent == null) g.DestroyNow(true);
			theCoroutines.Clear();
			theInvokes.Clear();
			theDestroys.Clear();
			Application.sLevel = sName;
			if (SceneLoaded != null) SceneLoaded(sName);
		}

		public static void Frame()
		{
			Time.nFrames++;
			// Each frame advances game time by a fixed 0.02 seconds times timeScale and real time
			// by an unscaled 0.02, whereas Unity measures frame length from the wall clock.
			Time.dTime += 0.02 * Time.timeScale;
			Time.dRealTime += 0.02;
			Input.NextFrame(bTapHeld);
			RunStarts();
			Time.bInFixedUpdate = true;
			for (dFixedTime += 0.02 * Time.timeScale; dFixedTime >= Time.fixedDeltaTime - 1e-6; dFixedTime -= Time.fixedDeltaTime) Phase("FixedUpdate");
			Time.bInFixedUpdate = false;
			// The tapped object receives the mouse messages directly, with no raycast from a
			// camera and no collider needed, unlike Unity, which sends them only to what is hit
			// under the pointer.
			if (theTapObject && Input.GetMouseButtonDown(0)) theTapObject.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver, false);
			if (theTapObject && Input.GetMouseButtonUp(0))
			{
				theTapObject.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver, false);
				if (theTapObject) theTapObject.SendMessage("OnMouseUpAsButton", null, SendMessageOptions.DontRequireReceiver, false);
			}
			RunCoroutines(false);
			RunInvokes();
			RunStarts();
			Phase("Update");
			Phase("LateUpdate");
			// OnGUI runs once per frame here, while Unity may call it several times a frame, once
			// for each GUI event such as layout and repaint.
			Phase("OnGUI");
			foreach (Component c in theComponents.ToArray())
				if (!c.bDestroyed && c.IsEnabled && c.gameObject.activeInHierarchy)
					try { c.OnEngineFrame(); } catch (Exception e) { Report(e); }
			RunCoroutines(true);
			while (theDestroys.Count > 0)
			{
				Object[] theNow = theDestroys.ToArray();
				theDestroys.Clear();
				foreach (Object o in theNow) o.DestroyNow(true);
			}
			if (sPendingLevel != null)
			{
				string s = sPendingLevel;
				sPendingLevel = null;
				LoadScene(s);
			}
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

		public static void Seconds(float fSeconds) { Frames((int)Math.Round(fSeconds / Time.fFrame)); }

		public static void Tap(GameObject theObject, float fSeconds = 0.1f)
		{
			Camera theCamera = null;
			for (Transform t = theObject.transform; t != null && theCamera == null; t = t.parent) theCamera = t.GetComponent<Camera>();
			if (theCamera == null) theCamera = Camera.main;
			if (theCamera == null && Camera.allCameras.Length > 0) theCamera = Camera.allCameras[0];
			Vector3 p = theCamera != null ? theCamera.WorldToScreenPoint(theObject.transform.position) : Vector3.zero;
			Input.theTouch.vPosition = new Vector2(p.x, p.y);
			theTapObject = theObject;
			bTapHeld = true;
			Frames(Math.Max(1, (int)Math.Round(fSeconds / Time.fFrame)));
			bTapHeld = false;
			Frame();
			theTapObject = null;
		}

		public static void SetKey(KeyCode k, bool bDown)
		{
			if (bDown) Input.theHeld.Add(k);
			else Input.theHeld.Remove(k);
		}

		public static void PressKey(KeyCode k)
		{
			SetKey(k, true);
			Frame();
			SetKey(k, false);
			Frame();
		}

		public static void Type(string sText)
		{
			if (TouchScreenKeyboard.theOpen == null) return;
			TouchScreenKeyboard.theOpen.text = sText;
			Frame();
			TouchScreenKeyboard.theOpen.done = true;
		}
		#endregion

		#region Scene
		internal static GameObject[] SceneObjects() { return theObjects.ToArray(); }
		internal static Component[] SceneComponents() { return theComponents.ToArray(); }

		internal static void AddToScene(GameObject theRoot)
		{
			foreach (Transform t in theRoot.Tree())
			{
				t.gameObject.bInScene = true;
				theObjects.Add(t.gameObject);
				theComponents.AddRange(t.gameObject.theComponents);
			}
			RefreshActive(theRoot);
		}

		internal static void AddComponentToScene(Component c)
		{
			theComponents.Add(c);
			if (c.gameObject.bWasActive) Activate(c);
		}

		internal static void RefreshActive(GameObject theRoot)
		{
			if (!theRoot.bInScene) return;
			foreach (Transform t in theRoot.Tree())
			{
				GameObject g = t.gameObject;
				bool bNow = g.activeInHierarchy;
				if (g.bDestroyed || bNow == g.bWasActive) continue;
				g.bWasActive = bNow;
				foreach (Component c in g.theComponents.ToArray())
				{
					if (bNow) Activate(c);
					else if (c is MonoBehaviour && ((MonoBehaviour)c).bAwake)
					{
						if (c.IsEnabled) Messages.Call(c, "OnDisable");
						StopCoroutines((MonoBehaviour)c, null);
					}
				}
			}
		}

		static void Activate(Component c)
		{
			if (c.IsEnabled && c.gameObject.activeInHierarchy) c.OnEngineEnable();
			MonoBehaviour m = c as MonoBehaviour;
			if (m == null || m.bDestroyed) return;
			if (!m.bAwake)
			{
				m.bAwake = true;
				Messages.Call(m, "Awake");
			}
			if (m.enabled && !m.bDestroyed && m.gameObject.activeInHierarchy) Messages.Call(m, "OnEnable");
		}

		internal static void Forget(Object o)
		{
			if (o is GameObject) Unlist(theObjects, (GameObject)o);
			if (o is Component) Unlist(theComponents, (Component)o);
			if (o is MonoBehaviour)
			{
				StopCoroutines((MonoBehaviour)o, null);
				CancelInvoke((MonoBehaviour)o, null);
			}
		}

		internal static void DestroyAtEndOfFrame(Object o) { if (!theDestroys.Exists(d => ReferenceEquals(d, o))) theDestroys.Add(o); }

		internal static void Unlist<T>(List<T> theList, T o) where T : class { theList.RemoveAll(x => ReferenceEquals(x, o)); }

		/// <summary>
		/// Identical exception text is written to standard error only once until Reset, whereas
		/// Unity logs every occurrence.
		/// </summary>
		internal static void Report(Exception e) { if (theReported.Add(e.ToString())) Console.Error.WriteLine(e); }

		static void RunStarts()
		{
			foreach (Component c in theComponents.ToArray())
			{
				MonoBehaviour m = c as MonoBehaviour;
				if (m == null || m.bStarted || !m.bAwake || m.bDestroyed || !m.enabled || !m.gameObject.activeInHierarchy) continue;
				m.bStarted = true;
				Messages.Call(m, "Start");
			}
		}

		static void Phase(string sMessage)
		{
			foreach (Component c in theComponents.ToArray())
			{
				MonoBehaviour m = c as MonoBehaviour;
				if (m != null && m.bStarted && !m.bDestroyed && m.enabled && m.gameObject.activeInHierarchy) Messages.Call(m, sMessage);
			}
		}
		#endregion

		#region Coroutines and Invoke
		internal static Coroutine StartCoroutine(MonoBehaviour theOwner, IEnumerator theRoutine, string sMethod)
		{
			if (!theOwner.gameObject.activeInHierarchy || !theOwner.gameObject.bInScene)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + theOwner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { theOwner = theOwner, sMethod = sMethod };
			c.theStack.Push(theRoutine);
			theCoroutines.Add(c);
			c.Step();
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour theOwner, string sMethod)
		{
			foreach (Coroutine c in theCoroutines)
				if (ReferenceEquals(c.theOwner, theOwner) && (sMethod == null || c.sMethod == sMethod)) c.bDone = true;
		}

		static void RunCoroutines(bool bEndOfFrame)
		{
			foreach (Coroutine c in theCoroutines.ToArray())
				if (c.Ready(bEndOfFrame)) c.Step();
			theCoroutines.RemoveAll(c => c.bDone);
		}

		internal static void AddInvoke(MonoBehaviour theOwner, string sMethod, float fTime, float fRepeat)
		{
			theInvokes.Add(new Invocation { theOwner = theOwner, sMethod = sMethod, dAt = Time.dTime + fTime, fRepeat = fRepeat });
		}

		internal static void CancelInvoke(MonoBehaviour theOwner, string sMethod)
		{
			theInvokes.RemoveAll(i => ReferenceEquals(i.theOwner, theOwner) && (sMethod == null || i.sMethod == sMethod));
		}

		static void RunInvokes()
		{
			foreach (Invocation i in theInvokes.ToArray())
			{
				if (i.dAt > Time.dTime + 1e-6 || !theInvokes.Contains(i)) continue;
				if (i.fRepeat >= 0f) i.dAt += i.fRepeat;
				else theInvokes.Remove(i);
				Messages.Call(i.theOwner, i.sMethod);
			}
		}
		#endregion
	}
}
