using UnityEngine;

public class SpeedFins : MonoBehaviour
{
	public Transform m_LeftFin;			// fins that fold to reduce drag
	public Transform m_RightFin;
	public float m_MinimumAngle;		// angle fins are at when starting
	public float m_MaximumAngle = 90.0f;	// angle fins are at above maximum velocity
	public float m_MinimumSpeed = 15.0f;		// start opening fins here
	public float m_MaximumSpeed = 20.0f;	// ... and finish opening them at this velocity

	float m_SpeedDifference;			// maximum speed minus minimum speed

	void Start( )
	{
		// Quaternion.EulerAngles takes radians, so the degree values set in the inspector are
		// converted once here.
		m_MinimumAngle *= Mathf.Deg2Rad;
		m_MaximumAngle *= Mathf.Deg2Rad;
		// The maximum speed must exceed the minimum, because Update divides by this difference.
		m_SpeedDifference = m_MaximumSpeed - m_MinimumSpeed;
	}

	void Update( )
	{
		// calculate what angle the fins should be at
		float v = Mathf.Clamp( rigidbody.velocity.magnitude - m_MinimumSpeed, 0.0f, m_SpeedDifference ) / m_SpeedDifference;
		float a = (m_MaximumAngle - m_MinimumAngle) * v + m_MinimumAngle;

		// Fins sit at max minus min when slow and reach zero rotation at top speed. The right fin
		// mirrors the left.
		m_LeftFin.localRotation = Quaternion.EulerAngles( 0, m_MaximumAngle-a, 0 );
		m_RightFin.localRotation = Quaternion.EulerAngles( 0, -m_MaximumAngle+a, 0 );
	}
}
