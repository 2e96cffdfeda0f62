using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// One engine stand-in, one scene at a time: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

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

	/// <summary>The Battle scene some seconds in; returns its enemy interceptor prefab.</summary>
	public static GameObject Battle(float seconds)
	{
		Load("Battle");
		Host.Run(seconds);
		Probe.s_Log.Clear();
		return Get<LaunchController>("Launch Bay").m_ShipPrefab;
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

	public static GameObject Spawn(GameObject prefab, Vector3 position, Vector3 forward)
	{
		return (GameObject)UnityEngine.Object.Instantiate(prefab, position, Quaternion.LookRotation(forward));
	}

	/// <summary>A still box with a Destructible and a Probe, out of everyone's way.</summary>
	public static GameObject Block(string name, Vector3 position, float strength)
	{
		GameObject block = new GameObject(name);
		block.transform.position = position;
		((Rigidbody)block.AddComponent(typeof(Rigidbody))).isKinematic = true;
		((BoxCollider)block.AddComponent(typeof(BoxCollider))).size = new Vector3(4, 4, 4);
		Destructible destructible = (Destructible)block.AddComponent(typeof(Destructible));
		destructible.m_MaxStrength = strength;
		destructible.m_Strength = strength;
		block.AddComponent(typeof(Probe));
		return block;
	}

	/// <summary>A still combatant tagged as a target, of one kind, preferring nothing.</summary>
	public static Combatant Target(string name, Vector3 position, Combatant.Faction faction, string kind)
	{
		GameObject go = new GameObject(name);
		go.tag = "Target";
		go.transform.position = position;
		((Rigidbody)go.AddComponent(typeof(Rigidbody))).isKinematic = true;
		((SphereCollider)go.AddComponent(typeof(SphereCollider))).radius = 1;
		Combatant combatant = (Combatant)go.AddComponent(typeof(Combatant));
		combatant.m_Faction = faction;
		combatant.m_TargetType = new TargetMatch();
		typeof(TargetMatch).GetField(kind).SetValue(combatant.m_TargetType, 1);
		combatant.m_PreferredTargetTypes = new TargetMatch();
		return combatant;
	}
}
