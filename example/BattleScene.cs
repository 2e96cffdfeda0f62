// The example's Battle scene, built in code as the editor would hold it: the HUD and global
// controls, the carrier with its squadron, the leviathan fleet with its launch bays and turrets,
// gunships, a friendly fleet of frigates, and the effects where the game puts them.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds a TargetMatch with one named field set by reflection, for example Kind("frigate", 3)
	/// gives a match whose frigate field is 3 and whose other fields keep their defaults. The kind
	/// string must exactly match a public instance field of TargetMatch, case included; otherwise
	/// GetField returns null and the SetValue call throws.
	/// </summary>
	static TargetMatch Kind(string kind, int amount)
	{
		TargetMatch match = new TargetMatch();
		typeof(TargetMatch).GetField(kind).SetValue(match, amount);
		return match;
	}

	/// <summary>
	/// Makes a GameObject a combatant: it gets the "Target" tag and a Combatant whose faction, own
	/// type, preferred target weights and proximity radius come from the arguments. The display
	/// name is copied from go.name at the time of the call, so the object must already carry its
	/// final name.
	/// </summary>
	static Combatant Fighting(GameObject go, Combatant.Faction faction, TargetMatch type, TargetMatch preferred, float proximityRadius)
	{
		go.tag = "Target";
		Combatant combatant = Add<Combatant>(go);
		combatant.m_Faction = faction;
		combatant.m_TargetType = type;
		combatant.m_PreferredTargetTypes = preferred;
		combatant.m_DisplayName = go.name;
		combatant.m_ProximityRadius = proximityRadius;
		return combatant;
	}

	/// <summary>
	/// Adds a Destructible whose maximum strength is the given value; callers chain further
	/// settings, such as m_Invulnerable on the carrier, onto the returned component.
	/// </summary>
	static Destructible Strength(GameObject go, float strength)
	{
		Destructible destructible = Add<Destructible>(go);
		destructible.m_MaxStrength = strength;
		return destructible;
	}

	/// <summary>
	/// Adds a collider of type T and sets whether it is a trigger, returning it so the caller can
	/// size it.
	/// </summary>
	static T Collide<T>(GameObject go, bool trigger) where T : Collider
	{
		T collider = Add<T>(go);
		collider.isTrigger = trigger;
		return collider;
	}

	/// <summary>
	/// Adds a Rigidbody with the given linear and angular drag; callers set isKinematic on the
	/// result for objects that should not be pushed, such as the leviathan, carrier and mines.
	/// </summary>
	static Rigidbody Body(GameObject go, float drag, float angularDrag)
	{
		Rigidbody body = Add<Rigidbody>(go);
		body.drag = drag;
		body.angularDrag = angularDrag;
		return body;
	}

	/// <summary>
	/// Every emitter made here uses the same emission range of 10 to 20; the emit flag decides
	/// whether it starts emitting at once or waits for another component to switch it on.
	/// </summary>
	static ParticleEmitter Particles(GameObject go, bool emit)
	{
		ParticleEmitter emitter = Add<ParticleEmitter>(go);
		emitter.emit = emit;
		emitter.minEmission = 10;
		emitter.maxEmission = 20;
		return emitter;
	}

	/// <summary>
	/// Builds a short-lived particle effect that starts emitting at once and is given a
	/// ParticleEmitterStopper with the given duration, then kept as a prefab for the projectile and
	/// ship builders to reference.
	/// </summary>
	static GameObject Effect(string name, float duration)
	{
		GameObject go = Make(name, Vector3.zero, null);
		Particles(go, true);
		Add<ParticleEmitterStopper>(go).duration = duration;
		return Host.Prefab(go);
	}

	/// <summary>
	/// Builds an explosion prefab with an orange translucent tint, drag on its Mover and an
	/// ExpandingExplosion, plus particles stopped after 0.2 seconds. Only when flash is true does
	/// it get a FullScreenEffect lasting 0.3 seconds; Battle passes true for the big explosion and
	/// false for the ordinary one.
	/// </summary>
	static GameObject Explosion(string name, bool flash)
	{
		GameObject go = Make(name, Vector3.zero, null);
		Add<MeshRenderer>(go).sharedMaterial = Tint("Explosion", new Color(1, 0.6f, 0.2f, 0.5f));
		Add<Mover>(go).m_Drag = 0.98f;
		ExpandingExplosion expanding = Add<ExpandingExplosion>(go);
		expanding.m_Speed = 10;
		expanding.m_MaximumSize = 5;
		Particles(go, true);
		Add<ParticleEmitterStopper>(go).duration = 0.2f;
		if (flash)
		{
			Add<FullScreenEffect>(go).m_Duration = 0.3f;
		}
		return Host.Prefab(go);
	}

	/// <summary>
	/// Paints a white material and then sets its _TintColor; StaticParticleEffect reads _TintColor
	/// in Awake, so halos built with this helper have a colour to scale.
	/// </summary>
	static Material Tint(string name, Color colour)
	{
		Material material = Paint(name, Color.white);
		material.SetColor("_TintColor", colour);
		return material;
	}

	/// <summary>
	/// Adds an Exploder; a null wreckage prefab is passed for objects that leave nothing behind,
	/// such as subsystems, frigates, rocks and mines.
	/// </summary>
	static Exploder Explodes(GameObject go, GameObject explosion, GameObject wreckage)
	{
		Exploder exploder = Add<Exploder>(go);
		exploder.m_ExplosionPrefab = explosion;
		exploder.m_WreckagePrefab = wreckage;
		return exploder;
	}

	/// <summary>
	/// Builds the wreck prefab shared by fighters and gunships: two jointed physical parts, each a
	/// Debris that lasts between 3 and 6 seconds, drifts, and bursts when destroyed.
	/// </summary>
	static GameObject Wreck(GameObject burst)
	{
		GameObject wreck = Make("Wreck", Vector3.zero, null);
		Wreckage wreckage = Add<Wreckage>(wreck);
		string[] parts = { "Hull Part", "Wing Part" };
		foreach (string name in parts)
		{
			// The hull part sits at the origin and the wing part 1.5 units along x, so the two
			// pieces do not overlap.
			GameObject part = Make(name, new Vector3(name == "Hull Part" ? 0 : 1.5f, 0, 0), wreck.transform);
			Body(part, 0.1f, 0.1f);
			Add<HingeJoint>(part);
			Add<DebrisDrift>(part).m_Magnitude = 0.05f;
			Debris debris = Add<Debris>(part);
			debris.m_MinLifetime = 3;
			debris.m_MaxLifetime = 6;
			Particles(part, false);
			Add<EmitParticlesOnDestroyed>(part);
			Explodes(part, burst, null);
			// Only the first part reaches this with the field still null, so the hull part becomes
			// the principal part and the wing part never replaces it.
			if (wreckage.m_PrinciplePart == null)
			{
				wreckage.m_PrinciplePart = part.transform;
			}
		}
		return Host.Prefab(wreck);
	}

	/// <summary>
	/// Shared base for bullets, missiles and torpedoes: tagged "Bullet", on the IgnoreRaycast
	/// layer, with a drag-free body and a 0.3-radius trigger. It is returned unprefabbed so each
	/// caller can add its own components before calling Host.Prefab.
	/// </summary>
	static GameObject Projectile(string name)
	{
		GameObject go = Make(name, Vector3.zero, null);
		go.tag = "Bullet";
		go.layer = (int)Layer.IgnoreRaycast;
		Body(go, 0, 0);
		Collide<SphereCollider>(go, true).radius = 0.3f;
		return go;
	}

	static GameObject BulletPrefab(GameObject burst, GameObject hitBurst, GameObject flash)
	{
		GameObject go = Projectile("Bullet");
		Bullet bullet = Add<Bullet>(go);
		bullet.m_BurstPrefab = burst;
		bullet.m_HitBurstPrefab = hitBurst;
		bullet.m_MuzzleFlashPrefab = flash;
		return Host.Prefab(go);
	}

	static GameObject MissilePrefab(GameObject burst, GameObject explosion)
	{
		GameObject go = Projectile("Missile");
		// These overwrite the zero drag that Projectile gave the body, so the missile slows and
		// stops turning more quickly than a bullet.
		go.rigidbody.drag = 1;
		go.rigidbody.angularDrag = 3;
		MissileChase missile = Add<MissileChase>(go);
		missile.m_Thrust = 40;
		missile.m_TorqueFactor = 2;
		missile.m_MaxTorque = 4;
		// The missile's damage comes from two sources, the chase component's own damage and a
		// concussive blast of radius 8, each set to 2; TimeOut limits its flight to 4 seconds.
		missile.m_NeedsBroadcasting = true;
		missile.m_BurstPrefab = explosion;
		missile.m_Damage = 2;
		ProximityDetonator detonator = Add<ProximityDetonator>(go);
		detonator.m_Delay = 0;
		ConcussiveExplosion concussion = Add<ConcussiveExplosion>(go);
		concussion.m_Radius = 8;
		concussion.m_Damage = 2;
		Add<TimeOut>(go).m_Duration = 4;
		// The trail is a child particle emitter handed to TrailDetacher, which holds the reference
		// to it.
		GameObject trail = Make("Trail", Vector3.zero, go.transform);
		Particles(trail, true);
		Add<TrailDetacher>(go).m_Trail = trail;
		return Host.Prefab(go);
	}

	static GameObject TorpedoPrefab(GameObject explosion)
	{
		GameObject go = Projectile("Torpedo");
		// Only linear drag is raised here; angular drag stays at Projectile's zero. The torpedo
		// times out after 6 seconds, longer than the missile's 4.
		go.rigidbody.drag = 0.5f;
		Torpedo torpedo = Add<Torpedo>(go);
		torpedo.m_Thrust = 30;
		torpedo.m_MaximumRange = 300;
		torpedo.m_Damage = 3;
		torpedo.m_BurstPrefab = explosion;
		Add<TimeOut>(go).m_Duration = 6;
		return Host.Prefab(go);
	}

	/// <summary>
	/// The beam is not built on Projectile: it has no body or collider and draws itself with a
	/// LineRenderer 150 units long with a near cut-off of 3, doing 0.5 damage.
	/// </summary>
	static GameObject BeamPrefab(GameObject hitBurst)
	{
		GameObject go = Make("Beam", Vector3.zero, null);
		go.tag = "Bullet";
		BeamWeapon beam = Add<BeamWeapon>(go);
		beam.m_LineRenderer = Add<LineRenderer>(go);
		beam.m_Length = 150;
		beam.m_NearCutOff = 3;
		beam.m_BurstPrefab = hitBurst;
		beam.m_Damage = 0.5f;
		return Host.Prefab(go);
	}

	/// <summary>
	/// Adds a GunScheduler firing the given prefab and alternate from every barrel transform. Each
	/// barrel gets an AudioSource unless it already has one, so a barrel that is the gun object
	/// itself, as on the turrets, is not given a second one.
	/// </summary>
	static GunScheduler Gun(GameObject go, string trigger, GameObject bullet, GameObject alternate, float velocity, params Transform[] barrels)
	{
		GunScheduler gun = Add<GunScheduler>(go);
		gun.m_TriggerName = trigger;
		gun.m_BulletPrefab = bullet;
		gun.m_AlternateBulletPrefab = alternate;
		gun.m_Velocity = velocity;
		gun.m_Guns = barrels;
		// Whether the shooter's velocity is added to its shots depends on a Rigidbody being
		// present when Gun is called, so Body must come first. Fighters get true; the turret
		// gimbals and joints carry no body of their own and get false.
		gun.m_AddCreatorVelocity = go.GetComponent(typeof(Rigidbody)) != null;
		foreach (Transform barrel in barrels)
		{
			if (barrel.GetComponent(typeof(AudioSource)) == null)
			{
				Add<AudioSource>(barrel.gameObject);
			}
		}
		return gun;
	}

	/// <summary>
	/// Builds a fighter prefab for either side; Battle calls it once for the friendly squadron
	/// fighter with candidate true and once for the hostile interceptor with candidate false, so
	/// only squadron fighters get a PlayerCandidate.
	/// </summary>
	static GameObject FighterPrefab(string name, Combatant.Faction faction, GameObject bullet, GameObject missile, GameObject torpedo,
		GameObject explosion, GameObject wreck, GameObject shieldBurst, bool candidate)
	{
		GameObject go = Make(name, Vector3.zero, null);
		Body(go, 1, 4);
		Collide<SphereCollider>(go, false).radius = 1;
		// Target weights for a fighter, highest for other fighters at 4 and lowest for the carrier
		// at 1; any type not listed keeps the TargetMatch default.
		TargetMatch preferred = new TargetMatch();
		preferred.fighter = 4;
		preferred.corvette = 3;
		preferred.subsystem = 3;
		preferred.turret = 2;
		preferred.frigate = 2;
		preferred.carrier = 1;
		Fighting(go, faction, Kind("fighter", 1), preferred, 2);
		Destructible destructible = Strength(go, 4);
		GameObject shieldObject = Make("Shield", Vector3.zero, go.transform);
		// The Shield component sits on the fighter itself while its particles and sound live on
		// the child "Shield" object; it shares the fighter's Destructible and has a maximum
		// strength of 2 against the hull's 4.
		Shield shield = Add<Shield>(go);
		shield.m_Shield = Particles(shieldObject, false);
		Add<AudioSource>(shieldObject);
		shield.m_Destructible = destructible;
		shield.m_ShieldBurstPrefab = shieldBurst;
		shield.m_MaximumStrength = 2;
		if (candidate)
		{
			Add<PlayerCandidate>(go);
		}
		Add<PilotInterceptor>(go);
		Add<Fighter>(go);
		Transform left = Make("Left Gun", new Vector3(-1, 0, 1.5f), go.transform).transform;
		Transform right = Make("Right Gun", new Vector3(1, 0, 1.5f), go.transform).transform;
		// The primary trigger fires bullets from both wing guns, with the same prefab as its
		// alternate, at velocity 60; each bullet lasts 1.5 seconds.
		Gun(go, "primary", bullet, bullet, 60, left, right).m_BulletDuration = 1.5f;
		// The secondary trigger fires missiles, with torpedoes as the alternate, from one launcher
		// below the nose at velocity 10, with a 1-second delay and 5-second bullet duration.
		GunScheduler secondary = Gun(go, "secondary", missile, torpedo, 10, Make("Launcher", new Vector3(0, -0.5f, 1.5f), go.transform).transform);
		secondary.m_Delay = 1;
		secondary.m_BulletDuration = 5;
		// The engine flare sits 1.5 units behind the centre and its particles move backwards at 5
		// units a second; it is marked as the only engine, with its own transform as the single
		// engine position.
		GameObject flare = Make("Engine Flare", new Vector3(0, 0, -1.5f), go.transform);
		Particles(flare, false).localVelocity = new Vector3(0, 0, -5);
		EngineFlare engineFlare = Add<EngineFlare>(flare);
		engineFlare.m_EnginePositions = new Transform[] { flare.transform };
		engineFlare.m_ScriptIsOnOnlyEngine = true;
		SpeedFins fins = Add<SpeedFins>(go);
		fins.m_LeftFin = Make("Left Fin", new Vector3(-1, 0, -1), go.transform).transform;
		fins.m_RightFin = Make("Right Fin", new Vector3(1, 0, -1), go.transform).transform;
		fins.m_MinimumAngle = 10;
		Add<VelocityTracker>(go);
		Explodes(go, explosion, wreck);
		return Host.Prefab(go);
	}

	/// <summary>
	/// Builds a leviathan subsystem under the given group. A critical one is typed as an objective
	/// and any other as a subsystem; both have an empty preference list, strength 3, a 4-unit box
	/// collider and a red "+" marker.
	/// </summary>
	static GameObject Subsystem(string name, Vector3 position, Transform parent, bool critical, GameObject explosion)
	{
		GameObject go = Make(name, position, parent);
		Fighting(go, Combatant.Faction.Hostile, Kind(critical ? "objective" : "subsystem", 1), new TargetMatch(), 3);
		Strength(go, 3);
		Collide<BoxCollider>(go, false).size = new Vector3(4, 4, 4);
		Subsystem subsystem = Add<Subsystem>(go);
		subsystem.m_IsCritical = critical;
		// The marker is first placed 4 units above the subsystem under the group's parent, then
		// reparented to the subsystem, so it goes wherever the subsystem goes.
		GameObject marker = Make("Marker", position + Vector3.up * 4, parent);
		marker.transform.parent = go.transform;
		Label(marker, "+", Paint("Marker", Color.red));
		Add<CameraFacingBillboard>(marker);
		subsystem.m_Marker = marker;
		Explodes(go, explosion, null);
		return go;
	}

	/// <summary>
	/// Builds the leviathan prefab: a kinematic hull that prefers frigates, its engine flare, two
	/// objective groups of subsystems, a beam turret, a jointed gun turret and a launch bay for
	/// enemy fighters.
	/// </summary>
	static GameObject LeviathanPrefab(GameObject fighter, GameObject beam, GameObject bullet, GameObject burst, GameObject bigExplosion)
	{
		GameObject go = Make("Leviathan", Vector3.zero, null);
		Body(go, 0, 0).isKinematic = true;
		Collide<BoxCollider>(go, false).size = new Vector3(30, 15, 100);
		// The leviathan's type is "leviathan", it weights frigates at 3, and its proximity radius
		// of 60 is the largest given to any combatant here.
		Fighting(go, Combatant.Faction.Hostile, Kind("leviathan", 1), Kind("frigate", 3), 60);
		Leviathan leviathan = Add<Leviathan>(go);
		leviathan.m_Faction = Combatant.Faction.Hostile;
		LeviathanDrift drift = Add<LeviathanDrift>(go);
		drift.m_Speed = new Vector3(0, 0, 8);
		drift.m_MovementDuration = 8;
		drift.m_Acceleration = 0.25f;
		Particles(go, false);
		Blinkenlights lights = Add<Blinkenlights>(go);
		// Light set 0 has two lights near the bow and set 1 one light at the stern, offset by half
		// a cycle; each starts after a random delay.
		lights.m_Lights0 = new Vector3[] { new Vector3(15, 7, 40), new Vector3(-15, 7, 40) };
		lights.m_UseSet1 = true;
		lights.m_Lights1 = new Vector3[] { new Vector3(0, 8, -45) };
		lights.m_Offset1 = 0.5f;
		lights.m_RandomInitialDelay = true;
		Explodes(go, bigExplosion, null);

		// The engine flare at the stern has a 25-radius trigger and a LeviathanEngineFlare set
		// with a backward force of 40 along z, an outward force of 10 and 0.5 damage.
		GameObject engine = Make("Engine Flare", new Vector3(0, 0, -60), go.transform);
		Collide<SphereCollider>(engine, true).radius = 25;
		Particles(engine, false);
		Add<Light>(Make("Engine Light", new Vector3(0, 0, -60), engine.transform));
		LeviathanEngineFlare flare = Add<LeviathanEngineFlare>(engine);
		flare.m_Force = new Vector3(0, 0, -40);
		flare.m_ForceFromCentre = 10;
		flare.m_Damage = 0.5f;

		GameObject shields = Make("Shield Generators", Vector3.zero, go.transform);
		GameObject reactors = Make("Reactor Cores", Vector3.zero, go.transform);
		ObjectiveGroup first = Add<ObjectiveGroup>(shields);
		ObjectiveGroup second = Add<ObjectiveGroup>(reactors);
		// The shield generators form the first group, which unlocks the reactor cores; the reactor
		// group starts locked and unlocks nothing further. Its unlock message names the next
		// objective.
		first.m_GroupsToUnlock = new ObjectiveGroup[] { second };
		second.m_GroupsToUnlock = new ObjectiveGroup[0];
		second.m_IsUnlocked = false;
		second.m_UnlockMessage = "destroy the reactor cores";
		first.m_DestroyAllChildrenWhenDestroyed = true;
		Subsystem("Shield Generator 1", new Vector3(12, 8, 20), shields.transform, false, burst);
		// Only the second generator is set to destroy its peers; the first group is also set to
		// destroy all its children, which includes the shield projector.
		Subsystem("Shield Generator 2", new Vector3(-12, 8, 20), shields.transform, false, burst).GetComponent<Subsystem>().m_DestroyPeersWhenDestroyed = true;
		GameObject projector = Make("Shield Projector", new Vector3(0, 10, 20), shields.transform);
		Particles(projector, false);
		Add<EmitParticlesOnDestroyed>(projector);
		// Both reactor cores are critical, so they are typed as objectives, unlike the shield
		// generators.
		Subsystem("Reactor Core 1", new Vector3(6, -8, -20), reactors.transform, true, burst);
		Subsystem("Reactor Core 2", new Vector3(-6, -8, -20), reactors.transform, true, burst);

		GameObject gimbal = Make("Beam Turret", new Vector3(0, 9, 0), go.transform);
		Fighting(gimbal, Combatant.Faction.Hostile, Kind("turret", 1), Kind("fighter", 4), 2);
		Strength(gimbal, 3);
		// The beam turret fires from the gimbal's own transform at velocity 0, every 0.5 seconds.
		// Its pitch is limited to 80 degrees up and 10 down, and the AutoAim on its mount uses the
		// gimbal's Combatant.
		Gun(gimbal, "primary", beam, beam, 0, gimbal.transform).m_Delay = 0.5f;
		TurretGimbal turret = Add<TurretGimbal>(gimbal);
		turret.m_Base = go.transform;
		turret.m_UsePitchLimits = true;
		turret.m_LimitPitchUp = 80;
		turret.m_LimitPitchDown = 10;
		Add<AutoAim>(Make("Beam Mount", new Vector3(0, 10, 1), gimbal.transform)).m_Combatant = gimbal.GetComponent<Combatant>();

		// The gun turret aims through two hinged children: the turntable for the turn and the
		// elevation under it for the raise, both handed to a TurretJointController measured
		// against the hull.
		GameObject jointed = Make("Gun Turret", new Vector3(0, -9, 10), go.transform);
		Fighting(jointed, Combatant.Faction.Hostile, Kind("turret", 1), Kind("fighter", 4), 2);
		Strength(jointed, 3);
		GameObject turntable = Make("Turntable", new Vector3(0, -9, 10), jointed.transform);
		GameObject elevation = Make("Elevation", new Vector3(0, -10, 10), turntable.transform);
		Gun(jointed, "primary", bullet, bullet, 60, elevation.transform).m_Delay = 0.3f;
		TurretJointController joints = Add<TurretJointController>(jointed);
		joints.m_Base = go.transform;
		joints.m_TurntableJoint = Add<HingeJoint>(turntable);
		joints.m_ElevationJoint = Add<HingeJoint>(elevation);

		// The launch bay holds six enemy fighters, launched through two launchers with a 1-second
		// launch delay and a 2-second thought delay.
		GameObject bay = Make("Launch Bay", new Vector3(0, 0, 50), go.transform);
		LaunchController launches = Add<LaunchController>(bay);
		launches.m_ShipPrefab = fighter;
		launches.m_ShipsRemaining = 6;
		launches.m_LaunchDelay = 1;
		launches.m_ThoughtDelay = 2;
		launches.m_Launchers = new Launcher[2];
		for (int i = 0; i < 2; i++)
		{
			// Each launcher gets its own two-waypoint path: for i = 0 the points are (-20, 0, 90)
			// then (-40, 10, 150), and for i = 1 they are (20, 0, 90) then (40, 10, 150), so the
			// two streams spread apart. The launchers sit at x = -10 and x = 10.
			Waypoint[] path = Loop(new Vector3[] { new Vector3(i * 40 - 20, 0, 90), new Vector3(i * 80 - 40, 10, 150) }, go.transform, false);
			Launcher launcher = Add<Launcher>(Make("Launcher " + i, new Vector3(i * 20 - 10, 0, 55), bay.transform));
			launcher.m_LaunchController = launches;
			launcher.m_FirstWaypoint = path[0];
			launcher.m_UpVector = Vector3.up;
			launcher.m_CameraStation = launcher.transform;
			launches.m_Launchers[i] = launcher;
		}
		return Host.Prefab(go);
	}

	/// <summary>
	/// Builds the friendly frigate: a heavy, friendly hull that weights leviathans at 4, a
	/// navigation zone, one yaw-limited turret, a teleporter and a designation label.
	/// </summary>
	static GameObject FrigatePrefab(GameObject bullet, GameObject explosion)
	{
		GameObject go = Make("Frigate", Vector3.zero, null);
		// The frigate's forces are large, so heavy drag keeps it to about 30 units a second.
		Body(go, 30, 20);
		Collide<BoxCollider>(go, false).size = new Vector3(10, 6, 40);
		Add<MeshRenderer>(go).sharedMaterial = Paint("Frigate Hull", Color.grey);
		Fighting(go, Combatant.Faction.Friendly, Kind("frigate", 1), Kind("leviathan", 4), 25);
		Strength(go, 40);
		// The navigation zone is a trigger tagged "Navigation Zone", larger than the hull's 10 by
		// 6 by 40 box on every axis.
		GameObject zone = Make("Navigation Zone", Vector3.zero, go.transform);
		zone.tag = "Navigation Zone";
		Collide<BoxCollider>(zone, true).size = new Vector3(30, 20, 80);
		GameObject gimbal = Make("Frigate Turret", new Vector3(0, 4, 10), go.transform);
		Fighting(gimbal, Combatant.Faction.Friendly, Kind("turret", 1), Kind("fighter", 4), 2);
		Gun(gimbal, "primary", bullet, bullet, 60, gimbal.transform).m_Delay = 0.3f;
		TurretGimbal turret = Add<TurretGimbal>(gimbal);
		turret.m_Base = go.transform;
		// The turret can turn 150 degrees to each side, so only the 60 degrees directly behind it
		// are closed to it.
		turret.m_UseYawLimits = true;
		turret.m_LimitYawLeft = 150;
		turret.m_LimitYawRight = 150;
		Frigate frigate = Add<Frigate>(go);
		frigate.m_PrimaryTurrets = new TurretGimbal[] { turret };
		frigate.m_SteeringTorque = 2;
		GameObject cone = Make("Teleport Cone", Vector3.zero, go.transform);
		Add<MeshRenderer>(cone).sharedMaterial = Paint("Teleport Cone", Color.white);
		Teleporter teleporter = Add<Teleporter>(go);
		teleporter.m_Cone = cone.transform;
		teleporter.m_ParticleEmitter = Particles(cone, false);
		teleporter.m_Light = Add<Light>(cone);
		// The teleporter's normal material is read from the hull renderer, so the MeshRenderer
		// added above must come before this line.
		teleporter.m_NormalMaterial = go.renderer.sharedMaterial;
		teleporter.m_TeleportingMaterial = Paint("Teleporting", Color.white);
		teleporter.m_IsHere = false;
		GameObject name = Make("Designation", new Vector3(0, 6, 0), go.transform);
		Designation designation = Add<Designation>(go);
		designation.m_Prefix = "FF-";
		// The designation text starts empty; the prefix "FF-" is set on the Designation component.
		designation.m_TextMeshes = new TextMesh[] { Label(name, "", Paint("Designation", Color.white)) };
		Explodes(go, explosion, null);
		return Host.Prefab(go);
	}

	/// <summary>
	/// Builds the whole Battle scene. Prefabs come first because each later builder takes them as
	/// arguments, for example the leviathan needs the enemy fighter, beam, bullet, burst and big
	/// explosion.
	/// </summary>
	static void Battle()
	{
		// Effects, projectiles and ships kept as prefabs.
		GameObject burst = Effect("Burst", 0.1f);
		GameObject hitBurst = Effect("Hit Burst", 0.2f);
		GameObject flash = Effect("Muzzle Flash", 0.05f);
		GameObject shieldBurst = Effect("Shield Burst", 0.3f);
		GameObject explosion = Explosion("Explosion", false);
		GameObject bigExplosion = Explosion("Big Explosion", true);
		GameObject wreck = Wreck(burst);
		GameObject bullet = BulletPrefab(burst, hitBurst, flash);
		GameObject missile = MissilePrefab(burst, explosion);
		GameObject torpedo = TorpedoPrefab(explosion);
		GameObject beam = BeamPrefab(hitBurst);
		GameObject squadronFighter = FighterPrefab("Fighter", Combatant.Faction.Friendly, bullet, missile, torpedo, explosion, wreck, shieldBurst, true);
		GameObject enemyFighter = FighterPrefab("Interceptor", Combatant.Faction.Hostile, bullet, missile, torpedo, explosion, wreck, shieldBurst, false);
		GameObject leviathanShip = LeviathanPrefab(enemyFighter, beam, bullet, burst, bigExplosion);
		GameObject frigateShip = FrigatePrefab(bullet, explosion);

		// Cameras.
		GameObject cameraObject = Make("Main Camera", new Vector3(0, 5, -30), null);
		cameraObject.tag = "MainCamera";
		Camera camera = Add<Camera>(cameraObject);
		camera.farClipPlane = 3000;
		// The main camera draws every layer except layer 11, the layer the scoreboard texts are
		// put on below.
		camera.cullingMask = ~(1 << 11);
		ChaseCamera chase = Add<ChaseCamera>(cameraObject);
		chase.m_LocalOffset = new Vector3(0, 1, -1.5f);
		// The culling sphere follows the main camera as a child; its body is kinematic, with a
		// 400-radius trigger for CameraSizeCulling.
		GameObject culling = Make("Culling Sphere", cameraObject.transform.position, cameraObject.transform);
		Body(culling, 0, 0).isKinematic = true;
		Collide<SphereCollider>(culling, true).radius = 400;
		Add<CameraSizeCulling>(culling);

		GameObject radarObject = Make("Radar", Vector3.zero, null);
		Camera radarCamera = Add<Camera>(radarObject);
		radarCamera.orthographicSize = 1;
		// The radar is centred on the main camera, uses a 4 by 4 grid of tiles, and its frame is
		// snapped to the bottom right of the radar camera's view with offsets of 0.2.
		Radar radar = Add<Radar>(radarObject);
		radar.m_RadarCentre = cameraObject.transform;
		radar.m_MainCamera = camera;
		radar.m_MarkerMaterial = Paint("Radar Markers", Color.white);
		radar.m_PointerMaterial = Paint("Radar Pointers", Color.white);
		radar.m_TilesWide = 4;
		radar.m_TilesHigh = 4;
		GameObject radarFrame = Make("Radar Frame", Vector3.zero, radarObject.transform);
		SnapToViewportEdge snap = Add<SnapToViewportEdge>(radarFrame);
		snap.m_Camera = radarCamera;
		snap.m_SnapHorizontal = SnapToViewportEdge.SnapHorizontal.Right;
		snap.m_SnapVertical = SnapToViewportEdge.SnapVertical.Bottom;
		snap.m_HorizontalOffset = 0.2f;
		snap.m_VerticalOffset = 0.2f;

		// The HUD.
		GameObject narratorObject = Make("Narrator", new Vector3(0.05f, 0.95f, 0), null);
		Narrator narrator = Add<Narrator>(narratorObject);
		GameObject message = Make("Message", Vector3.zero, null);
		Add<GUIText>(message);
		narrator.m_MessagePrefab = Host.Prefab(message);
		narrator.m_Spacing = 0.04f;
		// Four font materials are given in order: status in green, dialogue in white, command in
		// yellow and miscellaneous in grey.
		narrator.m_FontMaterials = new Material[] {
			Paint("Status Font", Color.green), Paint("Dialogue Font", Color.white), Paint("Command Font", Color.yellow), Paint("Miscellaneous Font", Color.grey) };
		Add<AudioSource>(narratorObject);

		GameObject scoreObject = Make("Score Keeper", Vector3.zero, null);
		ScoreKeeper score = Add<ScoreKeeper>(scoreObject);
		score.m_VictoryText = "VICTORY";
		// The order of this array fixes which text goes to which field in the assignments below.
		// Texts step down from y = 0.7 for the title to 0.4 for the strike fleet, 0.05 apart; only
		// the title reads "SCOREBOARD" and the rest start at "0".
		string[] boards = { "Title", "Leviathans", "Objectives", "Turrets", "Fighters", "Squadron", "Strike Fleet" };
		GUIText[] texts = new GUIText[boards.Length];
		for (int i = 0; i < boards.Length; i++)
		{
			texts[i] = Hud("Score " + boards[i], new Vector3(0.5f, 0.7f - i * 0.05f, 0), i == 0 ? "SCOREBOARD" : "0", scoreObject.transform);
			texts[i].gameObject.layer = 11;
		}
		score.m_Title = texts[0];
		score.m_LeviathanCount = texts[1];
		score.m_ObjectivesCount = texts[2];
		score.m_TurretsCount = texts[3];
		score.m_FightersCount = texts[4];
		score.m_SquadronCount = texts[5];
		score.m_StrikeFleetCount = texts[6];

		GameObject overlay = Make("Overlay", Vector3.zero, null);
		StatusOverlay status = Add<StatusOverlay>(overlay);
		status.m_FullScreenFlash = Hud("Full Screen Flash", new Vector3(0.5f, 0.5f, 0), "", overlay.transform);
		status.m_IncomingMissileWarning = Hud("Incoming Missile", new Vector3(0.5f, 0.3f, 0), "INCOMING MISSILE", overlay.transform);
		status.m_LockIndicator = Hud("Lock", new Vector3(0.5f, 0.45f, 0), "LOCK", overlay.transform);
		// All three status texts start disabled; StatusOverlay later enables the flash, warning
		// and lock texts as events arrive.
		status.m_FullScreenFlash.enabled = status.m_IncomingMissileWarning.enabled = status.m_LockIndicator.enabled = false;

		GameObject fps = Make("FPS Counter", new Vector3(0.9f, 0.95f, 0), null);
		Add<GUIText>(fps);
		Add<FPSCounter>(fps);

		GameObject squadronObject = Make("Player Squadron", Vector3.zero, null);
		PlayerSquadronController squadron = Add<PlayerSquadronController>(squadronObject);
		squadron.m_GameOverText = Hud("Game Over", new Vector3(0.5f, 0.5f, 0), "GAME OVER", squadronObject.transform);
		// The game-over text starts hidden.
		squadron.m_GameOverText.enabled = false;

		GameObject pause = Make("Pause", Vector3.zero, null);
		PauseController pauseController = Add<PauseController>(pause);
		pauseController.m_PauseText = Hud("Pause Text", new Vector3(0.5f, 0.5f, 0), "PAUSED", pause.transform);
		// The pause text goes on layer 10 and starts hidden.
		pauseController.m_PauseText.gameObject.layer = 10;
		pauseController.m_PauseText.enabled = false;

		GameObject reticle = Make("Reticle", Vector3.zero, null);
		Label(reticle, "A", Paint("Reticle Font", Color.green));
		Add<TargetingReticle>(reticle).m_Camera = camera;

		GameObject wingmen = Make("Wingman Status", Vector3.zero, null);
		WingmanStatusController wingmanStatus = Add<WingmanStatusController>(wingmen);
		// Four wingman displays, stacked upward from y = 0.1 in steps of 0.04, so the last sits at
		// 0.22.
		wingmanStatus.m_Displays = new WingmanStatus[4];
		for (int i = 0; i < 4; i++)
		{
			wingmanStatus.m_Displays[i] = Add<WingmanStatus>(Make("Wingman Display " + i, new Vector3(0.05f, 0.1f + i * 0.04f, 0), wingmen.transform));
		}

		// The offstage area sits 10000 units below the scene, with the next offset 500 units along
		// x.
		GameObject offstage = Make("Offstage", new Vector3(0, -10000, 0), null);
		Offstage parking = Add<Offstage>(offstage);
		parking.m_NextOffset = new Vector3(500, 0, 0);
		Add<GenericGizmo>(offstage);

		// The carrier and its squadron.
		GameObject carrierObject = Make("Carrier", Vector3.zero, null);
		Body(carrierObject, 0, 0).isKinematic = true;
		Fighting(carrierObject, Combatant.Faction.Friendly, Kind("carrier", 1), new TargetMatch(), 25);
		// The carrier has strength 100 but is marked invulnerable.
		Strength(carrierObject, 100).m_Invulnerable = true;
		// The docking trigger is centred 20 units behind the carrier and is 20 by 10 by 20, so it
		// spans z from -30 to -10. The capture path ends at its centre, (0, 0, -20).
		BoxCollider dock = Collide<BoxCollider>(carrierObject, true);
		dock.center = new Vector3(0, 0, -20);
		dock.size = new Vector3(20, 10, 20);
		CarrierDockingBay bay = Add<CarrierDockingBay>(carrierObject);
		// Four copies of the squadron fighter match the four launch points, set 4 units apart from
		// x = -6 to x = 6.
		bay.m_FighterPrefabs = new GameObject[] { squadronFighter, squadronFighter, squadronFighter, squadronFighter };
		bay.m_LaunchPoints = new Vector3[] { new Vector3(-6, 0, 10), new Vector3(-2, 0, 10), new Vector3(2, 0, 10), new Vector3(6, 0, 10) };
		bay.m_LaunchVector = Vector3.forward;
		bay.m_UpVector = Vector3.up;
		bay.m_DockingTrigger = dock;
		bay.m_CapturePath = new Vector3[] { new Vector3(0, 0, -60), new Vector3(0, 0, -20) };
		GameObject beacon = Make("Beacon", new Vector3(0, 8, 0), carrierObject.transform);
		Add<Oscillator>(beacon).m_SlideVector = new Vector3(0, 2, 0);
		// The service shuttle moves from (-30, 0, 0) to (-30, 0, 60) over 10 seconds, along the
		// carrier's side.
		GameObject shuttle = Make("Service Shuttle", new Vector3(-30, 0, 0), null);
		Interpolation shuttleRoute = Add<Interpolation>(shuttle);
		shuttleRoute.m_StartPosition = new Vector3(-30, 0, 0);
		shuttleRoute.m_EndPosition = new Vector3(-30, 0, 60);
		shuttleRoute.m_Duration = 10;

		// Controls.
		GameObject controls = Make("Global Controls", Vector3.zero, null);
		// Global controls are built after the narrator, score keeper, cameras, overlay, radar, FPS
		// counter, squadron controller and docking bay, so every reference handed to them already
		// exists.
		GlobalControls global = Add<GlobalControls>(controls);
		global.m_Narrator = narrator;
		global.m_ScoreKeeper = score;
		global.m_MainCamera = chase;
		global.m_Overlay = overlay;
		global.m_StatusOverlay = status;
		global.m_Radar = radar;
		global.m_FPSCounter = fps;
		global.m_PlayerSquadronController = squadron;
		global.m_CarrierDockingBay = bay;
		global.m_GlobalDrift = new Vector3(0, 0, -0.1f);

		// The enemy: a leviathan out of hyperspace, and gunships already here.
		GameObject hyperspace = Make("Hyperspace Tunnel", Vector3.zero, null);
		// The tunnel and its halo are built in the scene and turned into a prefab for the fleet,
		// which brings in the leviathan after a delay of 2.
		Add<MeshRenderer>(hyperspace).sharedMaterial = Tint("Tunnel", new Color(0.5f, 0.5f, 1, 1));
		LeviathanHyperspace tunnel = Add<LeviathanHyperspace>(hyperspace);
		tunnel.m_Light = Add<Light>(Make("Tunnel Light", Vector3.zero, hyperspace.transform));
		GameObject halo = Make("Halo", Vector3.zero, hyperspace.transform);
		Add<MeshRenderer>(halo).sharedMaterial = Tint("Halo", new Color(1, 1, 1, 0.5f));
		// The halo's material had _TintColor set through Tint, and StaticParticleEffect takes that
		// colour in Awake; the tunnel later scales its RGB by a factor while alpha stays at 0.5.
		tunnel.m_Halo = Add<StaticParticleEffect>(halo);
		GameObject leviathanFleet = Make("Leviathan Fleet", new Vector3(0, 20, 420), null);
		leviathanFleet.transform.rotation = Quaternion.LookRotation(Vector3.back);
		LeviathanFleet fleet = Add<LeviathanFleet>(leviathanFleet);
		fleet.m_ShipPrefab = leviathanShip;
		fleet.m_HyperspaceTunnelPrefab = Host.Prefab(hyperspace);
		fleet.m_Delay = 2;

		for (int i = 0; i < 2; i++)
		{
			// Two gunships, at x = -60 and x = 60, 350 units ahead, turned to face back down the z
			// axis toward the carrier.
			GameObject gunship = Make("Gunship " + i, new Vector3(i * 120 - 60, -10, 350), null);
			gunship.transform.rotation = Quaternion.LookRotation(Vector3.back);
			Body(gunship, 1, 3);
			Collide<BoxCollider>(gunship, false).size = new Vector3(6, 4, 12);
			Fighting(gunship, Combatant.Faction.Hostile, Kind("corvette", 1), Kind("frigate", 4), 8);
			Strength(gunship, 10);
			Add<PilotGunship>(gunship);
			// The gunship moves through a Fighter component that is always powered, with thrust 3.
			Fighter engines = Add<Fighter>(gunship);
			engines.m_IsPowered = true;
			engines.m_Thrust = 3;
			GameObject mainTurret = Make("Gunship Turret", gunship.transform.position + Vector3.up * 3, gunship.transform);
			Fighting(mainTurret, Combatant.Faction.Hostile, Kind("turret", 1), Kind("fighter", 4), 2);
			GameObject turntable = Make("Turntable", mainTurret.transform.position, mainTurret.transform);
			GameObject elevation = Make("Elevation", mainTurret.transform.position + Vector3.up, turntable.transform);
			Gun(mainTurret, "primary", bullet, bullet, 60, elevation.transform).m_Delay = 0.4f;
			TurretJointController joints = Add<TurretJointController>(mainTurret);
			joints.m_Base = gunship.transform;
			joints.m_TurntableJoint = Add<HingeJoint>(turntable);
			joints.m_ElevationJoint = Add<HingeJoint>(elevation);
			// The pilot gets the joint controller, not the Combatant, as its main turret.
			gunship.GetComponent<PilotGunship>().m_MainTurret = joints;
			Explodes(gunship, explosion, wreck);
		}

		// The friendly strike fleet arrives by teleport.
		GameObject strikeFleet = Make("Strike Fleet", new Vector3(0, 0, -150), null);
		// Three frigates in reserve, placed 120 units apart, entering after 4 seconds; index 1 is
		// the middle ship of the three, which the fleet camera views.
		Fleet frigates = Add<Fleet>(strikeFleet);
		frigates.m_ReserveShipPrefabs = new GameObject[] { frigateShip, frigateShip, frigateShip };
		frigates.m_ArraySpacing = 120;
		frigates.m_DelayUntilEntry = 4;
		frigates.m_CameraPosition = Make("Fleet Camera Position", new Vector3(0, 20, -250), strikeFleet.transform).transform;
		frigates.m_ShipIndexToView = 1;

		// Where the game puts the rest.
		GameObject nebula = Make("Nebula", new Vector3(0, 0, 800), null);
		Particles(nebula, false);
		Nebula cloud = Add<Nebula>(nebula);
		cloud.m_HalfWidth = 100;
		cloud.m_Spacing = 50;

		// Three rocks at x = 80, 95 and 110; each drifts with its own offset, takes damage from
		// sudden changes in velocity above 5, has strength 5 and explodes.
		for (int i = 0; i < 3; i++)
		{
			GameObject rock = Make("Debris " + i, new Vector3(80 + i * 15, 10, 200), null);
			Body(rock, 0.5f, 0.5f);
			Collide<SphereCollider>(rock, false).radius = 2;
			Add<MeshRenderer>(rock).sharedMaterial = Paint("Rock", Color.grey);
			Add<DebrisDrift>(rock).m_Offset = i;
			LeviathanDebrisDrift drift = Add<LeviathanDebrisDrift>(rock);
			drift.m_PrevailingDirection = new Vector3(0, 0, -0.2f);
			ApplyDamageOnVelocityChange impact = Add<ApplyDamageOnVelocityChange>(rock);
			impact.m_Threshold = 5;
			impact.m_DamageFactor = 1;
			Strength(rock, 5);
			Explodes(rock, explosion, null);
		}
		// The spawned rock is kept only as a prefab for the spawn point, with a constant push of
		// 0.1 along x.
		GameObject spawnedRock = Make("Spawned Rock", Vector3.zero, null);
		Body(spawnedRock, 0.5f, 0.5f);
		Add<ConstantWorldForce>(spawnedRock).m_Force = new Vector3(0.1f, 0, 0);
		GameObject rockSpawn = Make("Rock Spawn Point", new Vector3(-80, 0, 250), null);
		Add<PrefabSpawnPoint>(rockSpawn).m_Prefab = Host.Prefab(spawnedRock);

		GameObject wanderer = Make("Wanderer", new Vector3(-100, 30, 150), null);
		Body(wanderer, 1, 4);
		// The wanderer's Combatant is added directly rather than through Fighting, so it gets no
		// "Target" tag, display name or proximity radius, and its faction is left at the default.
		Combatant wandering = Add<Combatant>(wanderer);
		wandering.m_TargetType = Kind("corvette", 1);
		wandering.m_PreferredTargetTypes = new TargetMatch();
		PilotFlyStraight straight = Add<PilotFlyStraight>(wanderer);
		straight.thrustScale = 5;
		straight.yawScale = 1;
		// Both gun emitters emit at once and are placed one unit ahead of the wanderer.
		straight.gunLeft = Particles(Make("Left Gun", new Vector3(-100, 30, 151), wanderer.transform), true);
		straight.gunRight = Particles(Make("Right Gun", new Vector3(-100, 30, 151), wanderer.transform), true);

		// Two mines at x = -150 and x = 150 carry the "Bullet" tag and a hostile creator faction;
		// they have no particular target, a 15-radius trigger, and a concussive blast reaching 20
		// units.
		for (int i = 0; i < 2; i++)
		{
			GameObject mine = Make("Mine " + i, new Vector3(i * 300 - 150, 0, 300), null);
			mine.tag = "Bullet";
			Body(mine, 0, 0).isKinematic = true;
			Collide<SphereCollider>(mine, true).radius = 15;
			ProximityDetonator detonator = Add<ProximityDetonator>(mine);
			detonator.m_Untargeted = true;
			detonator.m_CreatorFaction = Combatant.Faction.Hostile;
			ConcussiveExplosion concussion = Add<ConcussiveExplosion>(mine);
			concussion.m_Radius = 20;
			concussion.m_Force = 5;
			concussion.m_Damage = 3;
			Explodes(mine, explosion, null);
		}

		// The surface is on layer 8, and the skimmer starts above it, set to hover at height 3
		// with force 2.
		GameObject surface = Make("Skimmable Surface", new Vector3(-200, -50, 0), null);
		surface.layer = 8;
		Collide<BoxCollider>(surface, false).size = new Vector3(200, 2, 200);
		GameObject skimmer = Make("Skimmer", new Vector3(-200, -45, 0), null);
		Body(skimmer, 1, 2);
		SurfaceSkimmer skim = Add<SurfaceSkimmer>(skimmer);
		skim.hoverHeight = 3;
		skim.hoverForce = 2;

		GameObject orbit = Make("Orbit Camera", new Vector3(0, 50, -100), null);
		Camera orbitCamera = Add<Camera>(orbit);
		// The orbit camera is disabled from the start, so the main camera renders by default; it
		// circles the carrier at distance 120.
		orbitCamera.enabled = false;
		CameraOrbit orbiting = Add<CameraOrbit>(orbit);
		orbiting.m_Target = carrierObject.transform;
		orbiting.m_Distance = 120;

		GameObject helpers = Make("Level Helpers", Vector3.zero, null);
		Add<Hierarchy>(helpers);
		Add<Intersection>(helpers);
		Add<Navigation>(helpers);
		Add<BoundingBoxDisplay>(helpers);
	}
}
