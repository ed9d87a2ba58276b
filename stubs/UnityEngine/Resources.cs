// Engine stand-in: headless replacement for Unity's Resources, reading prefabs from JSON files (see README)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class Resources
	{
		static Dictionary<string, Object> theCache = new Dictionary<string, Object>();
		static Dictionary<string, Type> theTypes = new Dictionary<string, Type>();
		const BindingFlags eMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static void ClearCache() { theCache.Clear(); }

		public static Object Load(string path) { return Load(path, null); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type t = systemTypeInstance;
			Object o;
			if (!theCache.TryGetValue(path, out o))
			{
				// Prefabs are read from JSON files under EngineHost.ResourcesFolder, unlike Unity,
				// which loads built assets. Parsed prefabs are cached by path, so later loads of
				// the same path return the same root object.
				string sFile = Path.Combine(EngineHost.ResourcesFolder, path + ".json");
				if (File.Exists(sFile)) theCache[path] = o = LoadPrefab(sFile, path.Split('/').Last());
			}
			if (o != null && (t == null || t.IsInstanceOfType(o))) return o;
			if (o is GameObject && t != null && typeof(Component).IsAssignableFrom(t)) return ((GameObject)o).GetComponent(t);
			if (t == typeof(GameObject) || (t != null && typeof(Component).IsAssignableFrom(t)))
			{
				Debug.LogWarning("Resources.Load: no prefab " + path);
				return null;
			}
			string sKey = path + "|" + (t == null ? "" : t.FullName);
			if (!theCache.TryGetValue(sKey, out o))
			{
				// For any type other than GameObject or a component, a missing file still gives an
				// object, unlike Unity, which returns null. With no type given, a path under
				// "Textures/" gets a Texture2D and any other path gets a plain Object; with a type
				// given, it gets an instance of that type. Each result is cached under the path
				// and type name and named after the last path part. For example,
				// Load("Textures/Sky") returns a Texture2D named "Sky" with zero width and height.
				theCache[sKey] = o = t == null && !path.StartsWith("Textures/") ? new Object() : (Object)New(t ?? typeof(Texture2D));
				o.name = path.Split('/').Last();
			}
			return o;
		}

		static object New(Type t)
		{
			return t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		#region Prefab files
		static GameObject LoadPrefab(string sFile, string sName)
		{
			using (JsonDocument theDoc = JsonDocument.Parse(File.ReadAllText(sFile), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
			{
				var theComponents = new List<KeyValuePair<Component, JsonElement>>();
				GameObject theRoot = Build(theDoc.RootElement, sName, null, theComponents);
				foreach (var p in theComponents)
					foreach (JsonProperty m in p.Value.EnumerateObject())
						if (m.Name != "type") SetMember(p.Key, m.Name, m.Value, theRoot, sFile);
				return theRoot;
			}
		}

		static GameObject Build(JsonElement e, string sName, Transform theParent, List<KeyValuePair<Component, JsonElement>> theComponents)
		{
			JsonElement v;
			GameObject g = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : sName, false);
			Transform t = g.transform;
			t.SetParentRaw(theParent);
			if (e.TryGetProperty("tag", out v)) g.tag = v.GetString();
			if (e.TryGetProperty("layer", out v)) g.layer = v.GetInt32();
			if (e.TryGetProperty("active", out v)) g.bActiveSelf = v.GetBoolean();
			if (e.TryGetProperty("position", out v)) t.localPosition = (Vector3)Convert(v, typeof(Vector3), g, "");
			if (e.TryGetProperty("rotation", out v)) t.localRotation = (Quaternion)Convert(v, typeof(Quaternion), g, "");
			if (e.TryGetProperty("scale", out v)) t.localScale = (Vector3)Convert(v, typeof(Vector3), g, "");
			if (e.TryGetProperty("components", out v))
				foreach (JsonElement c in v.EnumerateArray())
				{
					Type theType = ComponentType(c.GetProperty("type").GetString());
					theComponents.Add(new KeyValuePair<Component, JsonElement>(theType == typeof(Transform) ? t : g.AddComponent(theType), c));
				}
			if (e.TryGetProperty("children", out v))
				foreach (JsonElement c in v.EnumerateArray()) Build(c, "GameObject", t, theComponents);
			return g;
		}

		static Type ComponentType(string sName)
		{
			Type t;
			if (!theTypes.TryGetValue(sName, out t))
				theTypes[sName] = t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException x) { return x.Types.Where(y => y != null).ToArray(); } })
					.FirstOrDefault(y => y.Name == sName && typeof(Component).IsAssignableFrom(y));
			if (t == null) throw new InvalidDataException("Prefab: no component type " + sName);
			return t;
		}

		static void SetMember(object o, string sMember, JsonElement v, GameObject theRoot, string sFile)
		{
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(sMember, eMembers);
				if (f != null)
				{
					f.SetValue(o, Convert(v, f.FieldType, theRoot, sFile));
					if (o is Component) (((Component)o).thePrefabFields = ((Component)o).thePrefabFields ?? new HashSet<FieldInfo>()).Add(f);
					return;
				}
				PropertyInfo p = t.GetProperty(sMember, eMembers);
				if (p != null && p.CanWrite) { p.SetValue(o, Convert(v, p.PropertyType, theRoot, sFile)); return; }
			}
			throw new InvalidDataException(sFile + ": " + o.GetType().Name + " has no member " + sMember);
		}

		static float F(JsonElement v, int i, float fDefault) { return i < v.GetArrayLength() ? v[i].GetSingle() : fDefault; }

		static object Convert(JsonElement v, Type t, GameObject theRoot, string sFile)
		{
			if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
			if (t == typeof(bool)) return v.GetBoolean();
			if (t.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
			if (t == typeof(Vector2)) return new Vector2(F(v, 0, 0), F(v, 1, 0));
			if (t == typeof(Vector3)) return new Vector3(F(v, 0, 0), F(v, 1, 0), F(v, 2, 0));
			if (t == typeof(Quaternion)) return Quaternion.Euler(F(v, 0, 0), F(v, 1, 0), F(v, 2, 0));
			if (t == typeof(Color)) return new Color(F(v, 0, 0), F(v, 1, 0), F(v, 2, 0), F(v, 3, 1));
			if (t == typeof(Rect)) return new Rect(F(v, 0, 0), F(v, 1, 0), F(v, 2, 0), F(v, 3, 0));
			if (v.ValueKind == JsonValueKind.String && (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)))
			{
				Transform theNode = v.GetString() == "" ? theRoot.transform : theRoot.transform.Find(v.GetString());
				if (theNode == null) throw new InvalidDataException(sFile + ": no object " + v.GetString());
				return t == typeof(GameObject) ? theNode.gameObject : (object)theNode.GetComponent(t);
			}
			JsonElement r;
			if (v.ValueKind == JsonValueKind.Object && typeof(Object).IsAssignableFrom(t) && v.TryGetProperty("resource", out r))
				return Load(r.GetString(), t);
			if (t.IsArray)
			{
				Array a = Array.CreateInstance(t.GetElementType(), v.GetArrayLength());
				for (int i = 0; i < a.Length; i++) a.SetValue(Convert(v[i], t.GetElementType(), theRoot, sFile), i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(t);
				foreach (JsonElement e in v.EnumerateArray()) l.Add(Convert(e, t.GetGenericArguments()[0], theRoot, sFile));
				return l;
			}
			object o = New(t);
			foreach (JsonProperty m in v.EnumerateObject()) SetMember(o, m.Name, m.Value, theRoot, sFile);
			return o;
		}
		#endregion
	}
}
