/*
 * Drives the player's fighter through input axes and buttons in the Battle scene. It checks
 * steering, target lock, the choice of secondary munition, radar hit reporting and the squadron's
 * response to engage and recall orders. Each test loads the scene and runs several seconds before
 * touching the player. GunshipAhead fixes a hostile gunship in front of the player for the lock
 * tests. Watch samples every wingman pilot's action frame by frame for the order tests.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The player's flight and targeting, and the squadron's orders.</summary>
public class PlayerFlightTests
{
	/// <summary>A hostile gunship held still a little off the player's nose, so the ray to it crosses the gunfire.</summary>
	static Combatant GunshipAhead(GameObject player, float distance)
	{
		// The gunship's pilot script is disabled and its body made kinematic, so it stays where it
		// is placed.
		GameObject gunship = Host.Find("Gunship 0");
		gunship.GetComponent<PilotGunship>().enabled = false;
		gunship.rigidbody.isKinematic = true;
		// TransformPoint works in the player's frame: the gunship goes 2 units to the side and the
		// given distance ahead, 40 in the first test.
		gunship.transform.position = player.transform.TransformPoint(new Vector3(2, 0, distance));
		return Combatant.Get(gunship);
	}

	[Fact]
	public void AxesSteerTriggersFireAndATargetAheadIsLockedAndHit()
	{
		Game.Load("Battle");
		Host.Run(8);
		GameObject player = GlobalControls.player;
		Fighter fighter = player.GetComponent<Fighter>();
		// Each axis value shows up unchanged on the fighter's yoke and throttle after 0.2 seconds.
		Host.Axis("Pitch", 0.5f);
		Host.Axis("Yaw", -0.5f);
		Host.Axis("Roll", 0.25f);
		Host.Axis("Speed", 1);
		Host.Run(0.2f);
		Assert.Equal(new[] { 0.5f, -0.5f, 0.25f, 1f }, new[] { fighter.yokePitch, fighter.yokeYaw, fighter.yokeRoll, fighter.throttle });
		// Pressing f1 flips pitch, so the same 0.5 axis now reads -0.5.
		Host.Press("f1");
		Host.Run(0.2f);
		Assert.Equal(-0.5f, fighter.yokePitch);
		// The axes are zeroed so the player flies straight before the gunship is placed.
		Host.Axis("Pitch", 0);
		Host.Axis("Yaw", 0);
		Host.Axis("Roll", 0);
		Host.Axis("Speed", 0);

		Combatant gunship = GunshipAhead(player, 40);
		Host.Run(0.2f);
		Assert.Same(gunship, GlobalControls.radar.target);
		// The radar picks the gunship as its target while the lock display is still off.
		Assert.False(Game.Get<GUIText>("Lock").enabled);
		Host.Hold("Fire1");
		Host.Hold("Fire2");
		Host.Run(0.3f);
		Assert.True(fighter.primaryTrigger && fighter.secondaryTrigger);
		Assert.Same(gunship, Combatant.Get(player).attackingTarget);
		// The player's own bullets ahead do not block the ray that keeps the lock.
		int locked = 0;
		// Of 60 frames with both guns firing, at least 57 must show the lock.
		for (int i = 0; i < 60; i++)
		{
			Host.Run(Host.frameTime);
			locked += Game.Get<GUIText>("Lock").enabled ? 1 : 0;
		}
		Assert.True(locked >= 57);
		// A whole ship is targeted, so the secondary gun fires its first ammunition, the missile.
		Assert.NotEmpty(Host.FindAll("Missile(Clone)"));
		Assert.Empty(Host.FindAll("Torpedo(Clone)"));
		// The first bullet created by the player must carry the gunship as its target.
		GameObject fired = Host.FindAll("Bullet(Clone)").Find(delegate(GameObject b) { return b.GetComponent<Bullet>().creator == player.transform; });
		Assert.Same(gunship.transform, fired.GetComponent<Bullet>().target);
		// There are up to 2 seconds for a hit to register on the radar, then up to 10 for the
		// gunship to be destroyed and leave a wreck.
		Assert.True(Game.RunUntil(delegate { return GlobalControls.radar.lastHitTarget == gunship; }, 2));
		Assert.True(Game.RunUntil(delegate { return gunship == null; }, 10));
		Assert.NotNull(Host.Find("Wreck(Clone)"));

		// With the gunship gone, the lock display turns off.
		Host.Run(0.2f);
		Assert.False(Game.Get<GUIText>("Lock").enabled);
	}

	[Fact]
	public void ASubsystemAheadSwitchesTheSecondaryAndIsMarkedAsTheObjectiveWhenHit()
	{
		Game.Load("Battle");
		Host.Run(8);
		GameObject player = GlobalControls.player;
		// A copy of Shield Generator 1 is placed 40 units ahead along the player's facing.
		GameObject generator = (GameObject)Object.Instantiate(Host.Find("Shield Generator 1"));
		generator.transform.position = player.transform.position + player.transform.forward * 40;
		// With both triggers held for half a second, the secondary fires torpedoes, not missiles,
		// at this subsystem.
		Host.Hold("Fire2");
		Host.Hold("Fire1");
		Host.Run(0.5f);
		Assert.NotEmpty(Host.FindAll("Torpedo(Clone)"));
		Assert.Empty(Host.FindAll("Missile(Clone)"));
		// A hit on a subsystem that can take damage marks it as the objective, not the target.
		Assert.True(Game.RunUntil(delegate { return GlobalControls.radar.lastHitObjective == generator.transform; }, 2));
		Assert.Null(GlobalControls.radar.lastHitTarget);
	}

	/// <summary>
	/// Runs one frame at a time for the given seconds and records the current action of every
	/// Fighter(Clone) pilot, keyed by pilot. A fighter that appears later gets its list from that
	/// frame on.
	/// </summary>
	static Dictionary<PilotInterceptor, List<PilotInterceptor.Action>> Watch(float seconds)
	{
		Dictionary<PilotInterceptor, List<PilotInterceptor.Action>> seen = new Dictionary<PilotInterceptor, List<PilotInterceptor.Action>>();
		for (float t = 0; t < seconds; t += Host.frameTime)
		{
			Host.Run(Host.frameTime);
			foreach (GameObject g in Host.FindAll("Fighter(Clone)"))
			{
				PilotInterceptor pilot = g.GetComponent<PilotInterceptor>();
				if (!seen.ContainsKey(pilot))
				{
					seen[pilot] = new List<PilotInterceptor.Action>();
				}
				seen[pilot].Add(pilot.action);
			}
		}
		return seen;
	}

	[Fact]
	public void EngageAndRecallReachEveryWingmanWhoHoldsFormation()
	{
		// Nine seconds, then five more at full throttle, give the wingmen time to form up. Each
		// must be within 30 units of its slot: the PositionForMember offset, turned by the
		// player's rotation.
		Game.Load("Battle");
		Host.Run(9);
		Host.Axis("Speed", 1);
		Host.Run(5);
		GameObject player = GlobalControls.player;
		Squadron squadron = Combatant.Get(player).squadron;
		foreach (GameObject g in Host.FindAll("Fighter(Clone)"))
		{
			Combatant wingman = Combatant.Get(g);
			Vector3 slot = player.transform.position + player.transform.rotation * squadron.PositionForMember(wingman);
			Assert.True((g.transform.position - slot).magnitude < 30, wingman.displayName + " is out of formation");
		}

		// Engage is held for 0.2 seconds. The order is said once, and each of the three wingmen is
		// seen in Advance at least once.
		Host.Hold("Engage");
		Dictionary<PilotInterceptor, List<PilotInterceptor.Action>> engaged = Watch(0.2f);
		Host.Release("Engage");
		Assert.Contains("PF01: squadron, engage priority targets", Game.Said());
		Assert.Equal(3, engaged.Count);
		foreach (List<PilotInterceptor.Action> actions in engaged.Values)
		{
			Assert.Contains(PilotInterceptor.Action.Advance, actions);
		}

		// Recall is left held, and at the end of the 0.2 seconds every wingman's latest action is
		// Escort.
		Host.Hold("Recall");
		Dictionary<PilotInterceptor, List<PilotInterceptor.Action>> recalled = Watch(0.2f);
		Assert.Contains("PF01: squadron, recall", Game.Said());
		foreach (List<PilotInterceptor.Action> actions in recalled.Values)
		{
			Assert.Equal(PilotInterceptor.Action.Escort, actions[actions.Count - 1]);
		}
	}
}
