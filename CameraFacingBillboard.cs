/*
 * Turns this object every frame to face the camera, the main camera if none is assigned, using the
 * camera's up.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{
	public Camera m_Camera;
	public bool m_AxisAligned = true;
	
	void  Start ()
	{
		if (m_Camera == null) {
			m_Camera = Camera.main;	
		}
	}
	
	void  Update ()
	{
		// Axis-aligned mode faces opposite the camera's view direction, so all billboards stay
		// parallel, instead of pointing at the camera's position.
		if (m_AxisAligned) {
			transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.back, m_Camera.transform.rotation * Vector3.up);
		} else {
			transform.LookAt(m_Camera.transform.position, m_Camera.transform.rotation * Vector3.up);
		}
	}
}
