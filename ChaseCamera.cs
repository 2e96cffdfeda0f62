/*
 * Drives the camera each physics step through a swappable mode delegate. Chase mode eases the
 * camera toward an offset in the target's frame and aims at a target-relative point; reverse mode
 * does the same with the offset mirrored front to back. Start installs chase mode, so FixedUpdate
 * relies on Start having run.
 */
using UnityEngine;

public class ChaseCamera : MonoBehaviour
{
	public float m_NormalisationFactor = 0.1f;
	public Transform m_Target;
	public Vector3 m_LocalOffset;
	public Vector3 m_TargetOffset;
	public bool m_UseTargetUpVector = true;
	
	delegate void CameraMode ();
	/// <summary>
	/// Null until Start assigns it.
	/// </summary>
	CameraMode m_CameraMode;
	bool m_IsChaseModeReversed;
	
	public Transform target {
		get {
			return m_Target;
		}
		set {
			m_Target = value;
		}
	}
	
	public Vector3 localOffset {
		get {
			return m_LocalOffset;
		}
		set {
			m_LocalOffset = value;
		}
	}
	
	public Vector3 targetOffset {
		get {
			return m_TargetOffset;
		}
		set {
			m_TargetOffset = value;
		}
	}
	
	public bool useTargetUpVector {
		get {
			return m_UseTargetUpVector;
		}
		set {
			m_UseTargetUpVector = value;
		}
	}
	
	public bool isChaseModeReversed {
		get {
			return m_IsChaseModeReversed;
		}
	}
	
	void  Start ()
	{
		m_CameraMode = new CameraMode(ChaseMode);	
	}
	
	void FixedUpdate ()
	{
		m_CameraMode();
	}
	
	void OnDrawGizmos ()
	{
		Gizmos.color = Color.red;	
		
		if (m_Target) {
			// Draws the line from the camera's goal position to its aim point.
			Gizmos.DrawLine(m_Target.position + m_Target.rotation*m_LocalOffset,
				m_Target.position + m_Target.rotation*m_TargetOffset);
		}
	}
	
	void ChaseMode ()
	{
		if (m_Target) {
			// Aiming first fixes the view direction. The rotation below keeps it but takes the
			// target's up, so the camera rolls with the target, unless m_UseTargetUpVector is off.
			camera.transform.LookAt(m_Target.position + m_Target.rotation * m_TargetOffset);
			
			Vector3 targetLocalOffset = m_Target.rotation*m_LocalOffset;
			Vector3 difference = m_Target.position + targetLocalOffset - camera.transform.position;
			
			// Moves a fixed fraction of the remaining gap each step: factor 0.1 and a gap of 10
			// move 1, then 0.9, easing in without fully arriving.
			camera.transform.position += difference * m_NormalisationFactor;
			
			if (m_UseTargetUpVector)
				camera.transform.rotation = Quaternion.LookRotation(camera.transform.rotation * Vector3.forward, m_Target.rotation * Vector3.up);
		}
	}
	
	void ReverseChaseMode ()
	{
		if (m_Target) {			
			// Negating z puts the camera on the target's other side: (0, 1, -1.5) becomes (0, 1,
			// 1.5).
			Vector3 reverseLocalOffset = new Vector3(m_LocalOffset.x, m_LocalOffset.y, -m_LocalOffset.z);
			camera.transform.LookAt(m_Target.position + m_Target.rotation * m_TargetOffset);
			
			Vector3 targetLocalOffset = m_Target.rotation*reverseLocalOffset;
			Vector3 difference = m_Target.position + targetLocalOffset - camera.transform.position;
			
			camera.transform.position += difference * m_NormalisationFactor;
			
			// The else branch rebuilds the rotation from its own forward and up, leaving the
			// LookAt result as it was.
			if (m_UseTargetUpVector)
				camera.transform.rotation = Quaternion.LookRotation(camera.transform.rotation * Vector3.forward, m_Target.rotation * Vector3.up);
			else
				camera.transform.rotation = Quaternion.LookRotation(camera.transform.rotation * Vector3.forward, camera.transform.rotation * Vector3.up);
		}
	}

	public void ToggleChaseRearView ()
	{
		m_IsChaseModeReversed = !m_IsChaseModeReversed;
		m_CameraMode = m_IsChaseModeReversed ? new CameraMode (ReverseChaseMode) : new CameraMode (ChaseMode);
	}

	public void SetChaseMode ()
	{
		// m_IsChaseModeReversed is left unchanged, so isChaseModeReversed can still read true
		// here, and the next toggle then picks chase mode.
		m_CameraMode = new CameraMode (ChaseMode);	
	}
}
