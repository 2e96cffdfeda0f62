/*
 * Moves an object without physics: each fixed step adds m_Velocity to the position, then
 * multiplies it by m_Drag.
 */
using UnityEngine;

public class Mover : MonoBehaviour
{
	public Vector3 m_Velocity;
	public float m_Drag = 1;

	public Vector3 velocity
	{
		get { return m_Velocity; }
		set { m_Velocity = value; }
	}

	public float drag
	{
		get { return m_Drag; }
		set { m_Drag = value; }
	}

	void FixedUpdate ()
	{
		transform.position += m_Velocity;
		// Drag is a per-step multiplier, so 1 keeps speed and 0.9 loses a tenth of it each step.
		m_Velocity *= m_Drag;
	}

	public void AddForce (Vector3 force)
	{
		m_Velocity += force;
	}

	public void AddRelativeForce (Vector3 force)
	{
		m_Velocity += transform.rotation * force;
	}
}
