using UnityEngine;

public class Oscillator : MonoBehaviour
{
	public float m_Frequency = 1;
	public Vector3 m_SlideVector;
	Vector3 m_OriginalPosition;
	float m_StartTime;

	void Start ()
	{
		m_StartTime = Time.time;
		m_OriginalPosition = transform.localPosition;
	}
	void FixedUpdate ()
	{
		// Sin maps to 0..1, sweeping between the start and start plus m_SlideVector; the period is
		// π seconds at the default m_Frequency of 1, and shorter as m_Frequency grows.
		transform.localPosition = Vector3.Lerp (m_OriginalPosition, m_OriginalPosition + m_SlideVector, Mathf.Sin ((Time.time - m_StartTime) * 2 * m_Frequency) * 0.5f + 0.5f);
	}
	
	void OnDrawGizmosSelected ()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawRay (transform.position, transform.rotation * m_SlideVector);
	}
}
