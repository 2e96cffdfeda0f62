using UnityEngine;
using System.Collections;

public class ConcussiveExplosion : MonoBehaviour
{
	private Bullet m_Bullet;
	public float m_Radius = 10;
	public float m_Force = 1;
	public float m_Damage = 1;
	
	void Start()
	{
		m_Bullet = GetComponent(typeof(Bullet)) as Bullet;
	}
	
	void OnDestroyed()
	{
		Collider[] near = Physics.OverlapSphere(transform.position, m_Radius);
		ArrayList hitItems = new ArrayList();
		
		foreach (Collider collider in near)
		{
			Vector3 relPosition = collider.transform.position - transform.position;
			float dist = relPosition.magnitude;
			
			// Skip if too far and if the collider is part of the exploding device
			if (dist < m_Radius && collider.transform.root.tag != "Bullet" && (!collider.rigidbody || !hitItems.Contains(collider.rigidbody)))
			{
				hitItems.Add(collider.rigidbody);
				
				// Falloff is linear. Radius 10 at distance 4 gives (10-4)/10 = 0.6, and it reaches
				// 0 at the edge.
				float factor = (m_Radius - dist) / m_Radius;
							
				if (collider.rigidbody)
				{
					collider.rigidbody.AddForce(relPosition.normalized * factor * m_Force, ForceMode.VelocityChange);
					collider.rigidbody.AddTorque(Random.onUnitSphere * factor * m_Force, ForceMode.VelocityChange);
				}
				
				if (m_Bullet)
				{
					// Apply damage and notify destructible etc. that we have been hit
					// Reduce esplosive damage by factor corresponds to strength of explosion
					m_Bullet.damage = m_Damage * factor;
					collider.gameObject.BroadcastMessage("OnBulletHit", m_Bullet, SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					collider.gameObject.BroadcastMessage("OnDamage", m_Damage * factor, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
