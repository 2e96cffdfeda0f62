/*
 * Moves and rotates the object at set rates scaled by a speed factor, which is set to 1 on moving
 * onstage. Once m_MovementDuration has passed, the factor falls by m_Acceleration per second until
 * it reaches zero, and with the default infinite duration it never falls. The throttle of every
 * child engine flare follows the factor.
 */
using UnityEngine;

public class LeviathanDrift : MonoBehaviour {
	public Vector3 m_Speed;
	public Vector3 m_EulerRotation;
	public float m_Acceleration = 0.5f;
	public float m_MovementDuration = Mathf.Infinity;
	
	private float m_SpeedFactor;
	private float m_StartTime;
	private Component[] m_EngineFlares;
	
	private void Start() {
		m_StartTime = Time.time;
		m_EngineFlares = GetComponentsInChildren(typeof(LeviathanEngineFlare));
	}
	
	private void FixedUpdate() {
		if (m_SpeedFactor > 0) {
			transform.Translate(m_Speed * m_SpeedFactor * Time.deltaTime);
			transform.Rotate(m_EulerRotation * m_SpeedFactor * Time.deltaTime);
			if (Time.time - m_StartTime > m_MovementDuration) {
				m_SpeedFactor -= m_Acceleration * Time.deltaTime;
			}
		}
		else {
			m_SpeedFactor = 0;
		}
		foreach (LeviathanEngineFlare flare in m_EngineFlares) {
			flare.throttle = m_SpeedFactor;
		}
	}
	
	private void OnMoveOffstage() {
		enabled = false;
		m_SpeedFactor = 0;
	}
	
	private void OnMoveOnstage() {
		enabled = true;
		m_StartTime = Time.time;
		m_SpeedFactor = 1;
	}
}
