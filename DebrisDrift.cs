/*
 * Tumbles the object every frame by small rotations from phase-shifted sines, and the offset keeps
 * pieces out of step.
 */
using UnityEngine;

public class DebrisDrift : MonoBehaviour
{
	public float m_Offset = 0;
	public float m_Magnitude = 1;
	
	void Update()
	{
		float time = Time.time + m_Offset;
		transform.rotation = transform.rotation * Quaternion.EulerAngles(Mathf.Sin(time * 0.1f) * m_Magnitude, Mathf.Sin(time * 0.11f + 0.27f) * m_Magnitude, Mathf.Sin(time * 0.09f + 0.75f) * m_Magnitude);
	}
}
