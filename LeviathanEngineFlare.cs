/*
 * Applies thrust, an outward push and damage to rigidbodies inside the trigger sphere, scaled by
 * how deep they are and by the throttle. Setting throttle turns the particle emitter and child
 * lights on above zero and off otherwise. Start caches the sphere collider and lights that both of
 * these paths read.
 */
using UnityEngine;

public class LeviathanEngineFlare : MonoBehaviour
{
	public Vector3 m_Force;
	public float m_ForceFromCentre;
	public float m_Damage;
	public float m_Throttle;
	
	public float throttle
	{
		get
		{
			return m_Throttle;
		}
		set
		{
			m_Throttle = value;
			SetAccordingToThrottle ();
		}
	}

	
	// Use this for initialization
	void Start ()
	{
		m_SphereCollider = (SphereCollider)GetComponent (typeof (SphereCollider));
		m_Lights = GetComponentsInChildren (typeof (Light));
		SetAccordingToThrottle ();
	}
	
	void OnTriggerStay (Collider other)
	{
		Vector3 offset;
		float proximity;
		float effect;
		float damage;

		if (other.rigidbody)
		{
			offset = other.transform.position - transform.position;
			// Proximity is 1 at the centre and 0 at or past the rim: radius 10 and distance 4 give
			// 0.6, and throttle 0.5 then makes effect 0.3.
			proximity = Mathf.Clamp01 ((m_SphereCollider.radius - offset.magnitude) / m_SphereCollider.radius);
			effect = proximity * m_Throttle;
			
			other.rigidbody.AddForce (transform.TransformDirection (m_Force * effect));
			other.rigidbody.AddForce (offset.normalized * m_ForceFromCentre * effect);
			
			damage = m_Damage * effect;
			if (damage > 0.001f)
			{
				other.SendMessage ("OnDamage", damage, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	void SetAccordingToThrottle ()
	{
		particleEmitter.emit = m_Throttle > 0;

		foreach (Light light in m_Lights)
		{
			light.enabled = m_Throttle > 0;
		}
	}
	
	private SphereCollider m_SphereCollider;	
	private Component[] m_Lights;
}
