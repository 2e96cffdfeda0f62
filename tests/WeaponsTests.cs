/*
 * Checks the fighter's thrust and turning and its power on and off. It also checks the gun
 * scheduler's timing, barrels, magazine and range, and what a bullet does on a hit with and
 * without a creator. Each test starts a battle through Game.Battle, keeps the result in
 * s_Interceptor, and spawns ships or takes gun prefabs from it. Where a test needs exact numbers,
 * the gun objects and targets are built by hand, and time moves only through Host.Run.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The fighter, guns, bullets, special munitions, damage and explosions.</summary>
public class WeaponsTests
{
	/// <summary>
	/// Set by each test through Game.Battle before Gun or Speed uses it.
	/// </summary>
	static GameObject s_Interceptor;

	/// <summary>
	/// Returns the GunScheduler at index among the ship's children, in GetComponentsInChildren
	/// order; index 0 carries the ordinary bullet here.
	/// </summary>
	static GunScheduler Gun(GameObject ship, int index)
	{
		return (GunScheduler)ship.GetComponentsInChildren(typeof(GunScheduler))[index];
	}

	/// <summary>
	/// Spawns a ship, removes its pilot, powers it on and holds the yoke still at the given
	/// throttle for 10 seconds, then returns the speed reached. The ship is destroyed afterwards so
	/// the next call starts clear.
	/// </summary>
	static float Speed(float throttle)
	{
		GameObject ship = Game.Spawn(s_Interceptor, new Vector3(2000, 0, 0), Vector3.forward);
		Object.Destroy(ship.GetComponent(typeof(PilotInterceptor)));
		// Object.Destroy takes effect after the current frame, so this frame passes to make sure
		// the pilot is gone before power-on.
		Host.Run(Host.frameTime);
		ship.BroadcastMessage("OnPowerOn");
		Fighter fighter = ship.GetComponent<Fighter>();
		fighter.yokePitch = fighter.yokeYaw = fighter.yokeRoll = 0;
		fighter.throttle = throttle;
		Host.Run(10);
		float speed = ship.rigidbody.velocity.magnitude;
		Object.Destroy(ship);
		return speed;
	}

	[Fact]
	public void FighterThrustsByThrottleTurnsByYokeAndPowerGovernsPilotAndGuns()
	{
		s_Interceptor = Game.Battle(0.1f);
		// The expected speeds scale the 4.9 reached at zero throttle: 2.2 times at full throttle
		// gives 10.78, and 0.7 times in reverse gives 3.43.
		Assert.Equal(10.78f, Speed(1), 2);
		Assert.Equal(4.9f, Speed(0), 2);
		Assert.Equal(3.43f, Speed(-1), 2);

		GameObject ship = Game.Spawn(s_Interceptor, new Vector3(2000, 0, 0), Vector3.forward);
		Fighter fighter = ship.GetComponent<Fighter>();
		PilotInterceptor pilot = ship.GetComponent<PilotInterceptor>();
		Host.Run(0.1f);
		Assert.Equal("primary", fighter.GunScheduler(0).triggerName);
		Assert.Equal("secondary", fighter.GunScheduler(1).triggerName);
		// Without a power-on the ship stays still.
		Assert.Equal(Vector3.zero, ship.rigidbody.velocity);

		// The ship is powered on and its pilot removed. After a frame it yaws at 1 with the
		// primary trigger held.
		ship.BroadcastMessage("OnPowerOn");
		Object.Destroy(pilot);
		Host.Run(Host.frameTime);
		fighter.yokePitch = fighter.yokeRoll = 0;
		fighter.yokeYaw = 1;
		fighter.primaryTrigger = true;
		Host.Run(0.5f);
		Assert.True(ship.rigidbody.angularVelocity.y > 0.5f);
		Assert.True(fighter.GunScheduler(0).firing);

		GameObject other = Game.Spawn(s_Interceptor, new Vector3(2100, 0, 0), Vector3.forward);
		PilotInterceptor otherPilot = other.GetComponent<PilotInterceptor>();
		Fighter otherFighter = other.GetComponent<Fighter>();
		// A second ship keeps its pilot. Power-off with the trigger held disables the pilot and
		// stops the gun, and power-on enables the pilot at once.
		other.BroadcastMessage("OnPowerOn");
		Host.Run(0.1f);
		otherFighter.primaryTrigger = true;
		other.BroadcastMessage("OnPowerOff");
		Host.Run(0.1f);
		Assert.False(otherPilot.enabled);
		Assert.False(otherFighter.GunScheduler(0).firing);
		other.BroadcastMessage("OnPowerOn");
		Assert.True(otherPilot.enabled);
	}

	[Fact]
	public void GunSchedulerKeepsDelaysBarrelsMagazineAndBulletSpeed()
	{
		s_Interceptor = Game.Battle(0.1f);
		GameObject bulletPrefab = Gun(s_Interceptor, 0).m_BulletPrefab;
		GameObject shooter = new GameObject("Shooter");
		// The shooter is a kinematic body moving 5 along z, with a disabled Combatant aimed at the
		// Carrier.
		shooter.transform.position = new Vector3(3000, 0, 0);
		Rigidbody body = (Rigidbody)shooter.AddComponent(typeof(Rigidbody));
		body.isKinematic = true;
		body.velocity = new Vector3(0, 0, 5);
		Combatant combatant = (Combatant)shooter.AddComponent(typeof(Combatant));
		combatant.enabled = false;
		combatant.attackingTarget = Combatant.Get(Host.Find("Carrier"));
		shooter.AddComponent(typeof(Probe));
		Transform[] barrels = new Transform[2];
		for (int i = 0; i < 2; i++)
		{
			barrels[i] = new GameObject("Barrel " + i).transform;
			barrels[i].parent = shooter.transform;
			// The barrels sit at x -2 and +2 relative to the shooter, each with an AudioSource so
			// the shots can be counted.
			barrels[i].localPosition = new Vector3(i * 4 - 2, 0, 0);
			barrels[i].gameObject.AddComponent(typeof(AudioSource));
		}
		GunScheduler gun = (GunScheduler)shooter.AddComponent(typeof(GunScheduler));
		gun.m_BulletPrefab = bulletPrefab;
		gun.m_Guns = barrels;
		gun.m_InitialDelay = 0.2f;
		gun.m_Delay = 0.1f;
		gun.m_MagazineSize = 3;
		gun.m_ReloadDelay = 0.5f;
		gun.m_Velocity = 50;
		gun.m_BulletDuration = 1;
		Host.Run(0.1f);
		// maxRange is m_Velocity times m_BulletDuration: 50 * 1 = 50.
		Assert.Equal(50f, gun.maxRange);
		gun.firing = true;

		// At 0.15 seconds the 0.2 initial delay has not passed, so there are no bullets yet.
		Host.Run(0.15f);
		Assert.Empty(Host.FindAll("Bullet(Clone)"));
		// By 0.65 seconds the 3-round magazine is empty, and the shots alternate between the two
		// barrels.
		Host.Run(0.5f);
		List<GameObject> bullets = Host.FindAll("Bullet(Clone)");
		Assert.Equal(3, bullets.Count);
		Assert.Equal(0, gun.roundsLoaded);
		Assert.NotEqual(bullets[0].transform.position.x > 3000, bullets[1].transform.position.x > 3000);
		// The audio plays across both barrels total 3, one per bullet.
		Assert.Equal(2, barrels[0].audio.playCount + barrels[1].audio.playCount - 1);
		Bullet bullet = bullets[2].GetComponent<Bullet>();
		Assert.Same(shooter.transform, bullet.creator);
		Assert.Same(gun, bullet.gunScheduler);
		Assert.Same(Host.Find("Carrier").transform, bullet.target);
		// The bullet's velocity adds the gun's 50 to the shooter's 5.
		Assert.Equal(new Vector3(0, 0, 55), bullets[2].rigidbody.velocity);
		Assert.Equal(3, Probe.Lines("Shooter OnGunFired").Count);

		gun.firing = false;
		// After 1.2 more seconds the 1-second bullets have expired and 2 rounds are back in the
		// magazine.
		Host.Run(1.2f);
		Assert.Empty(Host.FindAll("Bullet(Clone)"));
		Assert.Equal(2, gun.roundsLoaded);

		GunScheduler beams = Game.Get<GunScheduler>("Beam Turret");
		// For a beam gun, maxRange is the beam's length instead.
		Assert.Equal(((BeamWeapon)beams.m_BulletPrefab.GetComponent(typeof(BeamWeapon))).length, beams.maxRange);
	}

	[Fact]
	public void BulletHitsTheNearestDestructibleBurstsNotifiesPushesAndGoes()
	{
		s_Interceptor = Game.Battle(0.1f);
		GameObject bulletPrefab = Gun(s_Interceptor, 0).m_BulletPrefab;
		// The block has strength 3 and sits at z 20, with a Plate collider 4 units in front at z
		// 16. The bullet starts at z 1 and moves 60 per second.
		GameObject target = Game.Block("Block", new Vector3(3000, 0, 20), 3);
		GameObject part = new GameObject("Plate");
		part.transform.parent = target.transform;
		part.transform.localPosition = new Vector3(0, 0, -4);
		((BoxCollider)part.AddComponent(typeof(BoxCollider))).size = new Vector3(4, 4, 1);
		GameObject shooter = new GameObject("Shooter");
		shooter.transform.position = new Vector3(3000, 0, 0);
		shooter.AddComponent(typeof(Probe));

		target.rigidbody.isKinematic = false;
		GameObject bullet = Game.Spawn(bulletPrefab, new Vector3(3000, 0, 1), Vector3.forward);
		// Spawning the bullet makes a muzzle flash at once.
		Assert.Single(Host.FindAll("Muzzle Flash(Clone)"));
		bullet.rigidbody.velocity = new Vector3(0, 0, 60);
		bullet.GetComponent<Bullet>().creator = shooter.transform;
		bullet.AddComponent(typeof(Probe));
		Host.Run(0.5f);

		Assert.True(bullet == null);
		// The hit reaches the block with damage 1, leaving strength 2. The shooter's
		// OnSuccessfulShot names the Plate collider that was struck.
		Assert.Equal(new[] { "Block OnBulletHit 1" }, Probe.Lines("Block OnBulletHit").ToArray());
		Assert.Equal(2f, target.GetComponent<Destructible>().strength);
		Assert.Equal(new[] { "Shooter OnSuccessfulShot Plate" }, Probe.Lines("Shooter OnSuccessfulShot").ToArray());
		Assert.Single(Probe.Lines("Bullet(Clone) OnDestroyed"));
		// A shot with a creator makes a Hit Burst and no plain Burst, and it pushes the block
		// along z.
		Assert.Single(Host.FindAll("Hit Burst(Clone)"));
		Assert.Empty(Host.FindAll("Burst(Clone)"));
		Assert.True(target.rigidbody.velocity.z > 0);
	}

	[Fact]
	public void ABulletWithoutCreatorOnlyBursts()
	{
		s_Interceptor = Game.Battle(0.1f);
		// With no creator set, the bullet leaves the block at strength 3 and makes one plain
		// Burst.
		GameObject target = Game.Block("Block", new Vector3(3000, 0, 10), 3);
		GameObject bullet = Game.Spawn(Gun(s_Interceptor, 0).m_BulletPrefab, new Vector3(3000, 0, 1), Vector3.forward);
		bullet.rigidbody.velocity = new Vector3(0, 0, 60);
		Host.Run(0.5f);
		Assert.True(bullet == null);
		Assert.Equal(3f, target.GetComponent<Destructible>().strength);
		Assert.Single(Host.FindAll("Burst(Clone)"));
	}
}
