using UnityEngine;

public class PilotMenuCircle : MonoBehaviour
{
	void Start ()
	{
		m_Fighter = (Fighter) GetComponent (typeof (Fighter));
		// The chosen vector fixes the normal of the plane through the tactical point that the
		// fighter must cross.
		m_TacticalPoint = m_Waypoint.transform.position;
		m_ChosenVector = (m_TacticalPoint - transform.position).normalized;
	}

	void Update ()
	{
		// The target follows the current waypoint every frame, so a moving waypoint is tracked.
		m_TacticalPoint = m_Waypoint.transform.position;
		Vector3 point = m_TacticalPoint - transform.position;

		TurnTowardsWorldPoint (point);

		if (IsBeyondTacticalPlane (m_Offset))
		{
			// Cut to next point
			m_Waypoint = m_Waypoint.next;
			m_TacticalPoint = m_Waypoint.transform.position;
			m_ChosenVector = (m_TacticalPoint - transform.position).normalized;
		}

		AdjustSpeedToFlyToWorldPoint (m_TacticalPoint, m_AllowFast);
	}

	private void TurnTowardsWorldPoint (Vector3 point)
	{
		// yaw = +x, pitch = +y, roll = +z
		Vector3 alignedPoint;
		float yaw;
		float pitch;
		
		// The point, in the player's coordinate frame
		alignedPoint = transform.InverseTransformDirection (point);
		
		// Yaw from point.x, pitch from point.y, both against point.z
		yaw = Mathf.Atan2 (alignedPoint.x, alignedPoint.z);
		pitch = Mathf.Atan2 (alignedPoint.y, alignedPoint.z);
		
		// Limit the deflection of the yoke in yaw and pitch
		m_Fighter.yokeYaw = Mathf.Clamp (yaw, -m_YokeDeflection, m_YokeDeflection);
		m_Fighter.yokePitch = Mathf.Clamp (pitch, -m_YokeDeflection, m_YokeDeflection);
	}
	
	private void AdjustSpeedToFlyToWorldPoint (Vector3 point, bool fast)
	{
		float dot;
		
		// The direction vector is not normalised, so this is forward distance in world units;
		// anything under 0.3 counts as behind and gets full reverse throttle.
		dot = Vector3.Dot (transform.rotation * Vector3.forward, point - transform.position);
		if (dot < 0.3f)
		{
			m_Fighter.throttle = -1;
		}
		else
		{
			if (fast)
			{
				m_Fighter.throttle = 1;
			}
			else
			{
				m_Fighter.throttle = 0;
			}
		}
	}

	private bool IsBeyondTacticalPlane (float range)
	{
		Vector3 evaluationPoint;
		float dot;
		
		// Project the position ahead along the chosen vector then compute a normalised offset from
		// the tactical point; take the dot product with the vector normal to the tactical plane to
		// determine whether we are beyond the tactical plane.
		evaluationPoint = transform.position + m_ChosenVector * range - m_TacticalPoint;
		dot = Vector3.Dot (m_ChosenVector, evaluationPoint.normalized);
		// A positive dot means the look-ahead point lies past the plane through the tactical
		// point.
		return dot > 0;
	}
	
	void OnDrawGizmos ()
	{
		if (m_Waypoint)
		{
			Gizmos.color = Color.blue;
			Gizmos.DrawLine (transform.position, m_Waypoint.transform.position);
		}
	}
	
	private Fighter m_Fighter;
	private Vector3 m_TacticalPoint = Vector3.zero;
	private Vector3 m_ChosenVector = Vector3.zero;
	public Waypoint m_Waypoint;
	public float m_Offset;
	public bool m_AllowFast;
	public float m_YokeDeflection = 1;
}
