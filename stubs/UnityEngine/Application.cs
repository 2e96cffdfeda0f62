// Stand-in for the engine's input, time, application, preferences and screen (not the engine's
// code): input is what the host feeds, time advances by the host's frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<string> s_Held = new HashSet<string>();
		static readonly HashSet<string> s_Down = new HashSet<string>();
		static readonly HashSet<string> s_Tapped = new HashSet<string>();
		static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

		internal static void Reset()
		{
			s_Held.Clear();
			s_Down.Clear();
			s_Tapped.Clear();
			s_Axes.Clear();
		}

		/// <summary>Ends the last frame's presses: taps are released, nothing is down any more.</summary>
		internal static void BeginFrame()
		{
			s_Down.Clear();
			foreach (string name in s_Tapped)
			{
				s_Held.Remove(name);
			}
			s_Tapped.Clear();
		}

		internal static void Press(string name, bool hold)
		{
			s_Down.Add(name);
			s_Held.Add(name);
			if (!hold)
			{
				s_Tapped.Add(name);
			}
		}

		internal static void Release(string name) { s_Held.Remove(name); }

		internal static void SetAxis(string name, float value) { s_Axes[name] = value; }

		public static float GetAxis(string axisName)
		{
			float value;
			return s_Axes.TryGetValue(axisName, out value) ? value : 0;
		}

		public static bool GetButton(string buttonName) { return s_Held.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return s_Down.Contains(buttonName); }
		public static bool GetKey(string name) { return s_Held.Contains(name); }
		public static bool GetKeyDown(string name) { return s_Down.Contains(name); }
		public static bool anyKeyDown { get { return s_Down.Count > 0; } }
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float smoothDeltaTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;

		internal static void Reset()
		{
			time = deltaTime = smoothDeltaTime = 0;
			frameCount = 0;
			fixedDeltaTime = 0.02f;
			timeScale = 1;
		}

		internal static void BeginFrame(float delta)
		{
			frameCount++;
			smoothDeltaTime = frameCount == 1 ? delta : smoothDeltaTime * 0.8f + delta * 0.2f;
		}

		internal static void SetStep(float now, float delta)
		{
			time = now;
			deltaTime = delta;
		}
	}

	public static class Application
	{
		/// <summary>The host stands in for the editor's play mode.</summary>
		public static bool isEditor { get { return true; } }

		public static string loadedLevelName { get { return Engine.s_LoadedLevel; } }

		/// <summary>At the end of the frame the scene is replaced by the level's builder.</summary>
		public static void LoadLevel(string name)
		{
			if (!Engine.s_Levels.ContainsKey(name))
			{
				Console.Error.WriteLine("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Engine.s_PendingLevel = name;
		}

		/// <summary>The run ends after this frame, OnApplicationQuit sent first.</summary>
		public static void Quit() { Engine.s_QuitRequested = true; }
	}

	/// <summary>Held in memory for the run.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> s_Ints = new Dictionary<string, int>();

		internal static void Reset() { s_Ints.Clear(); }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return s_Ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) { s_Ints[key] = value; }
	}

	public static class Screen
	{
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
		public static bool showCursor = true;
	}
}
