using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The stand-in's rules that the jobs rest on, where a job's own test would not catch a fault.</summary>
public class EngineRulesTests
{
	static GameObject Make(string name)
	{
		return new GameObject(name);
	}

	static Probe NewProbe(string name)
	{
		return (Probe)Make(name).AddComponent(typeof(Probe));
	}

	public EngineRulesTests()
	{
		Host.Reset(1);
		Probe.s_Log.Clear();
	}

	[Fact]
	public void InstantiateClonesHierarchyRemapsInnerReferencesAndAwakes()
	{
		GameObject outside = null, wreck = null, hull = null;
		Destructible destructible = null;
		Combatant combatant = null;
		Probe probe = null;
		// Built as a scene is loaded, so nothing is awake before the prefab is made.
		Host.Load(delegate
		{
			outside = Make("Outside");
			wreck = Make("Wreck");
			hull = Make("Hull");
			hull.transform.parent = wreck.transform;
			hull.transform.localPosition = new Vector3(0, 0, 2);
			Wreckage wreckage = (Wreckage)wreck.AddComponent(typeof(Wreckage));
			wreckage.m_PrinciplePart = hull.transform;
			destructible = (Destructible)wreck.AddComponent(typeof(Destructible));
			destructible.m_MaxStrength = 7;
			combatant = (Combatant)wreck.AddComponent(typeof(Combatant));
			combatant.m_TargetType = new TargetMatch();
			combatant.m_TargetType.fighter = 1;
			probe = (Probe)hull.AddComponent(typeof(Probe));
			probe.m_Other = outside.AddComponent(typeof(Probe)) as Probe;
			probe.m_Numbers = new int[] { 1, 2 };
			Host.Prefab(wreck);
		});
		Probe.s_Log.Clear();

		GameObject clone = (GameObject)UnityEngine.Object.Instantiate(wreck, new Vector3(10, 0, 0), Quaternion.identity);

		Assert.Equal("Wreck(Clone)", clone.name);
		Wreckage cloneWreckage = (Wreckage)clone.GetComponent(typeof(Wreckage));
		Transform cloneHull = cloneWreckage.principlePart;
		Assert.NotSame(hull.transform, cloneHull);
		Assert.Same(clone.transform, cloneHull.parent);
		Assert.Equal(new Vector3(10, 0, 2), cloneHull.position);
		Probe cloneProbe = (Probe)cloneHull.GetComponent(typeof(Probe));
		Assert.Same(probe.m_Other, cloneProbe.m_Other);
		Assert.NotSame(probe.m_Numbers, cloneProbe.m_Numbers);
		Assert.Equal(new int[] { 1, 2 }, cloneProbe.m_Numbers);
		Combatant cloneCombatant = Combatant.Get(clone);
		Assert.NotSame(combatant.m_TargetType, cloneCombatant.m_TargetType);
		Assert.Equal(1, cloneCombatant.m_TargetType.fighter);
		// Awake ran on the clone only: the prefab's strength is still unset.
		Assert.Equal(7f, ((Destructible)clone.GetComponent(typeof(Destructible))).strength);
		Assert.Equal(0f, destructible.strength);
		Assert.Equal(new[] { "Hull Awake" }, Probe.s_Log.ToArray());
	}

	[Fact]
	public void DestroyTakesEffectAtEndOfFrameAndThenEqualsNull()
	{
		Probe parent = NewProbe("Parent");
		Probe child = NewProbe("Child");
		child.transform.parent = parent.transform;
		Probe kept = NewProbe("Kept");
		Probe later = NewProbe("Later");
		Squadron squadron = new Squadron();
		Combatant member = (Combatant)kept.gameObject.AddComponent(typeof(Combatant));
		member.enabled = false;
		squadron.Add(member);
		Host.Run(0.1f);

		UnityEngine.Object.Destroy(parent.gameObject);
		UnityEngine.Object.Destroy(member);
		UnityEngine.Object.Destroy(later.gameObject, 0.5f);
		Assert.True(parent != null);
		Assert.Equal(1, squadron.membersRemaining);
		Host.Run(Host.frameTime);

		Assert.True(parent == null);
		Assert.True(child == null);
		Assert.False(child);
		Assert.True(kept != null);
		Assert.True(kept.GetComponent(typeof(Combatant)) == null);
		Assert.Equal(0, squadron.membersRemaining);
		Assert.Contains("Parent OnDisable", Probe.s_Log);
		Assert.Contains("Child OnDisable", Probe.s_Log);
		Assert.True(later != null);
		Host.Run(0.5f);
		Assert.True(later == null);
	}

	[Fact]
	public void MessagesReachPrivateMethodsWithOrWithoutTheArgument()
	{
		Probe root = NewProbe("Root");
		Probe leaf = NewProbe("Leaf");
		leaf.transform.parent = root.transform;
		StringWriter errors = new StringWriter();
		TextWriter oldError = Console.Error;
		Console.SetError(errors);
		try
		{
			root.SendMessage("Ping", 5);
			root.SendMessage("Take", 3);
			root.BroadcastMessage("Take", 4);
			root.SendMessage("Missing");
			root.SendMessage("Missing", SendMessageOptions.DontRequireReceiver);
			root.SendMessage("Fail");
			root.SendMessage("Steps");
			leaf.gameObject.active = false;
			root.BroadcastMessage("Ping");
		}
		finally
		{
			Console.SetError(oldError);
		}

		Assert.Equal(new[] { "Root Ping", "Root Take 3", "Root Take 4", "Leaf Take 4", "Leaf OnDisable", "Root Ping" },
			Probe.s_Log.FindAll(delegate(string l) { return !l.Contains("step") && !l.Contains("Awake"); }).ToArray());
		Assert.Single(Probe.Lines("Root step"));
		string printed = errors.ToString();
		Assert.Contains("Missing has no receiver", printed);
		Assert.Equal(2, printed.Split("has no receiver").Length);
		Assert.Contains("probe failure", printed);
	}

	[Fact]
	public void CoroutinesStartAtOnceThenWaitForFrameGameTimeAndFixedStep()
	{
		Probe probe = NewProbe("P");
		Host.Run(Host.frameTime);
		Assert.Equal(new[] { "P Awake", "P Start", "P Update 1" }, Probe.s_Log.FindAll(delegate(string l) { return !l.Contains("Fixed"); }).ToArray());
		Probe.s_Log.Clear();

		probe.StartCoroutine("Steps");
		Assert.Equal(new[] { "P step 0 at 0.02" }, Probe.Lines("P step").ToArray());
		Host.Run(Host.frameTime);
		Assert.Equal("P step 1 frame 2", Probe.Lines("P step")[1]);
		Host.Run(0.45f);
		Assert.Equal(2, Probe.Lines("P step").Count);
		Host.Run(0.1f);
		Assert.Equal(4, Probe.Lines("P step").Count);
		Assert.Equal("P step 2 at 0.53", Probe.Lines("P step")[2]);

		probe.StartCoroutine("Steps");
		probe.StopCoroutine("Steps");
		probe.Invoke("Ping", 0.2f);
		Host.Run(1);
		Assert.Equal(5, Probe.Lines("P step").Count);
		Assert.Single(Probe.Lines("P Ping"));
	}
}
