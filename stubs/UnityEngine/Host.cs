// The host: the stand-in's own entry, not an engine API. The example and the tests use it to make
// prefabs, load scenes through builders, feed input, run frames and print the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		class Event
		{
			public double time;
			public string action;
			public string name;
			public float value;
		}

		static readonly List<Event> s_Events = new List<Event>();

		/// <summary>A fresh run: empty scene, no levels, no input, time 0, preferences cleared, Random seeded.</summary>
		public static void Reset(int seed)
		{
			Engine.Reset();
			Input.Reset();
			PlayerPrefs.Reset();
			Random.InitState(seed);
			AudioListener.pause = false;
			UnityEngine.Screen.showCursor = true;
			s_Events.Clear();
		}

		/// <summary>Keeps a hierarchy outside the scene: no messages; Instantiate copies it in.</summary>
		public static GameObject Prefab(GameObject root)
		{
			Engine.MakePrefab(root);
			return root;
		}

		/// <summary>Registers a scene builder by name for Application.LoadLevel.</summary>
		public static void Register(string level, Action builder) { Engine.s_Levels[level] = builder; }

		/// <summary>Loads a registered scene now: the builder runs, then Awake on its objects.</summary>
		public static void Load(string level)
		{
			Engine.s_LoadedLevel = level;
			Engine.Load(Engine.s_Levels[level]);
		}

		/// <summary>The length of one frame in seconds.</summary>
		public const float frameTime = Engine.kFrameTime;

		/// <summary>Seconds of frames run since Reset (unscaled by Time.timeScale).</summary>
		public static float clock { get { return (float)Engine.s_Unscaled; } }

		public static bool quit { get { return Engine.s_Quit; } }

		/// <summary>Feeds input at a time since Reset: press (down for one frame), hold, release, axis.</summary>
		public static void Feed(float time, string action, string name, float value)
		{
			Event e = new Event();
			e.time = time;
			e.action = action;
			e.name = name;
			e.value = value;
			s_Events.Add(e);
		}

		public static void Press(string name) { Feed(clock, "press", name, 0); }
		public static void Hold(string name) { Feed(clock, "hold", name, 0); }
		public static void Release(string name) { Feed(clock, "release", name, 0); }
		public static void Axis(string name, float value) { Feed(clock, "axis", name, value); }

		/// <summary>Runs frames for that many seconds, or until the game quits.</summary>
		public static void Run(float seconds)
		{
			double end = Engine.s_Unscaled + seconds;
			while (Engine.s_Unscaled + 1e-6 < end && !Engine.s_Quit)
			{
				Input.BeginFrame();
				foreach (Event e in s_Events.ToArray())
				{
					if (e.time <= Engine.s_Unscaled + 1e-6)
					{
						s_Events.Remove(e);
						switch (e.action)
						{
						case "press": Input.Press(e.name, false); break;
						case "hold": Input.Press(e.name, true); break;
						case "release": Input.Release(e.name); break;
						case "axis": Input.SetAxis(e.name, e.value); break;
						default: Console.Error.WriteLine("Unknown input action: " + e.action); break;
						}
					}
				}
				Engine.Frame(Engine.kFrameTime);
			}
		}

		/// <summary>Runs the script's editor command of that name, as the editor's context menu does.</summary>
		public static void ContextMenu(MonoBehaviour script, string item)
		{
			for (Type t = script.GetType(); t != null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					UnityEngine.ContextMenu menu = (UnityEngine.ContextMenu)Attribute.GetCustomAttribute(m, typeof(UnityEngine.ContextMenu));
					if (menu != null && menu.menuItem == item)
					{
						m.Invoke(script, null);
						return;
					}
				}
			}
			Console.Error.WriteLine("No context command '" + item + "' on " + script.GetType().Name);
		}

		/// <summary>The objects of the scene with that name.</summary>
		public static List<GameObject> FindAll(string name)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.name == name)
				{
					found.Add(go);
				}
			}
			return found;
		}

		/// <summary>The first object of the scene with that name.</summary>
		public static GameObject Find(string name)
		{
			List<GameObject> found = FindAll(name);
			return found.Count > 0 ? found[0] : null;
		}

		public static int quads { get { return GL.s_QuadColours.Count; } }

		/// <summary>The colour of each GL quad of the last frame.</summary>
		public static List<Color> quadColours { get { return new List<Color>(GL.s_QuadColours); } }
		public static int gizmoLines { get { return GL.s_GizmoLines; } }

		/// <summary>
		/// The enabled GUITexts on layers the main camera shows and the shown TextMeshes of active
		/// objects, then the last frame's counts.
		/// </summary>
		public static List<string> Screen()
		{
			List<string> lines = new List<string>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				GUIText guiText = go.GetComponent<GUIText>();
				Camera main = Camera.main;
				if (guiText != null && guiText.enabled && (main == null || (main.cullingMask & (1 << go.layer)) != 0))
				{
					string alpha = guiText.m_Material != null ? string.Format(CultureInfo.InvariantCulture, " alpha {0:F1}", guiText.m_Material.color.a) : "";
					lines.Add(string.Format("GUIText  {0} \"{1}\" at {2}{3}", go.name, guiText.text, go.transform.position, alpha));
				}
				TextMesh textMesh = go.GetComponent<TextMesh>();
				Renderer renderer = go.GetComponent<Renderer>();
				if (textMesh != null && (renderer == null || renderer.enabled))
				{
					string alpha = renderer != null && renderer.sharedMaterial != null ? string.Format(CultureInfo.InvariantCulture, " alpha {0:F1}", renderer.sharedMaterial.color.a) : "";
					lines.Add(string.Format("TextMesh {0} \"{1}\" at {2}{3}", go.name, textMesh.text, go.transform.position, alpha));
				}
			}
			lines.Add(string.Format(CultureInfo.InvariantCulture, "GL quads {0}, gizmo lines {1}, level {2}, time {3:F2}", GL.s_QuadColours.Count, GL.s_GizmoLines, Engine.s_LoadedLevel, Time.time));
			return lines;
		}
	}
}
