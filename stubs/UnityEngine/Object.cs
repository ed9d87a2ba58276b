// Engine stand-in: headless replacement for Unity's Object (see README)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Objects carry a running instance id that is also their hash, and they compare equal to null
	/// once destroyed. Cloning a GameObject or component first builds a new tree with fresh
	/// component instances and records each source-to-copy pair in one map. It then copies fields
	/// through that map, so references into the cloned tree land on the copies. The root is added
	/// to the scene, and the copy of the object passed in is returned.
	/// </summary>
	public class Object
	{
		static int nNextId;
		internal int nInstanceId = NextId();
		internal static int NextId() { return ++nNextId; }
		internal bool bDestroyed;
		string sName = "";

		public virtual string name { get { return sName; } set { sName = value; } }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.bDestroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && IsNull(this); }

		public override int GetHashCode() { return nInstanceId; }

		#region Destroy
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj)) EngineHost.DestroyAtEndOfFrame(obj);
		}

		internal virtual void DestroyNow(bool bMessages) { bDestroyed = true; }
		#endregion

		#region Instantiate
		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, true, position, rotation);
		}
		#endregion

		#region Find
		public static Object[] FindObjectsOfType(Type type)
		{
			Object[] theFound = EngineHost.SceneComponents().Where(c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy).Cast<Object>()
				.Concat(type.IsAssignableFrom(typeof(GameObject)) ? EngineHost.SceneObjects().Where(g => g.activeInHierarchy).Cast<Object>() : new Object[0]).ToArray();
			Object[] theTyped = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), theFound.Length);
			theFound.CopyTo(theTyped, 0);
			return theTyped;
		}
		#endregion
	}

	static class Cloner
	{
		internal static Object Clone(Object original, bool bPlace, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var theMap = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject theSource = original is Component ? ((Component)original).gameObject : original as GameObject;
			if (theSource == null)
			{
				Object theCopy = (Object)CopyValue(original, theMap, true);
				theCopy.name = original.name + "(Clone)";
				return theCopy;
			}
			var thePairs = new List<KeyValuePair<Component, Component>>();
			GameObject theRoot = CloneTree(theSource, null, theMap, thePairs);
			foreach (var p in thePairs)
			{
				p.Value.thePrefabFields = p.Key.thePrefabFields;
				CopyFields(p.Key, p.Value, theMap);
			}
			theRoot.name = theSource.name + "(Clone)";
			Transform t = theRoot.transform, s = theSource.transform;
			t.localPosition = bPlace ? position : s.position;
			t.localRotation = bPlace ? rotation : s.rotation;
			t.localScale = s.localScale;
			EngineHost.AddToScene(theRoot);
			return (Object)theMap[original];
		}

		static GameObject CloneTree(GameObject theSource, Transform theParent, Dictionary<object, object> theMap, List<KeyValuePair<Component, Component>> thePairs)
		{
			GameObject g = new GameObject(theSource.name, false);
			g.tag = theSource.tag;
			g.layer = theSource.layer;
			g.bActiveSelf = theSource.bActiveSelf;
			theMap[theSource] = g;
			theMap[theSource.transform] = g.transform;
			Transform t = g.transform, s = theSource.transform;
			t.SetParentRaw(theParent);
			t.localPosition = s.localPosition;
			t.localRotation = s.localRotation;
			t.localScale = s.localScale;
			foreach (Component c in theSource.theComponents)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n);
				theMap[c] = n;
				thePairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform c in s.theChildren) CloneTree(c.gameObject, t, theMap, thePairs);
			return g;
		}

		static readonly HashSet<Type> theEngineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(MonoBehaviour) };

		static void CopyFields(object theFrom, object theTo, Dictionary<object, object> theMap)
		{
			for (Type t = theFrom.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				if (theEngineBases.Contains(t)) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsEngine(t) || (f.IsPublic && !f.IsInitOnly && !f.IsNotSerialized && Serializable(f.FieldType)) || (theFrom is Component && ((Component)theFrom).thePrefabFields != null && ((Component)theFrom).thePrefabFields.Contains(f)))
						f.SetValue(theTo, CopyValue(f.GetValue(theFrom), theMap, false));
			}
		}

		static bool IsEngine(Type t) { return t.Assembly == typeof(Object).Assembly; }

		static bool Serializable(Type t)
		{
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || IsEngine(t) || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CopyValue(object v, Dictionary<object, object> theMap, bool bForce)
		{
			if (v == null) return null;
			object theDone;
			// Each object met twice in one Instantiate gives the same copy, so fields that shared
			// a plain serializable object still share one afterwards, whereas Unity's serializer
			// copies such objects inline and gives each field its own.
			if (theMap.TryGetValue(v, out theDone)) return theDone;
			Type t = v.GetType();
			if ((v is Object && !bForce) || t.IsValueType || v is string || v is Delegate || v is Type) return v;
			if (v is Array)
			{
				Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				theMap[v] = n;
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), theMap, false), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)v, n = (IList)Activator.CreateInstance(t);
				theMap[v] = n;
				foreach (object o in l) n.Add(CopyValue(o, theMap, false));
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				IDictionary d = (IDictionary)v, n = (IDictionary)Activator.CreateInstance(t);
				theMap[v] = n;
				foreach (DictionaryEntry e in d) n.Add(CopyValue(e.Key, theMap, false), CopyValue(e.Value, theMap, false));
				return n;
			}
			if (t.Namespace != null && t.Namespace.StartsWith("System")) return v;
			object theCopy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
			theMap[v] = theCopy;
			if (v is Object) ((Object)theCopy).nInstanceId = Object.NextId();
			CopyFields(v, theCopy, theMap);
			return theCopy;
		}
	}
}
