/*
 * A projectile that, on touching a solid collider other than its creator, runs BulletEffects: it
 * notifies a struck Destructible and the creator, pushes the struck root body, spawns a burst,
 * announces OnDestroyed through its root hierarchy and destroys itself. When m_NeedsBroadcasting
 * is set, assigning creator or target is passed on to child components.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
	public float m_Damage = 1.0f;
	public GameObject m_BurstPrefab;
	public GameObject m_HitBurstPrefab;
	public GameObject m_MuzzleFlashPrefab;
	public Vector3 m_BurstOffset;
	public bool m_NeedsBroadcasting;
	
	protected Transform m_Creator;
	protected Transform m_Target;
	protected GunScheduler m_GunScheduler;
	bool m_NotifyCreatorOfHit = true;
	
	bool m_WasFiredByPlayer;
	
	public float damage {
		get {
			return m_Damage;
		}
		set {
			m_Damage = value;
		}
	}
	
	public bool needsBroadcasting {
		get {
			return m_NeedsBroadcasting;
		}
	}
	
	public Transform creator {
		get {
			return m_Creator;
		}
		set {
			m_Creator = value;
			if (m_NeedsBroadcasting) {
				BroadcastMessage("OnSetCreator", m_Creator, SendMessageOptions.DontRequireReceiver);
			}
			
			// m_WasFiredByPlayer is only ever set true here, so reassigning creator away from the
			// player leaves it true.
			if (GlobalControls.player != null && m_Creator == GlobalControls.player.transform) {
				m_WasFiredByPlayer = true;
			}
		}
	}
	
	public Transform target {
		get {
			return m_Target;
		}
		set {
			m_Target = value;
			if (m_NeedsBroadcasting) {
				BroadcastMessage("OnSetTarget", m_Target, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	public GunScheduler gunScheduler {
		get {
			return m_GunScheduler;
		}
		set {
			m_GunScheduler = value;
		}
	}
	
	public bool wasFiredByPlayer {
		get {
			return m_WasFiredByPlayer;
		}
	}
	
	void  Awake ()
	{
		if (m_MuzzleFlashPrefab) {
			Object o = Instantiate(m_MuzzleFlashPrefab, transform.position, transform.rotation);
			// The flash is removed after 20 seconds whatever its own lifetime.
			Destroy(o, 20.0f);
		}
	}
	
	void  OnTriggerEnter ( Collider other  )
	{
		// Trigger volumes are ignored, so only solid colliders stop the bullet.
		if (other.isTrigger)
			return;
		
		if (m_Creator != other.transform) {
			BulletEffects(other);
		}
	}
	
	protected void  BulletEffects ( Collider other  )
	{
		// Hits on any part of the creator's own hierarchy, or by a bullet with no creator, skip
		// damage, notification and push, but still spawn the burst and destroy the bullet.
		if (m_Creator != null && m_Creator.root != other.transform.root) {
			Destructible d = Destructible.FindRoot(other.transform);
			if (d) {
				d.gameObject.SendMessage("OnBulletHit", this, SendMessageOptions.DontRequireReceiver);
				if (m_HitBurstPrefab) {
					// Swapping the prefab makes the burst spawned below the hit-specific one.
					m_BurstPrefab = m_HitBurstPrefab;	
				}
			}
			
			if (m_NotifyCreatorOfHit && m_Creator != null) {
				m_Creator.SendMessage("OnSuccessfulShot", other, SendMessageOptions.DontRequireReceiver);
			}
			
			if (rigidbody && other.transform.root.rigidbody) {
				// The push is 2.5% of the bullet's velocity: a velocity of 200 along z gives a
				// force of 5, applied at the bullet's position.
				other.transform.root.rigidbody.AddForceAtPosition(rigidbody.velocity * 0.025f, transform.position );
			}
		}
		
		if (m_BurstPrefab) {
			// m_BurstOffset is in the bullet's local frame and is rotated into world space here.
			Object o = Instantiate(m_BurstPrefab, transform.position + transform.rotation * m_BurstOffset, transform.rotation);
			Destroy(o, 20.0f);
		}
		
		// Sent to the whole root hierarchy, which includes this bullet if it is parented.
		transform.root.BroadcastMessage("OnDestroyed", this, SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject);
	}
}
