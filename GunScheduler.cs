/*
 * Fires projectiles from a set of gun transforms in turn while the firing flag is set. Shots are
 * gated by an initial delay, a minimum interval and a magazine that refills over time. Each shot
 * spawns the current ammunition prefab and pushes it along the gun, optionally adding the owner's
 * velocity. It also schedules the shot's destruction and gives it its creator, this scheduler and
 * the combatant's current target. Start derives the maximum range from the bullet prefab.
 */
using UnityEngine;

public class GunScheduler : MonoBehaviour {
	public string m_TriggerName;
	public GameObject m_BulletPrefab;
	public GameObject m_AlternateBulletPrefab;
	public Transform[] m_Guns;
	public float m_InitialDelay;
	public float m_LeadFactor;
	public float m_Delay = 0.1f;
	public float m_Velocity = 50.0f;
	public float m_BulletDuration = 2.0f;
	public int m_MagazineSize = 1;
	public float m_ReloadDelay = 0.1f;
	public int m_ReloadSize = 1;
	public bool m_AddCreatorVelocity = true;
	
	protected Combatant m_Combatant;
	
	private bool m_IsFiring;
	private float m_LastFiringTime;
	private float m_InitialDelayTime;
	private int m_GunSync;
	private int m_NumGuns;
	private int m_RoundsLoaded;
	private float m_LastReloadTime;
	private int m_AmmunitionKind;
	private float m_MaxRange;
	
	public bool firing {
		get {
			return m_IsFiring;
		}
		set {
			// The initial-delay start time is recorded only when firing changes from false to
			// true, so setting true again while firing does not restart it.
			if (!m_IsFiring) {
				if (value) {
					m_InitialDelayTime = Time.time;
				}
			}
			m_IsFiring = value;
		} 
	}
	
	public string triggerName {
		get {
			return m_TriggerName;
		}
	}
	
	public Transform currentGun {
		get {
			return m_Guns[m_GunSync];
		}
	}

	public int magazineSize {
		get {
			return m_MagazineSize;
		}
	}
	
	public int roundsLoaded {
		get {
			return m_RoundsLoaded;
		}
	}

	public int ammunitionKind {
		set {
			m_AmmunitionKind = value;
		}
	}
	
	public float maxRange {
		get {
			return m_MaxRange;
		}
	}
	
	public float leadFactor {
		get {
			return m_LeadFactor;
		}
	}
	
	private void Start() {
		m_Combatant = Combatant.Get(this);
		m_NumGuns = m_Guns.Length;
		if (m_NumGuns == 0) Debug.Log("GunScheduler has no guns assigned", this);
		// A random starting gun means schedulers with the same setup do not all begin on the same
		// barrel.
		m_GunSync = Random.Range(0, m_NumGuns);
		m_RoundsLoaded = m_MagazineSize;
		Bullet bullet = m_BulletPrefab.GetComponent(typeof(Bullet)) as Bullet;
		if (bullet) {
			BeamWeapon beam = bullet as BeamWeapon;
			if (beam) {
				m_MaxRange = beam.length;
			}
			else {
				// For projectiles, range is speed times lifetime, e.g. 50 × 2 = 100 units with the
				// defaults; beams use their length.
				m_MaxRange = m_Velocity * m_BulletDuration;
			}
		}
	}
	
	private void Update() {
		// Fires only if all hold: the initial delay has passed since firing began, m_Delay has
		// passed since the last shot, firing is on and a round is loaded.
		if (Time.time - m_InitialDelayTime > m_InitialDelay && Time.time - m_LastFiringTime > m_Delay && m_IsFiring && m_RoundsLoaded > 0) {
			Transform gun = m_Guns[m_GunSync];
			// Ammunition kind 0 picks the main prefab, and any other value picks the alternate.
			GameObject bullet = (GameObject) Instantiate((m_AmmunitionKind == 0) ? m_BulletPrefab : m_AlternateBulletPrefab, gun.position, gun.rotation);
			if (bullet.rigidbody) {
				bullet.rigidbody.AddForce(gun.forward * m_Velocity, ForceMode.Impulse);
				if (m_AddCreatorVelocity) {
					bullet.rigidbody.AddForce(rigidbody.velocity, ForceMode.VelocityChange);
				}
			}
			Destroy(bullet, m_BulletDuration);
			Bullet scheduledBullet = bullet.GetComponent(typeof(Bullet)) as Bullet;
			scheduledBullet.creator = transform;
			scheduledBullet.gunScheduler = this;
			if (m_Combatant) {
				if (m_Combatant.attackingTarget) {
					scheduledBullet.target = m_Combatant.attackingTarget.transform;
				}
				m_Combatant.SendMessage("OnGunFired", scheduledBullet, SendMessageOptions.DontRequireReceiver);
			}
			AudioSource sound = m_Guns[m_GunSync].audio;
			if (sound) {
				sound.Play();
			}
			// Round-robin, e.g. with 3 guns the order is 0, 1, 2, 0.
			m_GunSync = (m_GunSync + 1) % m_NumGuns;
			m_LastFiringTime = Time.time;
			m_RoundsLoaded--;
			// Firing resets the reload timer, so refilling resumes only after m_ReloadDelay passes
			// with no shot.
			m_LastReloadTime = Time.time;
		}
		if (Time.time - m_LastReloadTime > m_ReloadDelay) {
			if (m_RoundsLoaded < m_MagazineSize) {
				// A reload of m_ReloadSize stops at m_MagazineSize, so a larger one never overfills.
				m_RoundsLoaded = Mathf.Min(m_RoundsLoaded + m_ReloadSize, m_MagazineSize);
			}
			m_LastReloadTime = Time.time;
		}

	}
	
}
