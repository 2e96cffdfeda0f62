/*
 * Exercises beams, homing missiles, proximity mines, torpedoes, damage to destructibles and
 * shields, and the explosion and wreckage left when a ship is destroyed. Each test starts a fresh
 * battle through Game.Battle and keeps the result in s_Interceptor. The tests spawn copies of that
 * ship and take the secondary gun's prefabs from it. Time moves only through Host.Run or
 * Game.RunUntil, so every assertion reads the state after a known span of simulated time. Damage
 * is read from component strengths or from lines that Probe logs under each object's name.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Special munitions, damage, explosions and wreckage.</summary>
public class MunitionsTests
{
	/// <summary>
	/// Set anew by every test before Secondary is called; it holds the value Game.Battle returns,
	/// which the tests also spawn as a ship.
	/// </summary>
	static GameObject s_Interceptor;

	/// <summary>
	/// Picks the second GunScheduler among s_Interceptor's children, in GetComponentsInChildren
	/// order. In these tests its m_BulletPrefab is the homing missile and its
	/// m_AlternateBulletPrefab the torpedo. It throws if fewer than two are found.
	/// </summary>
	static GunScheduler Secondary()
	{
		return (GunScheduler)s_Interceptor.GetComponentsInChildren(typeof(GunScheduler))[1];
	}

	[Fact]
	public void BeamIsCutShortByItsHitAndKeepsItsCreatorsLayer()
	{
		s_Interceptor = Game.Battle(0.1f);
		GameObject beamPrefab = Game.Get<GunScheduler>("Beam Turret").m_BulletPrefab;
		GameObject block = Game.Block("Block", new Vector3(3000, 0, 30), 10);
		GameObject creator = new GameObject("Creator");
		creator.layer = 5;
		// The forward beam points at a block of strength 10 at z 30. Its creator is a bare object
		// on layer 5, so the last assertion can check that the layer is still 5 after the beam has
		// run.
		BeamWeapon beam = Game.Spawn(beamPrefab, new Vector3(3000, 0, 0), Vector3.forward).GetComponent<BeamWeapon>();
		beam.creator = creator.transform;
		LineRenderer line = beam.m_LineRenderer;
		// A second beam fired backwards hits nothing, so its line end is expected at the full 150.
		BeamWeapon miss = Game.Spawn(beamPrefab, new Vector3(3000, 0, 0), Vector3.back).GetComponent<BeamWeapon>();
		Host.Run(Host.frameTime);
		// One frame is enough: the forward beam's end stops at 28 on z, short of the block at 30,
		// and the block's strength drops from 10 to 9.5.
		Assert.Equal(28f, line.GetPosition(1).z, 3);
		Assert.Equal(9.5f, block.GetComponent<Destructible>().strength);
		Assert.Equal(5, creator.layer);
		Assert.Equal(150f, miss.m_LineRenderer.GetPosition(1).z);
	}

	[Fact]
	public void MissileHomesOnThePlayerRaisingTheWarningUntilItTimesOut()
	{
		s_Interceptor = Game.Battle(0.1f);
		GameObject player = GlobalControls.player;
		GUIText warning = Game.Get<GUIText>("Incoming Missile");
		// The missile starts 60 units to the player's side, heading away at an angle, so it must
		// turn to home. The warning is checked before any time passes.
		GameObject missile = Game.Spawn(Secondary().m_BulletPrefab, player.transform.position + new Vector3(60, 0, 0), new Vector3(1, 0, 0.5f));
		missile.GetComponent<Bullet>().target = player.transform;
		Assert.True(warning.enabled);
		// The angle between its heading and the line to the player must shrink by more than 30
		// degrees within 1.5 seconds.
		float before = Vector3.Angle(missile.transform.forward, player.transform.position - missile.transform.position);
		Host.Run(1.5f);
		Assert.True(Vector3.Angle(missile.transform.forward, player.transform.position - missile.transform.position) < before - 30);
		// After 4.5 seconds in all the missile has gone, and the warning has gone off with it.
		Host.Run(3);
		Assert.True(missile == null);
		Assert.False(warning.enabled);
	}

	/// <summary>
	/// Builds a block of strength 10 and gives it a Combatant of the given faction, so there is a
	/// side for the mine to compare.
	/// </summary>
	static GameObject Intruder(string name, Vector3 position, Combatant.Faction faction)
	{
		GameObject block = Game.Block(name, position, 10);
		((Combatant)block.AddComponent(typeof(Combatant))).m_Faction = faction;
		return block;
	}

	[Fact]
	public void ProximityMineDetonatesForOtherFactionsWithFallingDamageAndForce()
	{
		s_Interceptor = Game.Battle(0.1f);
		Vector3 mine = Host.Find("Mine 0").transform.position;
		// A hostile intruder 5 units above the mine leaves the mine in place after half a second.
		GameObject hostile = Intruder("Hostile", mine + new Vector3(0, 5, 0), Combatant.Faction.Hostile);
		Host.Run(0.5f);
		Assert.NotNull(Host.Find("Mine 0"));
		// The hostile is removed first, which keeps it out of the blast measured next.
		Object.Destroy(hostile);
		GameObject friendly = Intruder("Friendly", mine + new Vector3(5, 0, 0), Combatant.Faction.Friendly);
		// The friendly block's rigidbody is made dynamic so the blast force can move it, which is
		// checked later through its x velocity.
		friendly.rigidbody.isKinematic = false;
		GameObject bystander = Game.Block("Bystander", mine + new Vector3(-15, 0, 0), 10);
		// Pieces without a rigidbody are each hit, not only the first of them.
		foreach (string rock in new[] { "Rock A", "Rock B" })
		{
			GameObject piece = new GameObject(rock);
			// Rock A sits 10 units ahead of the mine and Rock B 10 units behind, each with a
			// collider and a Probe but no rigidbody.
			piece.transform.position = mine + new Vector3(0, 0, rock == "Rock A" ? 10 : -10);
			piece.AddComponent(typeof(BoxCollider));
			piece.AddComponent(typeof(Probe));
		}
		Host.Run(0.5f);
		Assert.Null(Host.Find("Mine 0"));
		// The expected damage falls linearly with distance from the mine: 2.25 at 5 units, 1.50 at
		// 10 and 0.75 at 15, a drop of 0.15 per unit.
		Assert.Equal(new[] { "Friendly OnDamage 2.25" }, Probe.Lines("Friendly OnDamage").ToArray());
		Assert.Equal(new[] { "Bystander OnDamage 0.75" }, Probe.Lines("Bystander OnDamage").ToArray());
		Assert.Equal(new[] { "Rock A OnDamage 1.50", "Rock B OnDamage 1.50" }, Probe.Lines("Rock").ToArray());
		Assert.True(friendly.rigidbody.velocity.x > 0);
		// Only one explosion appears, however many objects the blast reaches.
		Assert.Single(Host.FindAll("Explosion(Clone)"));
	}

	[Fact]
	public void TargetedMissileDetonatesNearItsTargetAndLeavesItsTrail()
	{
		s_Interceptor = Game.Battle(0.1f);
		// The target block stands 30 units ahead of the missile and belongs to the hostile
		// faction.
		GameObject block = Intruder("Block", new Vector3(3000, 0, 30), Combatant.Faction.Hostile);
		GameObject missile = Game.Spawn(Secondary().m_BulletPrefab, new Vector3(3000, 0, 0), Vector3.forward);
		Transform trail = null;
		// The loop keeps the last child of the missile, which is later checked to outlive the
		// missile.
		foreach (Transform child in missile.transform)
		{
			trail = child;
		}
		missile.GetComponent<Bullet>().target = block.transform;
		// Game.RunUntil allows up to 3 seconds for the missile to be destroyed near the block.
		Assert.True(Game.RunUntil(delegate { return missile == null; }, 3));
		Assert.NotEmpty(Probe.Lines("Block OnBulletHit"));
		Assert.True(trail != null);
		// The trail is left behind unparented when the missile goes, and it is gone itself within
		// the next 10 seconds.
		Assert.Null(trail.parent);
		Host.Run(10);
		Assert.True(trail == null);
	}

	[Fact]
	public void TorpedoLocksTheSurfaceAheadAndStrikesItOrTumblesWithoutOne()
	{
		s_Interceptor = Game.Battle(0.1f);
		// The block is 60 units ahead of the first torpedo, while the stray torpedo faces away
		// from it toward empty space.
		GameObject block = Game.Block("Block", new Vector3(3000, 0, 60), 10);
		GameObject torpedo = Game.Spawn(Secondary().m_AlternateBulletPrefab, new Vector3(3000, 0, 0), Vector3.forward);
		torpedo.GetComponent<Bullet>().creator = new GameObject("Launcher Ship").transform;
		GameObject stray = Game.Spawn(Secondary().m_AlternateBulletPrefab, new Vector3(3000, 0, -10), Vector3.back);
		// A single frame is enough for the forward torpedo to take the block as its target, while
		// the stray finds nothing.
		Host.Run(Host.frameTime);
		Assert.Same(block.transform, torpedo.GetComponent<Bullet>().target);
		Assert.Null(stray.GetComponent<Bullet>().target);
		Assert.True(Game.RunUntil(delegate { return torpedo == null; }, 5));
		// The strike takes the block from 10 to 7 within five seconds, and the stray, with no
		// target, is spinning.
		Assert.Equal(7f, block.GetComponent<Destructible>().strength);
		Assert.True(stray.rigidbody.angularVelocity.magnitude > 0.1f);
	}

	[Fact]
	public void DestructibleAndShieldTakeDamageInTurn()
	{
		s_Interceptor = Game.Battle(0.1f);
		// With strength 3, one point of damage leaves 2, and while isInvulnerable is set a further
		// 5 changes nothing.
		GameObject block = Game.Block("Block", new Vector3(3000, 0, 0), 3);
		Destructible destructible = block.GetComponent<Destructible>();
		block.SendMessage("OnDamage", 1f);
		Assert.Equal(2f, destructible.strength);
		destructible.isInvulnerable = true;
		block.SendMessage("OnDamage", 5f);
		Assert.Equal(2f, destructible.strength);
		destructible.isInvulnerable = false;
		// A bullet whose creator is the player is reported first, so the destruction that follows
		// counts as the player's.
		GameObject bullet = new GameObject("Player Bullet");
		Bullet shot = (Bullet)bullet.AddComponent(typeof(Bullet));
		shot.damage = 5;
		shot.creator = GlobalControls.player.transform;
		block.SendMessage("OnBulletHit", shot);
		block.SendMessage("OnDamage", 1f);
		// Strength ends at 0 rather than below it, and OnDestroyed is logged exactly once.
		Assert.Equal(0f, destructible.strength);
		Assert.True(destructible.destroyedByPlayer);
		Assert.Single(Probe.Lines("Block OnDestroyed"));

		// A ship spawned from s_Interceptor gets a Probe so that its OnShieldRestart is logged.
		GameObject ship = Game.Spawn(s_Interceptor, new Vector3(3100, 0, 0), Vector3.forward);
		ship.AddComponent(typeof(Probe));
		Shield shield = ship.GetComponent<Shield>();
		Destructible hull = ship.GetComponent<Destructible>();
		Host.Run(0.1f);
		// With no creator and 1.5 damage, the first hit leaves the shield at 0.5 and the hull
		// untouched, and the shield's effect emits.
		shot.creator = null;
		shot.damage = 1.5f;
		ship.SendMessage("OnBulletHit", shot);
		Assert.Equal(0.5f, shield.strength);
		Assert.Equal(hull.maxStrength, hull.strength);
		Assert.True(shield.m_Shield.emit);
		// The second hit brings the shield down and makes one Shield Burst.
		ship.SendMessage("OnBulletHit", shot);
		Assert.False(shield.isActive);
		Assert.Single(Host.FindAll("Shield Burst(Clone)"));
		// A piece resting against the ship while its shield is down neither holds off the restart
		// nor bursts the shield again.
		GameObject contact = new GameObject("Contact");
		contact.transform.position = ship.transform.position;
		contact.transform.parent = ship.transform;
		((Rigidbody)contact.AddComponent(typeof(Rigidbody))).isKinematic = true;
		contact.AddComponent(typeof(BoxCollider));
		Host.Run(0.1f);
		// With the shield down, the next hit goes to the hull, which loses the full 1.5.
		ship.SendMessage("OnBulletHit", shot);
		Assert.Equal(hull.maxStrength - 1.5f, hull.strength);
		// After m_RestartDelay plus 0.1 seconds the shield is up again despite the contact, and
		// still only one burst exists.
		Host.Run(shield.m_RestartDelay + 0.1f);
		Assert.NotEmpty(Probe.Lines("Interceptor(Clone) OnShieldRestart"));
		Assert.True(shield.isActive);
		Assert.Single(Host.FindAll("Shield Burst(Clone)"));
		// Over the next second the shield recharges by m_RechargeRate, to within 2 decimal places.
		float charged = shield.strength;
		Host.Run(1);
		Assert.Equal(charged + shield.m_RechargeRate, shield.strength, 2);

		// Debris 0 comes from the scene. Adding 8 units per second along x gives it a first logged
		// damage of 3.00 within two frames.
		GameObject rock = Host.Find("Debris 0");
		rock.AddComponent(typeof(Probe));
		Host.Run(0.1f);
		rock.rigidbody.velocity += new Vector3(8, 0, 0);
		Host.Run(2 * Host.frameTime);
		Assert.Equal("Debris 0 OnDamage 3.00", Probe.Lines("Debris 0 OnDamage")[0]);
	}

	[Fact]
	public void ExploderLeavesMovingExplosionAndWreckageThatBreaksUp()
	{
		s_Interceptor = Game.Battle(0.1f);
		// The ship is spawned moving at 10 along z and made the camera's target, so the explosion
		// and the wreck can be checked to inherit both.
		GameObject ship = Game.Spawn(s_Interceptor, new Vector3(3000, 0, 0), Vector3.forward);
		ship.rigidbody.velocity = new Vector3(0, 0, 10);
		GlobalControls.mainCamera.target = ship.transform;
		Host.Run(0.1f);
		// The speed read after 0.1 seconds is the reference for the explosion and the wreck below.
		float speed = ship.rigidbody.velocity.z;
		// OnDestroyed is broadcast twice, yet only one explosion and one wreck appear.
		ship.BroadcastMessage("OnDestroyed", ship.GetComponent<Destructible>());
		ship.BroadcastMessage("OnDestroyed", ship.GetComponent<Destructible>());
		Assert.Single(Host.FindAll("Explosion(Clone)"));
		GameObject explosion = Host.Find("Explosion(Clone)");
		GameObject wreck = Host.Find("Wreck(Clone)");
		Assert.Single(Host.FindAll("Wreck(Clone)"));
		// The explosion's Mover velocity is a distance per fixed step, the ship's speed times
		// Time.fixedDeltaTime. For example, 10 units per second at a 0.02 step gives 0.2.
		Assert.Equal(speed * Time.fixedDeltaTime, explosion.GetComponent<Mover>().velocity.z, 4);
		// The camera moves to the wreck's principlePart. Two frames later the ship is gone and
		// that part moves at the ship's speed.
		Transform hull = wreck.GetComponent<Wreckage>().principlePart;
		ParticleEmitter hullEmitter = hull.gameObject.particleEmitter;
		Assert.Same(hull, GlobalControls.mainCamera.target);
		Host.Run(2 * Host.frameTime);
		Assert.True(ship == null);
		Assert.Equal(speed, hull.rigidbody.velocity.z, 0);

		// Over 0.2 seconds the explosion drifts forward, grows, fades its tint and stops emitting,
		// and the hull part is detached from the wreck.
		Vector3 start = explosion.transform.position;
		Host.Run(0.2f);
		Assert.True(explosion.transform.position.z > start.z);
		Assert.True(explosion.transform.localScale.x > 1);
		Assert.True(explosion.renderer.material.GetColor("_TintColor").r < 1);
		Assert.False(explosion.particleEmitter.emit);
		Assert.Null(hull.parent);
		// Half a second later the explosion is gone and the hull part has rotated. Within 7 more
		// seconds the part itself is removed, with its emitter turned on.
		Quaternion turned = hull.rotation;
		Host.Run(0.5f);
		Assert.True(explosion == null);
		Assert.NotEqual(turned.x, hull.rotation.x);
		Assert.True(Game.RunUntil(delegate { return hull == null; }, 7));
		Assert.True(hullEmitter.emit);

		// A piece without a rigidbody, whose wreckage has no Wreckage, still explodes, and the
		// camera follows its wreckage.
		GameObject piece = new GameObject("Piece");
		// The piece copies the ship's explosion prefab and uses a bare Rubble object as wreckage,
		// so the result carries no Wreckage component.
		Exploder exploder = (Exploder)piece.AddComponent(typeof(Exploder));
		exploder.m_ExplosionPrefab = s_Interceptor.GetComponent<Exploder>().m_ExplosionPrefab;
		exploder.m_WreckagePrefab = Host.Prefab(new GameObject("Rubble"));
		GlobalControls.mainCamera.target = piece.transform;
		// OnDestroyed is sent here with no argument, unlike the broadcasts above.
		piece.SendMessage("OnDestroyed");
		Host.Run(Host.frameTime);
		Assert.True(piece == null);
		Assert.Same(Host.Find("Rubble(Clone)").transform, GlobalControls.mainCamera.target);
	}
}
