// The example's scenes, built in code as the editor would hold them. Art is a blank placeholder:
// materials by name and colour only.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The Title menu loads levels by its labels "Battle" and "Map", so these two names must stay
	/// equal to those labels or the load finds no level.
	/// </summary>
	public static void Register()
	{
		Host.Register("Title", Title);
		Host.Register("Map", Map);
		Host.Register("Battle", Battle);
	}

	/// <summary>
	/// The position is set while the object has no parent; a null parent leaves the object at the
	/// root.
	/// </summary>
	static GameObject Make(string name, Vector3 position, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		if (parent != null)
		{
			go.transform.parent = parent;
		}
		return go;
	}

	/// <summary>
	/// Casts the result of AddComponent(Type) so a caller can set fields on the new component in
	/// the same expression.
	/// </summary>
	static T Add<T>(GameObject go) where T : Component
	{
		return (T)go.AddComponent(typeof(T));
	}

	static Material Paint(string name, Color colour)
	{
		Material material = new Material();
		material.name = name;
		material.color = colour;
		return material;
	}

	/// <summary>A text in the world: a TextMesh drawn by a MeshRenderer.</summary>
	static TextMesh Label(GameObject go, string text, Material material)
	{
		Add<MeshRenderer>(go).sharedMaterial = material;
		TextMesh textMesh = Add<TextMesh>(go);
		textMesh.text = text;
		return textMesh;
	}

	static GUIText Hud(string name, Vector3 position, string text, Transform parent)
	{
		GUIText guiText = Add<GUIText>(Make(name, position, parent));
		guiText.text = text;
		return guiText;
	}

	/// <summary>
	/// Makes one waypoint object per point under parent, then links each waypoint to the next. With
	/// closed, the modulo wraps the end: for four points, waypoint 3's next is 0 and 0's previous
	/// is 3. Otherwise the i + 1 &lt; Length test skips the last one, so it has no next and the
	/// first has no previous.
	/// </summary>
	static Waypoint[] Loop(Vector3[] points, Transform parent, bool closed)
	{
		Waypoint[] waypoints = new Waypoint[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			waypoints[i] = Add<Waypoint>(Make("Waypoint " + i, points[i], parent));
			waypoints[i].m_UpVector = Vector3.up;
		}
		for (int i = 0; i < points.Length; i++)
		{
			if (closed || i + 1 < points.Length)
			{
				waypoints[i].m_NextWaypoint = waypoints[(i + 1) % points.Length];
				waypoints[(i + 1) % points.Length].m_PreviousWaypoint = waypoints[i];
			}
		}
		return waypoints;
	}

	static void Title()
	{
		GameObject camera = Make("Main Camera", new Vector3(0, 0, -10), null);
		// The camera is found by this tag, so the tag must be set.
		camera.tag = "MainCamera";
		Add<Camera>(camera);
		Add<CameraWobble>(camera);
		Add<SepiaToneEffect>(camera);

		GameObject fps = Make("FPS Counter", new Vector3(0.9f, 0.95f, 0), null);
		Add<GUIText>(fps);
		Add<FPSCounter>(fps);

		string[] labels = { "Battle", "Map", "Quit" };
		MenuItem[] items = new MenuItem[labels.Length];
		for (int i = 0; i < labels.Length; i++)
		{
			// The items are stacked one unit apart going down: Battle at y 1, Map at 0 and Quit at
			// -1.
			GameObject item = Make(labels[i], new Vector3(0, 1 - i, 0), null);
			Label(item, labels[i], Paint("Menu Font", Color.white));
			items[i] = Add<MenuItem>(item);
			// The first two labels are also level names and the last item quits, so this test
			// depends on the order of labels.
			if (i < 2)
			{
				Add<LoadLevelItem>(item).m_LevelToLoad = labels[i];
			}
			else
			{
				Add<QuitItem>(item);
			}
		}
		// Neighbours are linked without wrapping: the first item has no previous and the last has
		// no next.
		for (int i = 0; i < items.Length; i++)
		{
			items[i].m_PreviousItem = i > 0 ? items[i - 1] : null;
			items[i].m_NextItem = i + 1 < items.Length ? items[i + 1] : null;
		}
		// The first item, Battle, starts selected.
		items[0].m_Selected = true;

		// A fighter flying round a closed loop of waypoints behind the menu.
		Waypoint[] loop = Loop(new Vector3[] {
			new Vector3(0, 0, 100), new Vector3(100, 0, 200), new Vector3(0, 0, 300), new Vector3(-100, 0, 200) }, null, true);
		GameObject fighter = Make("Menu Fighter", new Vector3(0, 0, 50), null);
		Rigidbody body = Add<Rigidbody>(fighter);
		body.drag = 1;
		body.angularDrag = 4;
		Add<Fighter>(fighter).m_IsPowered = true;
		PilotMenuCircle pilot = Add<PilotMenuCircle>(fighter);
		pilot.m_Waypoint = loop[0];
		pilot.m_Offset = 10;
		pilot.m_AllowFast = true;
	}
}
