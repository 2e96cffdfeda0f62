/*
 * Turns sudden velocity changes between physics steps into OnDamage messages sent to this object's
 * components.
 */
using UnityEngine;

public class ApplyDamageOnVelocityChange : MonoBehaviour
{
	public float m_Threshold;
	public float m_DamageFactor;
	
	Vector3 m_PreviousVelocity = Vector3.zero;
	
	void  FixedUpdate ()
	{
		Vector3 currentVelocity = rigidbody.velocity;
		Vector3 difference = currentVelocity - m_PreviousVelocity;
		float magnitudeOfChange = Mathf.Abs(difference.magnitude);
		
		// Example: threshold 5, factor 2 and a change of 8 send damage (8 - 5) * 2 = 6.
		if (magnitudeOfChange > m_Threshold)
			SendMessage("OnDamage", (magnitudeOfChange - m_Threshold)*m_DamageFactor, SendMessageOptions.DontRequireReceiver);
		
		m_PreviousVelocity = currentVelocity;
	}
}
