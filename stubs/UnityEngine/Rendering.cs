// Engine stand-in: headless replacement for Unity's renderers, materials, textures, meshes, TextMesh and colliders (see README)
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static Dictionary<string, Shader> theShaders = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			Shader s;
			// An unknown name creates and caches a new shader here, unlike Unity, where Find
			// returns null when no shader has that name.
			if (!theShaders.TryGetValue(name, out s)) theShaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public sealed class Texture2D : Texture
	{
		Texture2D() { }

		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize, bool makeNoLongerReadable)
		{
			// No pixels are packed here, unlike Unity, which builds a real atlas. The atlas is as
			// wide as the textures together and as tall as the tallest one, both capped at
			// maximumAtlasSize, and padding is ignored. Each texture gets an equal full-height
			// strip: for four textures, the rects start at x 0, 0.25, 0.5 and 0.75, each 0.25
			// wide.
			width = Math.Min(maximumAtlasSize, Math.Max(1, textures.Sum(t => t.width)));
			height = Math.Min(maximumAtlasSize, Math.Max(1, textures.Length == 0 ? 0 : textures.Max(t => t.height)));
			return textures.Select((t, i) => new Rect((float)i / textures.Length, 0f, 1f / textures.Length, 1f)).ToArray();
		}
	}

	public class Material : Object
	{
		Dictionary<string, Texture> theTextures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> theOffsets = new Dictionary<string, Vector2>();
		Dictionary<string, Color> theColors = new Dictionary<string, Color> { { "_Color", Color.white } };

		public Shader shader;
		public int renderQueue = 2000;

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			theTextures = new Dictionary<string, Texture>(source.theTextures);
			theOffsets = new Dictionary<string, Vector2>(source.theOffsets);
			theColors = new Dictionary<string, Color>(source.theColors);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		public bool HasProperty(string propertyName)
		{
			// "_MainTex" always counts as present here, unlike Unity, where the answer depends on
			// the properties the shader declares.
			return propertyName == "_MainTex" || theColors.ContainsKey(propertyName) || theTextures.ContainsKey(propertyName);
		}

		Color GetColor(string propertyName) { Color c; return theColors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f); }
		public void SetColor(string propertyName, Color color) { theColors[propertyName] = color; }
		public Texture GetTexture(string propertyName) { Texture t; return theTextures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetTexture(string propertyName, Texture texture) { theTextures[propertyName] = texture; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return theOffsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { theOffsets[propertyName] = offset; }
	}

	public class Renderer : Component
	{
		Material[] theMaterials;
		int nOwner;

		public bool enabled = true;

		Material[] Shared() { return theMaterials ?? (theMaterials = new[] { new Material { name = "Default-Material" } }); }

		Material[] Own()
		{
			Shared();
			if (nOwner != nInstanceId)
			{
				theMaterials = theMaterials.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
				nOwner = nInstanceId;
			}
			return theMaterials;
		}

		public Material sharedMaterial { get { return Shared().FirstOrDefault(); } set { Shared()[0] = value; nOwner = 0; } }
		public Material material { get { return Own().FirstOrDefault(); } set { Shared()[0] = value; } }
		public Material[] materials { get { return (Material[])Own().Clone(); } set { theMaterials = (Material[])value.Clone(); nOwner = nInstanceId; } }

		public Bounds bounds
		{
			get
			{
				// The box is a unit cube scaled by the lossy scale and centred on the position,
				// unlike Unity, which bounds the actual mesh.
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
	}

	public sealed class Mesh : Object
	{
		public Vector2[] uv = new Vector2[0], uv1 = new Vector2[0], uv2 = new Vector2[0];
		public int subMeshCount = 1;

		/// <summary>
		/// The vertex count here is the length of uv, and CombineMeshes below only joins UV arrays
		/// and sets the submesh count, unlike Unity, which also merges vertices, triangles and
		/// matrices.
		/// </summary>
		public int vertexCount { get { return uv.Length; } }

		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			uv = combine.SelectMany(c => c.mesh.uv).ToArray();
			uv1 = combine.SelectMany(c => c.mesh.uv1).ToArray();
			uv2 = combine.SelectMany(c => c.mesh.uv2).ToArray();
			subMeshCount = mergeSubMeshes ? 1 : combine.Length;
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
	}

	public sealed class MeshFilter : Component
	{
		Mesh theMesh;

		public Mesh mesh { get { return theMesh ?? (theMesh = new Mesh()); } set { theMesh = value; } }
	}

	public sealed class TextMesh : Component
	{
		public string text = "";
		public float lineSpacing = 1f;
	}

	public class Collider : Component
	{
		public bool enabled = true;

		internal virtual Vector3 Center { get { return Vector3.zero; } }
		internal virtual Vector3 Size { get { return Vector3.zero; } }

		public Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(transform.lossyScale, Size);
				return new Bounds(transform.TransformPoint(Center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Vector3 Center { get { return center; } }
		internal override Vector3 Size { get { return size; } }
	}
}
