// Plain Unity engine stand-in: cameras, meshes, renderers, colliders, materials and textures.
// Nothing is drawn: the renderer is not rebuilt, these classes keep what is set and compute
// what the scripts read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum TextureWrapMode { Repeat, Clamp }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public Matrix4x4 worldToCameraMatrix { get { return Matrix4x4.Scale(new Vector3(1, 1, -1)) * transform.worldToLocalMatrix; } }
		public Matrix4x4 projectionMatrix { get { return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); } }

		// Direction in camera space through a viewport point, at depth 1.
		Vector3 ViewportDirection(float vx, float vy)
		{
			float tanHalf = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3((vx * 2 - 1) * tanHalf * aspect, (vy * 2 - 1) * tanHalf, 1);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 dir = transform.rotation * ViewportDirection(p.x / Screen.width, p.y / Screen.height);
			return new Ray(transform.position + dir * nearClipPlane, dir);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float tanHalf = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float vx = (local.x / (local.z * tanHalf * aspect) + 1) / 2;
			float vy = (local.y / (local.z * tanHalf) + 1) / 2;
			return new Vector3(vx * Screen.width, vy * Screen.height, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			return transform.position + transform.rotation * (ViewportDirection(v.x, v.y) * v.z);
		}
	}

	public static partial class GeometryUtility
	{
		public static Plane[] CalculateFrustumPlanes(Camera cam)
		{
			return CalculateFrustumPlanes(cam.projectionMatrix * cam.worldToCameraMatrix);
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class Mesh : Object
	{
		Vector3[] mVertices = new Vector3[0];
		Vector3[] mNormals = new Vector3[0];
		Vector2[] mUv = new Vector2[0];
		Vector2[] mUv2 = new Vector2[0];
		Vector4[] mTangents = new Vector4[0];
		Color[] mColors = new Color[0];
		int[] mTriangles = new int[0];

		// Arrays are copied in and out, as the engine does.
		public Vector3[] vertices { get { return (Vector3[])mVertices.Clone(); } set { mVertices = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])mNormals.Clone(); } set { mNormals = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])mUv.Clone(); } set { mUv = (Vector2[])value.Clone(); } }
		public Vector2[] uv2 { get { return (Vector2[])mUv2.Clone(); } set { mUv2 = (Vector2[])value.Clone(); } }
		public Vector2[] uv1 { get { return uv2; } set { uv2 = value; } }
		public Vector4[] tangents { get { return (Vector4[])mTangents.Clone(); } set { mTangents = (Vector4[])value.Clone(); } }
		public Color[] colors { get { return (Color[])mColors.Clone(); } set { mColors = (Color[])value.Clone(); } }
		public int[] triangles { get { return (int[])mTriangles.Clone(); } set { mTriangles = (int[])value.Clone(); } }
		public int vertexCount { get { return mVertices.Length; } }
		/// <summary>
		/// The bounds change only through RecalculateBounds in this stub. Unity also recalculates
		/// them when triangles are assigned, and lets scripts set them.
		/// </summary>
		public Bounds bounds { get; private set; }

		public void Clear()
		{
			mVertices = new Vector3[0]; mNormals = new Vector3[0]; mUv = new Vector2[0]; mUv2 = new Vector2[0];
			mTangents = new Vector4[0]; mColors = new Color[0]; mTriangles = new int[0];
		}

		public void RecalculateBounds()
		{
			if (mVertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
			Vector3 min = mVertices[0], max = mVertices[0];
			foreach (Vector3 v in mVertices)
			{
				min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
				max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[mVertices.Length];
			for (int t = 0; t + 2 < mTriangles.Length; t += 3)
			{
				Vector3 a = mVertices[mTriangles[t]], b = mVertices[mTriangles[t + 1]], c = mVertices[mTriangles[t + 2]];
				Vector3 fn = Vector3.Cross(b - a, c - a);
				n[mTriangles[t]] += fn; n[mTriangles[t + 1]] += fn; n[mTriangles[t + 2]] += fn;
			}
			for (int i = 0; i < n.Length; i++)
				n[i] = n[i].normalized;
			mNormals = n;
		}

		// Merges the instances into this mesh, each placed by its matrix.
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true)
		{
			List<Vector3> verts = new List<Vector3>();
			List<int> tris = new List<int>();
			foreach (CombineInstance ci in combine)
			{
				int offset = verts.Count;
				foreach (Vector3 v in ci.mesh.mVertices)
					verts.Add(ci.transform.MultiplyPoint3x4(v));
				foreach (int t in ci.mesh.mTriangles)
					tris.Add(t + offset);
			}
			// Only positions and triangles survive the merge, and mergeSubMeshes is ignored. Unity
			// also combines normals, UVs and the other vertex data.
			Clear();
			mVertices = verts.ToArray();
			mTriangles = tris.ToArray();
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh
		{
			get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; }
			set { sharedMesh = value; }
		}
	}

	public class Renderer : Component
	{
		Material mMaterial;
		public bool enabled = true;
		// Made on first use, as the engine makes an instance of the default material.
		public Material material
		{
			get { if (mMaterial == null) mMaterial = new Material(Shader.Find("Diffuse")); return mMaterial; }
			set { mMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		// The ray against the object's mesh in world space, either face.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			MeshFilter mf = GetComponent<MeshFilter>();
			Mesh m = sharedMesh != null ? sharedMesh : (mf != null ? mf.sharedMesh : null);
			if (m == null || !enabled || !gameObject.activeInHierarchy)
				return false;
			Matrix4x4 w = transform.localToWorldMatrix;
			Vector3[] v = m.vertices;
			int[] t = m.triangles;
			float best = maxDistance;
			bool hit = false;
			for (int i = 0; i + 2 < t.Length; i++, i++, i++)
			{
				Vector3 a = w.MultiplyPoint3x4(v[t[i]]), b = w.MultiplyPoint3x4(v[t[i + 1]]), c = w.MultiplyPoint3x4(v[t[i + 2]]);
				Vector3 e1 = b - a, e2 = c - a;
				Vector3 p = Vector3.Cross(ray.direction, e2);
				float det = Vector3.Dot(e1, p);
				if (Mathf.Abs(det) < 1e-12f)
					continue;
				Vector3 s = ray.origin - a;
				float u = Vector3.Dot(s, p) / det;
				Vector3 q = Vector3.Cross(s, e1);
				float vv = Vector3.Dot(ray.direction, q) / det;
				float d = Vector3.Dot(e2, q) / det;
				if (u < 0 || vv < 0 || u + vv > 1 || d < 0 || d > best)
					continue;
				best = d;
				hit = true;
				hitInfo.point = ray.GetPoint(d);
				hitInfo.distance = d;
				hitInfo.normal = Vector3.Cross(e1, e2).normalized;
			}
			return hit;
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> sShaders = new Dictionary<string, Shader>();
		public static Shader Find(string name)
		{
			// An unknown name makes and caches a new shader here, so the result is never null.
			// Unity returns null for a shader it cannot find.
			if (!sShaders.TryGetValue(name, out Shader s))
				sShaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> mColors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> mFloats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> mTextures = new Dictionary<string, Texture>();
		public Shader shader;
		public int renderQueue = 2000;

		public Material(Shader shader) { this.shader = shader; }
		/// <summary>
		/// Only the shader is taken from the source material, not its colours, floats, textures or
		/// render queue. Unity copies all of its properties.
		/// </summary>
		public Material(Material source) : this(source.shader) { }
		// The shader's source: its name is the first quoted string.
		public Material(string source) : this(Shader.Find(source.Split('"').Length > 1 ? source.Split('"')[1] : source)) { }

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetColor(string prop, Color c) { mColors[prop] = c; }
		public void SetFloat(string prop, float f) { mFloats[prop] = f; }
		public void SetTexture(string prop, Texture t) { mTextures[prop] = t; }
		public Texture GetTexture(string prop) { return mTextures.TryGetValue(prop, out Texture t) ? t : null; }
		/// <summary>
		/// Nothing is activated and the result is always true. Unity sets up the given pass for GL
		/// drawing.
		/// </summary>
		public bool SetPass(int pass) { return true; }
	}

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		public TextureFormat format;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		/// <summary>
		/// The mipmap argument is ignored and no pixel storage is made. Unity uses it to decide
		/// whether to allocate a mip chain.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
		}

		// No pixels are kept: nothing is drawn.
		public void SetPixels(Color[] colors) { }
		public void Apply() { }

		// Reads the image's size from PNG or JPEG data; false for anything else.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			// On failure, width and height keep their previous values. Unity instead replaces the
			// texture with a small placeholder image.
			if (!ImageSize(data, out w, out h))
				return false;
			width = w;
			height = h;
			return true;
		}

		internal static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null || d.Length < 24)
				return false;
			if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return true;
			}
			if (d[0] != 0xFF || d[1] != 0xD8)
				return false;
			int i = 2;
			while (i + 9 < d.Length && d[i] == 0xFF)
			{
				int marker = d[i + 1];
				int len = (d[i + 2] << 8) | d[i + 3];
				// A start-of-frame segment holds the height, then the width.
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					h = (d[i + 5] << 8) | d[i + 6];
					w = (d[i + 7] << 8) | d[i + 8];
					return true;
				}
				i += 2 + len;
			}
			return false;
		}
	}

	public static class GL
	{
		public const int LINES = 1;
		/// <summary>
		/// All GL calls here are empty, so nothing is drawn. Unity issues immediate-mode drawing
		/// with them.
		/// </summary>
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex3(float x, float y, float z) { }
		public static void Vertex(Vector3 v) { }
	}
}
