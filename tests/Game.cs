using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>Loads the example's scenes through the host and reads what the game said.</summary>
static class Game
{
	static StringWriter s_Out = new StringWriter();

	public static void Load(string scene)
	{
		Host.Reset(1);
		Scenes.Register();
		s_Out = new StringWriter();
		Console.SetOut(s_Out);
		Host.Load(scene);
	}

	/// <summary>The narrator's lines so far, in order.</summary>
	public static List<string> Said()
	{
		List<string> lines = new List<string>();
		foreach (string line in s_Out.ToString().Split('\n'))
		{
			if (line.StartsWith("*** "))
			{
				lines.Add(line.Substring(line.IndexOf(" - ") + 3).TrimEnd('\r'));
			}
		}
		return lines;
	}

	public static T Get<T>(string name) where T : Component
	{
		return (T)Host.Find(name).GetComponent(typeof(T));
	}

	/// <summary>Runs until the condition holds, at most for the given seconds; true if it held.</summary>
	public static bool RunUntil(Func<bool> condition, float seconds)
	{
		float end = Host.clock + seconds;
		while (!condition() && Host.clock < end)
		{
			Host.Run(Host.frameTime);
		}
		return condition();
	}
}
