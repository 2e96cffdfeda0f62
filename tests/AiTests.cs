/*
 * Drives the AI scripts through whole simulated battles: each test starts one with Game.Battle,
 * keeps the returned object in s_Interceptor as the ship to clone or launch, then advances time
 * with Host.Run and checks pilot actions, targets, launch counts and positions. Reactions are
 * provoked by sending messages such as OnBulletHit, OnCollisionEnter and OnOrderToReturn straight
 * to the objects. Several checks follow such a message with no frame in between, so those
 * reactions must take effect inside the handler. ShotBy fakes a hit and Watch records action
 * changes.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Interceptor and gunship AI, the wanderer, enemy launches, fleet arrival and frigates.</summary>
public class AiTests
{
	static GameObject s_Interceptor;

	/// <summary>
	/// A Bullet left where it is made, carrying only the shooter's transform as creator; the tests
	/// expect a pilot hit by it to take that shooter as its target.
	/// </summary>
	static Bullet ShotBy(Combatant shooter)
	{
		Bullet bullet = (Bullet)new GameObject("Shot").AddComponent(typeof(Bullet));
		bullet.creator = shooter.transform;
		return bullet;
	}

	/// <summary>
	/// Steps one frame at a time for the given seconds and keeps an action only when it differs
	/// from the last one kept, so frames showing A, A, B, A give A, B, A. The first entry is the
	/// action after the first frame, not the one before the call.
	/// </summary>
	static List<PilotInterceptor.Action> Watch(PilotInterceptor pilot, float seconds)
	{
		List<PilotInterceptor.Action> seen = new List<PilotInterceptor.Action>();
		for (float t = 0; t < seconds; t += Host.frameTime)
		{
			Host.Run(Host.frameTime);
			if (seen.Count == 0 || seen[seen.Count - 1] != pilot.action)
			{
				seen.Add(pilot.action);
			}
		}
		return seen;
	}

	[Fact]
	public void InterceptorAdvancesAttacksRetreatsFlanksAndCircles()
	{
		s_Interceptor = Game.Battle(0.1f);
		Combatant prey = Game.Target("Prey", new Vector3(5000, 0, 150), Combatant.Faction.Friendly, "fighter");
		GameObject ship = (GameObject)Object.Instantiate(s_Interceptor, new Vector3(5000, 0, 0), Quaternion.identity);
		ship.BroadcastMessage("OnPowerOn");
		PilotInterceptor pilot = ship.GetComponent<PilotInterceptor>();
		Fighter fighter = ship.GetComponent<Fighter>();
		bool fired = false;
		List<PilotInterceptor.Action> seen = new List<PilotInterceptor.Action>();
		// Runs at most 30 seconds of frames and stops on the first Retreat, so the recorded list
		// always ends with Retreat unless time runs out.
		for (float t = 0; t < 30 && !seen.Contains(PilotInterceptor.Action.Retreat); t += Host.frameTime)
		{
			Host.Run(Host.frameTime);
			// ORed every frame, so a single frame with the trigger held is enough for the check
			// below.
			fired |= fighter.primaryTrigger;
			if (seen.Count == 0 || seen[seen.Count - 1] != pilot.action)
			{
				seen.Add(pilot.action);
			}
		}
		Assert.Same(prey, pilot.m_Target);
		Assert.Equal(new[] { PilotInterceptor.Action.ConsiderSituation, PilotInterceptor.Action.Advance, PilotInterceptor.Action.Attack, PilotInterceptor.Action.Retreat },
			seen.GetRange(seen.Count - 4, 4).ToArray());
		Assert.True(fired);

		Combatant shooter = Game.Target("Shooter", new Vector3(5050, 0, 0), Combatant.Faction.Friendly, "fighter");
		shooter.m_PreferredTargetTypes.fighter = 5;
		// The shooter sits 50 units along x from where the ship was cloned; the switch to it and
		// to Flank is checked with no frame run, so it happens inside the OnBulletHit handler.
		ship.SendMessage("OnBulletHit", ShotBy(shooter));
		Assert.Same(shooter, pilot.m_Target);
		Assert.Equal(PilotInterceptor.Action.Flank, pilot.action);
		// The flank point lies by the shooter, well behind; the flank goes on towards it.
		Host.Run(0.5f);
		Assert.Equal(PilotInterceptor.Action.Flank, pilot.action);
		ship.SendMessage("OnCollisionEnter", null);
		Assert.Equal(PilotInterceptor.Action.Retreat, pilot.action);
		ship.SendMessage("OnOrderToReturn");
		// Index 1 is the first action that differs from the one after the first frame, so within
		// 0.2 s the pilot must move on to ConsiderSituation.
		Assert.Equal(PilotInterceptor.Action.ConsiderSituation, Watch(pilot, 0.2f)[1]);

		Host.Press("9");
		Host.Run(0.2f);
		Assert.Equal(PilotInterceptor.Action.Circle, pilot.action);
		Assert.Equal(1f, fighter.yokeYaw);
	}

	[Fact]
	public void LaunchedInterceptorFollowsItsWaypointsThenAdvances()
	{
		s_Interceptor = Game.Battle(0.1f);
		// Two waypoints at (5000, 0, 30) and (5040, 0, 90), linked first to second; the second has
		// no next, and the pilot is expected to end with no waypoint and Advance.
		Waypoint[] path = new Waypoint[2];
		for (int i = 0; i < 2; i++)
		{
			path[i] = (Waypoint)new GameObject("Path " + i).AddComponent(typeof(Waypoint));
			path[i].transform.position = new Vector3(5000 + i * 40, 0, 30 + i * 60);
		}
		path[0].m_NextWaypoint = path[1];
		Launcher launcher = (Launcher)new GameObject("Test Launcher").AddComponent(typeof(Launcher));
		launcher.transform.position = new Vector3(5000, 0, 0);
		launcher.m_FirstWaypoint = path[0];
		launcher.m_UpVector = Vector3.up;
		launcher.SendMessage("OnSetFaction", Combatant.Faction.Hostile);
		GameObject ship = launcher.OnLaunch(s_Interceptor);
		PilotInterceptor pilot = ship.GetComponent<PilotInterceptor>();
		Assert.Equal(PilotInterceptor.Action.Launching, pilot.action);
		Assert.Equal(Combatant.Faction.Hostile, Combatant.Get(ship).faction);
		Assert.True(Vector3.Angle(ship.transform.forward, launcher.m_FirstWaypoint.transform.position - launcher.transform.position) < 0.1f);
		List<PilotInterceptor.Action> seen = Watch(pilot, 20);
		Assert.Equal(new[] { PilotInterceptor.Action.Launching, PilotInterceptor.Action.GoToWaypoint, PilotInterceptor.Action.Advance }, seen.GetRange(0, 3).ToArray());
		Assert.Null(pilot.waypoint);
	}

	[Fact]
	public void GunshipTargetsArmsItsTurretAndReactsToHitsAndCollisions()
	{
		s_Interceptor = Game.Battle(3);
		PilotGunship pilot = Game.Get<PilotGunship>("Gunship 0");
		Assert.NotNull(pilot.m_Target);
		Assert.True(Combatant.Get(pilot.gameObject).IsHostileTo(pilot.m_Target));
		Assert.Same(pilot.m_Target, pilot.m_MainTurret.m_Target);

		// Forty units along z from its target and forced into Advance, the gunship must switch to
		// Attack within 0.1 s.
		pilot.transform.position = pilot.m_Target.transform.position + new Vector3(0, 0, 40);
		pilot.action = PilotGunship.Action.Advance;
		Host.Run(0.1f);
		Assert.Equal(PilotGunship.Action.Attack, pilot.action);

		pilot.SendMessage("OnCollisionEnter", null);
		Assert.Equal(PilotGunship.Action.Retreat, pilot.action);
		Combatant shooter = Game.Target("Shooter", pilot.transform.position + new Vector3(0, 60, 0), Combatant.Faction.Friendly, "fighter");
		pilot.SendMessage("OnBulletHit", ShotBy(shooter));
		Assert.Same(shooter, pilot.m_Target);
		Assert.Equal(PilotGunship.Action.Flank, pilot.action);
		pilot.SendMessage("OnBulletHit", ShotBy(Combatant.Get(Host.Find("Gunship 1"))));
		Assert.Same(shooter, pilot.m_Target);

		// In open space, the flank point lies 50 units off the shooter across the heading, and
		// Flank lasts until the ship has come up to it.
		pilot.transform.position = new Vector3(6000, 0, 0);
		pilot.transform.rotation = Quaternion.identity;
		pilot.rigidbody.velocity = Vector3.zero;
		pilot.m_Target = Game.Target("Far", new Vector3(6100, 0, 200), Combatant.Faction.Friendly, "fighter");
		pilot.action = PilotGunship.Action.Advance;
		Host.Run(Host.frameTime);
		pilot.SendMessage("OnBulletHit", ShotBy(Game.Target("Flanked", new Vector3(6050, 0, 20), Combatant.Faction.Friendly, "fighter")));
		Host.Run(1);
		Assert.Equal(PilotGunship.Action.Flank, pilot.action);
		Assert.True(Game.RunUntil(delegate { return pilot.action == PilotGunship.Action.Advance; }, 10));
		// The ship heads along +z, so across the heading is along x, and 50 units off the shooter
		// at (6050, 0, 20) is (6000, 0, 20); the check allows 4 units around (6000, 0, 18).
		Assert.True((pilot.transform.position - new Vector3(6000, 0, 18)).magnitude < 4);

		GameObject waypoint = new GameObject("Gunship Waypoint");
		// A waypoint 100 units straight ahead; from Launching the gunship must reach Advance
		// within RunUntil's limit of 30.
		waypoint.transform.position = pilot.transform.position + pilot.transform.forward * 100;
		pilot.waypoint = (Waypoint)waypoint.AddComponent(typeof(Waypoint));
		pilot.action = PilotGunship.Action.Launching;
		Assert.True(Game.RunUntil(delegate { return pilot.action == PilotGunship.Action.Advance; }, 30));
	}

	[Fact]
	public void WandererFliesAndTurnsAtRandomWithItsGunsOff()
	{
		s_Interceptor = Game.Battle(0.1f);
		PilotFlyStraight pilot = Game.Get<PilotFlyStraight>("Wanderer");
		Vector3 start = pilot.transform.position;
		bool turned = false;
		// One hundred steps of 0.1 s; any step with a yaw rate above 0.01 counts as a turn, while
		// the guns are checked only once, at the end.
		for (int i = 0; i < 100; i++)
		{
			Host.Run(0.1f);
			turned |= Mathf.Abs(pilot.rigidbody.angularVelocity.y) > 0.01f;
		}
		Assert.True((pilot.transform.position - start).magnitude > 20);
		Assert.True(turned);
		Assert.False(pilot.gunLeft.emit || pilot.gunRight.emit);
	}

	[Fact]
	public void LaunchControllerSendsAWaveWhileThePlayerIsNear()
	{
		s_Interceptor = Game.Battle(5.5f);
		LaunchController controller = Game.Get<LaunchController>("Launch Bay");
		// The bay's root is put 250 units along z from the player; the run covers the thought
		// delay and two launch delays, and the two launches leave 4 ships remaining.
		controller.transform.root.position = GlobalControls.player.transform.position + new Vector3(0, 0, 250);
		Host.Run(controller.m_ThoughtDelay + controller.m_LaunchDelay * 2);
		Assert.Contains("WARNING: Enemy fighters launching", Game.Said());
		List<GameObject> launched = Host.FindAll("Interceptor(Clone)");
		Assert.Equal(2, launched.Count);
		Assert.Equal(4, controller.m_ShipsRemaining);

		// Offstage the bay launches no wave, however near the player; back onstage it does.
		controller.SendMessage("OnMoveOffstage");
		foreach (GameObject ship in launched)
		{
			// The first wave is marked destroyed so that ships still out cannot be why no new wave
			// comes.
			ship.BroadcastMessage("OnDestroyed", null);
		}
		controller.transform.root.position = GlobalControls.player.transform.position + new Vector3(0, 0, 250);
		Host.Run(controller.m_ThoughtDelay + controller.m_LaunchDelay * 2);
		Assert.Equal(4, controller.m_ShipsRemaining);
		controller.SendMessage("OnMoveOnstage");
		controller.transform.root.position = GlobalControls.player.transform.position + new Vector3(0, 0, 250);
		Host.Run(controller.m_ThoughtDelay + controller.m_LaunchDelay * 2);
		Assert.Equal(2, controller.m_ShipsRemaining);

		Launcher launcher = Game.Get<Launcher>("Launcher 0");
		launcher.m_RelaunchAutomatically = true;
		launcher.m_ShipPrefab = s_Interceptor;
		launcher.SendMessage("OnPlaceMainCamera");
		Assert.Same(launcher.lastLaunchedShip.transform, GlobalControls.mainCamera.target);
		Assert.Equal(launcher.m_CameraStation.position, GlobalControls.mainCamera.transform.position);
		GameObject first = launcher.lastLaunchedShip;
		Object.Destroy(first);
		// With relaunch on, destroying the last launched ship leads to a different new one within
		// 0.1 s.
		Host.Run(0.1f);
		Assert.NotNull(launcher.lastLaunchedShip);
		Assert.NotSame(first, launcher.lastLaunchedShip);
	}

	[Fact]
	public void PlayerRelauncherLaunchesThePlayerShipOnce()
	{
		s_Interceptor = Game.Battle(0.1f);
		GameObject relauncherObject = new GameObject("Relauncher");
		PlayerRelauncher relauncher = (PlayerRelauncher)relauncherObject.AddComponent(typeof(PlayerRelauncher));
		relauncher.m_PlayerPrefab = s_Interceptor;
		relauncher.m_Launcher = Game.Get<Launcher>("Launcher 1");
		Host.Run(0.5f);
		GameObject player = relauncher.m_Launcher.lastLaunchedShip;
		Assert.Same(player, GlobalControls.player);
		Assert.NotNull(player.GetComponent<PilotPlayer>());
		Assert.Null(player.GetComponent<PilotInterceptor>());
		Object.Destroy(player);
		Host.Run(6);
		// The player ship was an interceptor clone too, so finding none after 6 s shows that no
		// replacement was launched.
		Assert.Empty(Host.FindAll("Interceptor(Clone)"));
	}

	[Fact]
	public void FleetParksItsShipsThenPlacesThemInABowedArrayByTeleport()
	{
		s_Interceptor = Game.Battle(0.1f);
		Fleet fleet = Game.Get<Fleet>("Strike Fleet");
		List<GameObject> frigates = Host.FindAll("Frigate(Clone)");
		Assert.Equal(3, frigates.Count);
		Transform offstage = Host.Find("Offstage").transform;
		foreach (GameObject f in frigates)
		{
			Assert.Same(offstage, f.transform.parent);
		}
		Assert.Same(fleet.transform, GlobalControls.mainCamera.target);
		Assert.Equal(new Vector3(0, 0, 120), GlobalControls.mainCamera.targetOffset);

		Host.Run(fleet.m_DelayUntilEntry);
		// A bow: the middle frigate 120 units ahead along z and the outer two 120 units to each
		// side along x, each matched within 1 unit.
		Vector3[] expected = { new Vector3(-120, 0, 0), new Vector3(0, 0, 120), new Vector3(120, 0, 0) };
		for (int i = 0; i < 3; i++)
		{
			Assert.Null(frigates[i].transform.parent);
			Assert.True((frigates[i].transform.position - (fleet.transform.position + expected[i])).magnitude < 1);
			Assert.True(frigates[i].GetComponent<Teleporter>().isTeleporting);
		}
		// After 2.2 s the first frigate has finished teleporting in; TeleportOut then takes it
		// back under Offstage within another 2.2 s.
		Host.Run(2.2f);
		Teleporter teleporter = frigates[0].GetComponent<Teleporter>();
		Assert.True(teleporter.isHere);
		Assert.False(teleporter.isTeleporting);
		teleporter.TeleportOut();
		Host.Run(2.2f);
		Assert.False(teleporter.isHere);
		Assert.Same(offstage, frigates[0].transform.parent);
	}

	[Fact]
	public void FrigatesTargetCloseInHandTargetsToTurretsAndLeaveOthersZones()
	{
		s_Interceptor = Game.Battle(4.05f);
		List<GameObject> frigates = Host.FindAll("Frigate(Clone)");
		// Frigate 1 is put 5 units to +x of frigate 0; within 0.5 s each must move away from the
		// other at over 1 unit per second.
		frigates[1].transform.position = frigates[0].transform.position + new Vector3(5, 0, 0);
		Host.Run(0.5f);
		Assert.True(frigates[1].rigidbody.velocity.x > 1);
		Assert.True(frigates[0].rigidbody.velocity.x < -1);

		Host.Run(3);
		Frigate frigate = frigates[2].GetComponent<Frigate>();
		Assert.NotNull(frigate.m_Target);
		// The frigate's target is handed to its first primary turret.
		Assert.Same(frigate.m_Target, frigate.m_PrimaryTurrets[0].target);
		frigate.m_Target = Game.Target("Far", frigate.transform.position + frigate.transform.forward * 2000, Combatant.Faction.Hostile, "fighter");
		Host.Run(1);
		Assert.True(Vector3.Dot(frigate.rigidbody.velocity, frigate.transform.forward) > 5);
		// A target 2000 units ahead makes the frigate close in at over 5 along its forward axis;
		// one 50 units ahead makes it back off at over 5.
		frigate.m_Target = Game.Target("Near", frigate.transform.position + frigate.transform.forward * 50, Combatant.Faction.Hostile, "fighter");
		Host.Run(1);
		Assert.True(Vector3.Dot(frigate.rigidbody.velocity, frigate.transform.forward) < -5);
	}
}
