// Stand-in for the engine's rendering, text, particle and sound components (not the engine's
// code): they hold and record what the scripts set; nothing is drawn or played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			foreach (KeyValuePair<string, Color> pair in source.m_Colors)
			{
				m_Colors[pair.Key] = pair.Value;
			}
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Color GetColor(string propertyName)
		{
			Color c;
			return m_Colors.TryGetValue(propertyName, out c) ? c : new Color(0, 0, 0, 0);
		}

		public void SetColor(string propertyName, Color color) { m_Colors[propertyName] = color; }

		/// <summary>
		/// Always returns true and sets up nothing, unlike Unity, which activates the given shader
		/// pass for the GL calls that follow.
		/// </summary>
		public bool SetPass(int pass) { return true; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		[NonSerialized] Material m_Material;

		/// <summary>The renderer's own copy of sharedMaterial, made on first read.</summary>
		public Material material
		{
			get
			{
				if (m_Material == null)
				{
					m_Material = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
					sharedMaterial = m_Material;
				}
				return m_Material;
			}
			set
			{
				m_Material = value;
				sharedMaterial = value;
			}
		}

		/// <summary>A box at the transform's position as big as its scale.</summary>
		public Bounds bounds
		{
			// Ignores the mesh and the rotation, unlike Unity, whose renderer bounds are the
			// world-space box around the rendered geometry.
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] m_Positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }

		public Vector3 GetPosition(int index) { return m_Positions[index]; }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000;
		public float orthographicSize = 5;
		public int cullingMask = -1;
		Matrix4x4 m_Projection;
		bool m_HasProjection;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.SceneObjects())
				{
					Camera camera = go.GetComponent<Camera>();
					if (go.tag == "MainCamera" && camera != null && camera.enabled && go.activeInHierarchy)
					{
						return camera;
					}
				}
				return null;
			}
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (m_HasProjection)
				{
					return m_Projection;
				}
				float f = 1 / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
				Matrix4x4 m = new Matrix4x4();
				m.m00 = f / aspect;
				m.m11 = f;
				m.m22 = -(farClipPlane + nearClipPlane) / (farClipPlane - nearClipPlane);
				m.m23 = -2 * farClipPlane * nearClipPlane / (farClipPlane - nearClipPlane);
				m.m32 = -1;
				return m;
			}
			set
			{
				m_Projection = value;
				m_HasProjection = true;
			}
		}

		/// <summary>Perspective projection: (0.5, 0.5) straight ahead, z the distance along the view.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = transform.InverseTransformDirection(position - transform.position);
			float height = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f) * local.z;
			return new Vector3(0.5f + local.x / (height * aspect) * 0.5f, 0.5f + local.y / height * 0.5f, local.z);
		}
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		[NonSerialized] internal Material m_Material;

		public Material material
		{
			get
			{
				if (m_Material == null)
				{
					m_Material = new Material();
				}
				return m_Material;
			}
			set { m_Material = value; }
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public bool enabled = true;
		public float minSize = 0.1f;
		public float maxSize = 0.1f;
		public float minEnergy = 3;
		public float maxEnergy = 3;
		public float minEmission = 50;
		public float maxEmission = 50;
		public Vector3 localVelocity;
		[NonSerialized] public int particleCount;

		/// <summary>Counts one particle; nothing is drawn.</summary>
		public void Emit(Vector3 position, Vector3 velocity, float size, float energy, Color color) { particleCount++; }
	}

	public class AudioSource : Behaviour
	{
		[NonSerialized] public int playCount;

		public void Play() { playCount++; }
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public class RenderTexture : Object
	{
	}

	/// <summary>Records the quads of the frame and their colours.</summary>
	public static class GL
	{
		public const int QUADS = 7;
		static int s_Vertices;
		static Color s_Colour = UnityEngine.Color.white;
		internal static readonly List<Color> s_QuadColours = new List<Color>();
		internal static int s_GizmoLines;
		internal static int s_GizmoIcons;

		internal static void BeginFrame()
		{
			s_QuadColours.Clear();
			s_GizmoLines = 0;
			s_GizmoIcons = 0;
		}

		public static void LoadProjectionMatrix(Matrix4x4 projection) { }
		public static void Begin(int mode) { s_Vertices = 0; }

		/// <summary>
		/// Every four vertices add one quad in the colour set last before End, unlike Unity, where
		/// GL gives each vertex the colour current when that vertex is given.
		/// </summary>
		public static void End()
		{
			for (int i = 0; i < s_Vertices / 4; i++)
			{
				s_QuadColours.Add(s_Colour);
			}
		}

		public static void Color(Color color) { s_Colour = color; }
		public static void TexCoord2(float x, float y) { }
		public static void Vertex3(float x, float y, float z) { s_Vertices++; }
	}

	/// <summary>Counts the lines and icons of the frame.</summary>
	public static class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { GL.s_GizmoLines++; }
		public static void DrawRay(Vector3 from, Vector3 direction) { GL.s_GizmoLines++; }
		public static void DrawIcon(Vector3 center, string name) { GL.s_GizmoIcons++; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Console.WriteLine(message); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { GL.s_GizmoLines++; }
		public static void Break() { Console.WriteLine("Debug.Break: the editor would pause here."); }
	}
}
