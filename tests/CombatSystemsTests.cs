/*
 * Builds turret parts, guns and targets from bare GameObjects inside a running Battle scene, then
 * checks how they aim, fire and give up. Other tests kill subsystems, destroy ships and count
 * score, target choice and radar markers. Game.Battle loads the scene and runs it for a given
 * time, and must come first: Gun borrows its bullet prefab from the scene's own turret. Targets
 * come from Game.Target, which makes still, tagged combatants of one kind that prefer nothing.
 * Kill simulates a lethal hit that is credited to the player.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Turrets, the leviathan's arrival, objectives, scoring, targeting and radar.</summary>
public class CombatSystemsTests
{
	/// <summary>
	/// Position is set before the parent. Unity keeps the world position when a parent is assigned,
	/// so the part ends up where the caller asked.
	/// </summary>
	static T Part<T>(string name, Vector3 position, Transform parent) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.transform.parent = parent;
		return (T)go.AddComponent(typeof(T));
	}

	/// <summary>
	/// The bullet prefab is copied from the scene's Gun Turret, so the Battle scene must already be
	/// loaded. The gun's only muzzle is the object's own transform.
	/// </summary>
	static GunScheduler Gun(GameObject go)
	{
		GunScheduler gun = (GunScheduler)go.AddComponent(typeof(GunScheduler));
		gun.m_BulletPrefab = Game.Get<GunScheduler>("Gun Turret").m_BulletPrefab;
		gun.m_Guns = new Transform[] { go.transform };
		gun.m_AddCreatorVelocity = false;
		return gun;
	}

	[Fact]
	public void TurretGimbalTurnsAtItsSpeedFiresWhenAlignedAndReturnsToRest()
	{
		Game.Battle(0.1f);
		Transform hull = new GameObject("Hull").transform;
		hull.position = new Vector3(4000, 0, 0);
		TurretGimbal turret = Part<TurretGimbal>("Gimbal", hull.position, hull);
		turret.m_Base = hull;
		// With manual targeting on, the test assigns the turret's target itself.
		turret.m_ManualTargeting = true;
		turret.m_YawSpeed = 5;
		((Combatant)turret.gameObject.AddComponent(typeof(Combatant))).m_Faction = Combatant.Faction.Hostile;
		GunScheduler gun = Gun(turret.gameObject);
		Host.Run(0.1f);
		// The target lies 100 units along +x from the hull, so the turret must swing a quarter
		// turn from its forward rest.
		Combatant target = Game.Target("Right", hull.position + new Vector3(100, 0, 0), Combatant.Faction.Friendly, "fighter");
		turret.target = target;
		Host.Run(0.1f);
		// After 0.1 seconds the turret has begun to yaw but is not yet aligned, so the gun must
		// not fire.
		float yaw = turret.transform.localRotation.y;
		Assert.True(yaw > 0 && !gun.firing);
		// By half a second it faces +x within one degree. It fires and records the target on its
		// Combatant.
		Host.Run(0.4f);
		Assert.True(Vector3.Angle(turret.transform.forward, Vector3.right) < 1);
		Assert.True(gun.firing);
		Assert.Same(target, Combatant.Get(turret.gameObject).attackingTarget);
		Object.Destroy(target.gameObject);
		// Once the target is destroyed, the gun stops and the turret swings back to forward within
		// 0.6 seconds.
		Host.Run(0.6f);
		Assert.False(gun.firing);
		Assert.True(Vector3.Angle(turret.transform.forward, Vector3.forward) < 1);

		// The second gimbal allows ten degrees of pitch each way, and its target sits 200 up and
		// 20 ahead, about 84 degrees up (atan of 200/20).
		TurretGimbal limited = Part<TurretGimbal>("Limited", hull.position + new Vector3(0, 0, 10), hull);
		limited.m_Base = hull;
		limited.m_UsePitchLimits = true;
		limited.m_LimitPitchUp = 10;
		limited.m_LimitPitchDown = 10;
		Combatant limitedCombatant = (Combatant)limited.gameObject.AddComponent(typeof(Combatant));
		limitedCombatant.m_Faction = Combatant.Faction.Hostile;
		limitedCombatant.m_PreferredTargetTypes = new TargetMatch();
		Gun(limited.gameObject);
		Game.Target("Above", limited.transform.position + new Vector3(0, 200, 20), Combatant.Faction.Friendly, "fighter");
		Host.Run(3.5f);
		// The turret picks up the target by itself but never attacks it, because the target lies
		// beyond its pitch limits.
		Assert.NotNull(limited.target);
		Assert.Null(Combatant.Get(limited.gameObject).attackingTarget);
	}

	[Fact]
	public void JointTurretSetsHingeTargetsAndAutoAimFollowsInsideItsCone()
	{
		Game.Battle(0.1f);
		Transform hull = new GameObject("Hull").transform;
		hull.position = new Vector3(4000, 0, 0);
		GameObject turretObject = new GameObject("Joint Turret");
		turretObject.transform.position = hull.position;
		turretObject.transform.parent = hull;
		((Combatant)turretObject.AddComponent(typeof(Combatant))).m_Faction = Combatant.Faction.Hostile;
		GunScheduler gun = Gun(turretObject);
		TurretJointController turret = (TurretJointController)turretObject.AddComponent(typeof(TurretJointController));
		turret.m_Base = hull;
		// The elevation hinge is a child of the turntable hinge, so elevation turns with the
		// turntable.
		turret.m_TurntableJoint = Part<HingeJoint>("Turntable", hull.position, turretObject.transform);
		turret.m_ElevationJoint = Part<HingeJoint>("Elevation", hull.position, turret.m_TurntableJoint.transform);
		// AutoAim reads the turret's Combatant to learn what to aim at.
		AutoAim mount = Part<AutoAim>("Mount", hull.position, turretObject.transform);
		mount.m_Combatant = Combatant.Get(turretObject);
		Host.Run(0.1f);

		turret.target = Game.Target("Side", hull.position + new Vector3(100, 100, 0), Combatant.Faction.Friendly, "fighter");
		Host.Run(0.3f);
		// The controller steers through each hinge's spring.targetPosition, and the values
		// asserted here hold to one decimal place.
		Assert.Equal(90f, turret.m_TurntableJoint.spring.targetPosition, 1);
		Assert.Equal(-90f, turret.m_ElevationJoint.spring.targetPosition, 1);
		Assert.False(gun.firing);

		// The target sits 2 units right and 100 ahead, about 1.15 degrees off forward (atan of
		// 2/100), so the turret fires.
		Combatant ahead = Game.Target("Ahead", hull.position + new Vector3(2, 0, 100), Combatant.Faction.Friendly, "fighter");
		turret.target = ahead;
		Host.Run(0.3f);
		Assert.True(gun.firing);
		// With attackingTarget set, the mount points exactly at the target within one frame.
		Combatant.Get(turretObject).attackingTarget = ahead;
		Host.Run(Host.frameTime);
		Assert.True(Vector3.Angle(mount.transform.forward, ahead.transform.position - mount.transform.position) < 0.01f);
		Combatant.Get(turretObject).attackingTarget = Game.Target("Behind", hull.position - new Vector3(0, 0, 100), Combatant.Faction.Friendly, "fighter");
		Host.Run(Host.frameTime);
		// For a target behind, outside its cone, the mount returns to its rest local rotation.
		Assert.Equal(Quaternion.identity.w, mount.transform.localRotation.w, 4);

		// The guns stop when the aim leaves the off angle, and when the target is gone.
		ahead.transform.position = hull.position + new Vector3(100, 0, 0);
		// Moving the target 90 degrees to the side stops the guns. Moving it back ahead starts
		// them again.
		Host.Run(0.3f);
		Assert.False(gun.firing);
		ahead.transform.position = hull.position + new Vector3(2, 0, 100);
		Host.Run(0.3f);
		Assert.True(gun.firing);
		Object.Destroy(ahead.gameObject);
		Host.Run(0.3f);
		Assert.False(gun.firing);
	}

	[Fact]
	public void LeviathanArrivesThroughATunnelOnTheFarClipSphereThenDriftsAndSlows()
	{
		// At 1.9 seconds the leviathan waits under Offstage. By 2.1 seconds it has come out
		// through the tunnel.
		Game.Battle(1.9f);
		GameObject leviathan = Host.Find("Leviathan(Clone)");
		Assert.Same(Host.Find("Offstage").transform, leviathan.transform.parent);
		Host.Run(0.2f);
		GameObject tunnel = Host.Find("Hyperspace Tunnel(Clone)");
		Camera camera = Camera.main;
		// The tunnel is placed at 0.9 of the camera's far clip distance from the camera, checked
		// to the nearest unit.
		Assert.Equal(camera.farClipPlane * 0.9f, (tunnel.transform.position - camera.transform.position).magnitude, 0);
		Assert.Null(leviathan.transform.parent);
		Assert.True(tunnel.GetComponent<LeviathanHyperspace>().m_Light.enabled);
		Assert.True(tunnel.GetComponent<LeviathanHyperspace>().isActive);
		StaticParticleEffect halo = tunnel.GetComponent<LeviathanHyperspace>().m_Halo;
		// The halo starts dark: the red of its tint is below 0.2.
		Assert.True(halo.renderer.material.GetColor("_TintColor").r < 0.2f);
		Host.Run(3);
		Vector3 fleet = Host.Find("Leviathan Fleet").transform.position;
		// Three seconds on, the leviathan is within 10 units of the Leviathan Fleet marker. Two
		// seconds later the tunnel is gone.
		Assert.True((leviathan.transform.position - fleet).magnitude < 10);
		Host.Run(2);
		Assert.Null(Host.Find("Hyperspace Tunnel(Clone)"));

		LeviathanEngineFlare flare = (LeviathanEngineFlare)Object.FindObjectOfType(typeof(LeviathanEngineFlare));
		Assert.Equal(1f, flare.throttle);
		Assert.True(flare.particleEmitter.emit);
		// The drifter is a free rigidbody placed on the engine flare. Within 0.2 seconds it is
		// pushed above speed 1 and damaged. Game.Battle cleared the Probe log, so any OnDamage
		// line comes from this test.
		GameObject drifter = new GameObject("Drifter");
		drifter.transform.position = flare.transform.position;
		drifter.AddComponent(typeof(Rigidbody));
		((SphereCollider)drifter.AddComponent(typeof(SphereCollider))).radius = 1;
		drifter.AddComponent(typeof(Probe));
		Host.Run(0.2f);
		Assert.True(drifter.rigidbody.velocity.magnitude > 1);
		Assert.NotEmpty(Probe.Lines("Drifter OnDamage"));
		Host.Run(10);
		// Ten seconds later the engine has throttled down to zero and stopped emitting.
		Assert.Equal(0f, flare.throttle);
		Assert.False(flare.particleEmitter.emit);

		Rigidbody rock = Host.Find("Debris 0").rigidbody;
		Assert.True(rock.velocity.magnitude > 0.1f);
	}

	/// <summary>
	/// Sends a 100-damage bullet credited to the player straight to the named object, skipping
	/// flight and collision.
	/// </summary>
	static void Kill(string name)
	{
		GameObject go = Host.Find(name);
		Bullet shot = (Bullet)new GameObject("Shot").AddComponent(typeof(Bullet));
		shot.creator = GlobalControls.player.transform;
		shot.damage = 100;
		go.SendMessage("OnBulletHit", shot);
	}

	[Fact]
	public void ObjectivesUnlockInTurnAndTheLeviathanExplodesWhenItsCriticalSystemsAreGone()
	{
		Game.Battle(6);
		GameObject core = Host.Find("Reactor Core 1");
		Subsystem coreSystem = core.GetComponent<Subsystem>();
		// The reactor core starts hidden and invulnerable, and it belongs to the Reactor Cores
		// objective group.
		Assert.False(coreSystem.m_Marker.renderer.enabled);
		Assert.True(core.GetComponent<Destructible>().isInvulnerable);
		Assert.Same(Host.Find("Reactor Cores").GetComponent<ObjectiveGroup>(), coreSystem.group);
		Kill("Reactor Core 1");
		// While invulnerable, the core survives a lethal hit.
		Assert.NotNull(Host.Find("Reactor Core 1"));

		// With both generators set to take their peers along, each goes once.
		Host.Find("Shield Generator 1").GetComponent<Subsystem>().m_DestroyPeersWhenDestroyed = true;
		// Killing the second generator also removes the first, and neither one is destroyed twice.
		// The shield projector then emits, and the cores become marked and vulnerable.
		Kill("Shield Generator 2");
		Host.Run(0.1f);
		Assert.Null(Host.Find("Shield Generator 1"));
		Assert.Null(Host.Find("Shield Generator 2"));
		Assert.True(Host.Find("Shield Projector").particleEmitter.emit);
		Assert.True(coreSystem.m_Marker.renderer.enabled);
		Assert.False(core.GetComponent<Destructible>().isInvulnerable);
		Host.Run(1);
		Assert.Contains("Next objective - destroy the reactor cores", Game.Said());

		GameObject leviathan = Host.Find("Leviathan(Clone)");
		Kill("Reactor Core 1");
		Host.Run(0.1f);
		// One core alone does not set off the leviathan's explosion emission. The second core does
		// within 1.1 seconds, and five seconds later the ship is gone and a Big Explosion has been
		// spawned.
		Assert.False(leviathan.particleEmitter.emit);
		Kill("Reactor Core 2");
		Host.Run(1.1f);
		Assert.True(leviathan.particleEmitter.emit);
		Host.Run(5);
		Assert.True(leviathan == null);
		Assert.NotNull(Host.Find("Big Explosion(Clone)"));
	}

	[Fact]
	public void ScoreKeeperCountsLossesAndTheDockedPlayerWins()
	{
		Game.Battle(6);
		ScoreKeeper score = GlobalControls.scoreKeeper;
		Assert.Equal(1, score.leviathans);
		// The board counts the squadron and the carrier with its frigates before any loss.
		Assert.Equal("4", Game.Get<GUIText>("Score Squadron").text);
		Assert.Equal("4", Game.Get<GUIText>("Score Strike Fleet").text);
		// The squadron count drops at once, without advancing the clock. Here OnDestroyed is
		// broadcast with a null argument.
		Host.FindAll("Fighter(Clone)")[0].BroadcastMessage("OnDestroyed", null);
		Assert.Equal("3", Game.Get<GUIText>("Score Squadron").text);
		Host.Find("Leviathan(Clone)").BroadcastMessage("OnDestroyed", null);
		Host.Run(1.1f);
		// The leviathan counter reaches zero, the board's Leviathans field shows one kill, and
		// allHostilesDestroyed is set.
		Assert.Equal(0, score.leviathans);
		Assert.Contains("All leviathans destroyed.", Game.Said());
		Assert.Equal("1", Game.Get<GUIText>("Score Leviathans").text);
		Assert.True(score.allHostilesDestroyed);
		Host.Run(1);
		Assert.Contains("Phoenix: squadron, return for docking.", Game.Said());
		// With no hostiles left, the carrier orders docking and skips the call to eliminate
		// remaining hostiles.
		Assert.DoesNotContain("Phoenix: eliminate all remaining hostiles.", Game.Said());

		GameObject player = GlobalControls.player;
		Transform carrier = Host.Find("Carrier").transform;
		// Placing the player 20 units behind the carrier's origin, in the carrier's own frame,
		// docks it. The engine powers down, the ship is parented and victory is declared.
		player.transform.position = carrier.TransformPoint(new Vector3(0, 0, -20));
		Host.Run(0.1f);
		Assert.False(player.GetComponent<Fighter>().isPowered);
		Assert.Same(carrier, player.transform.parent);
		Assert.True(score.victory);
		Assert.Equal("VICTORY", Game.Get<GUIText>("Score Title").text);
		Host.Press("tab");
		Host.Run(0.1f);
		Assert.True(score.show);
	}

	[Fact]
	public void LeviathanLossesCountDownInTheNarratorsLine()
	{
		Game.Battle(0.1f);
		ScoreKeeper score = GlobalControls.scoreKeeper;
		Combatant first = Game.Target("First", new Vector3(4000, 0, 0), Combatant.Faction.Hostile, "leviathan");
		Combatant second = Game.Target("Second", new Vector3(4100, 0, 0), Combatant.Faction.Hostile, "leviathan");
		Combatant friend = Game.Target("Friend", new Vector3(4200, 0, 0), Combatant.Faction.Friendly, "fighter");
		Host.Run(0.1f);
		// The scene's own leviathan plus the two new targets make three.
		Assert.Equal(3, score.leviathans);
		first.SendMessage("OnDestroyed");
		// With two left the line says "remain". With one left it says "remains".
		Assert.Contains("Leviathan destroyed.  2 remain.", Game.Said());
		second.SendMessage("OnDestroyed");
		Assert.Contains("Leviathan destroyed.  1 remains.", Game.Said());
		// A friendly fighter's loss updates the Fighters field, which then reads 0.
		friend.SendMessage("OnDestroyed");
		Assert.Equal("0", Game.Get<GUIText>("Score Fighters").text);
	}

	[Fact]
	public void CombatantPicksTheBestHostileTargetAndSeesItByRay()
	{
		Game.Battle(0.1f);
		Combatant hunter = Game.Target("Hunter", new Vector3(4000, 0, 0), Combatant.Faction.Friendly, "fighter");
		// A corvette weight of 4 makes corvettes outrank the hunter's other target kinds.
		hunter.m_PreferredTargetTypes.corvette = 4;
		Combatant near = Game.Target("Near", new Vector3(4000, 0, 50), Combatant.Faction.Hostile, "fighter");
		Combatant preferred = Game.Target("Preferred", new Vector3(4000, 0, 100), Combatant.Faction.Hostile, "corvette");
		Combatant wide = Game.Target("Wide", new Vector3(4030, 0, 20), Combatant.Faction.Hostile, "corvette");
		Combatant friend = Game.Target("Friend", new Vector3(4020, 0, 10), Combatant.Faction.Friendly, "corvette");
		Combatant neutral = Game.Target("Neutral", new Vector3(3980, 0, 5), Combatant.Faction.None, "corvette");

		// Inside a 10-degree forward cone, the preferred corvette at 100 units beats the nearer
		// fighter at 50. Wide, at about 56 degrees off axis (atan of 30/20), falls outside the
		// cone.
		Assert.Same(preferred, hunter.FindBestTarget(hunter.transform.position, Vector3.forward, 1000, 10));
		// With no direction given, the corvette Wide wins.
		Assert.Same(wide, hunter.FindBestTarget(hunter.transform.position, 1000));
		// Looking backward, no hostile is in range, so the result is null.
		Assert.Null(hunter.FindBestTarget(hunter.transform.position, Vector3.back, 1000, 10));
		// Hostility is one-sided: the neutral counts the hunter as hostile, but the hunter counts
		// neither the neutral nor the friend as hostile.
		Assert.True(neutral.IsHostileTo(hunter) && !hunter.IsHostileTo(neutral) && !hunter.IsHostileTo(friend));
		Assert.Equal(250f, near.RateTarget(hunter));
		Assert.Equal(50f, hunter.RateTarget(preferred));
		// This value equals the corvette weight of 4 given to the hunter above.
		Assert.Equal(4, preferred.ThreatFrom(hunter));

		// TargetMatch adds and subtracts field by field and returns new values, so the hunter's
		// own targetType keeps its fighter count of 1.
		TargetMatch sum = hunter.targetType + preferred.targetType;
		TargetMatch difference = sum - hunter.targetType;
		Assert.Equal(new[] { 1, 1 }, new[] { sum.fighter, sum.corvette });
		Assert.Equal(new[] { 0, 1 }, new[] { difference.fighter, difference.corvette });
		Assert.Equal(1, hunter.targetType.fighter);

		// Near stands between the hunter and Preferred on the same line, so the ray reaches Near
		// and blocks Preferred.
		Assert.True(near.IsVisible(hunter.transform.position, Vector3.forward, 500));
		Assert.False(preferred.IsVisible(hunter.transform.position, Vector3.forward, 500));
	}

	[Fact]
	public void RadarDrawsAQuadPerCombatantOnlyWhileFollowingThePlayer()
	{
		Game.Battle(8);
		Radar radar = GlobalControls.radar;
		Assert.True(radar.camera.enabled);
		// While the radar follows the player, it draws one quad per combatant, and the battle has
		// more than five.
		int markers = Host.quads;
		Assert.True(markers > 5);
		// Debug mode adds quads, and turning it off restores the original count.
		Host.Press("7");
		Host.Run(0.1f);
		Assert.True(Host.quads > markers);
		Host.Press("7");
		Host.Run(0.1f);
		Assert.Equal(markers, Host.quads);

		// The last hit target's marker blinks clear, five times a second.
		radar.lastHitTarget = Combatant.Get(Host.Find("Gunship 0"));
		// Twelve samples are taken, three frames apart. Between the fewest and the most fully
		// transparent quads the difference is exactly one, which shows that a single marker
		// blinks.
		List<int> clear = new List<int>();
		for (int i = 0; i < 12; i++)
		{
			Host.Run(Host.frameTime * 3);
			clear.Add(Host.quadColours.FindAll(delegate(Color c) { return c.a == 0; }).Count);
		}
		clear.Sort();
		Assert.Equal(1, clear[clear.Count - 1] - clear[0]);

		// Once the camera follows the carrier, the radar camera switches off and nothing is drawn.
		GlobalControls.mainCamera.target = Host.Find("Carrier").transform;
		Host.Run(0.1f);
		Assert.False(radar.camera.enabled);
		Assert.Equal(0, Host.quads);
	}
}
