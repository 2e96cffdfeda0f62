/*
 * Orbits the camera around m_Target at m_Distance each physics step, steering with mouse movement
 * on axes built from the target's up, and keeps it looking at the target.
 */
using UnityEngine;

public class CameraOrbit : MonoBehaviour
{
	public Transform m_Target;
	public float m_Distance;
	
	public Transform target {
		get {
			return m_Target;
		}
		set {
			m_Target = value;	
		}
	}

	void  FixedUpdate ()
	{
		if (m_Target == null)
			return;
		
		float mouseX = Input.GetAxis("Mouse X") * 0.1f;
		float mouseY = Input.GetAxis("Mouse Y") * 0.1f; 
		Vector3 targetUp = m_Target.rotation * Vector3.up;
	
		Vector3 currentDirection = (camera.transform.position - m_Target.position).normalized;
		// Mouse X nudges the direction along up × direction, sideways to the target; mouse Y
		// nudges it along the axis perpendicular to that and the direction.
		Vector3 currentPitchAxis = Vector3.Cross(targetUp, currentDirection);
		Vector3 currentYawAxis = Vector3.Cross(currentPitchAxis, currentDirection);
		
		currentDirection += currentYawAxis*mouseY + currentPitchAxis*mouseX;
				
		camera.transform.position = m_Target.position + currentDirection.normalized * m_Distance;
		// Adds one step of target velocity so the camera keeps pace with a moving target; the
		// target needs a rigidbody.
		camera.transform.position += m_Target.rigidbody.velocity * Time.deltaTime;
		camera.transform.LookAt(m_Target, targetUp);
	}
}
