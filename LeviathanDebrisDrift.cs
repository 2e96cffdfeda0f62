/*
 * Each physics step pushes a debris rigidbody with a constant force and a constant random torque.
 * The force is the prevailing direction plus the global drift and a random offset fixed at start.
 */
using UnityEngine;

public class LeviathanDebrisDrift : MonoBehaviour {
	public Vector3 m_PrevailingDirection;
	public float m_PositionDriftMagnitude = 1.0f;
	public float m_RotationDriftMagnitude = 1.0f;
	
	private Vector3 m_RandomDirection;
	private Quaternion m_RandomRotation;
	
	private void Start() {
		m_RandomDirection = Random.insideUnitSphere * m_PositionDriftMagnitude;
		m_RandomRotation = Quaternion.AxisAngle(Random.onUnitSphere, Random.value * m_RotationDriftMagnitude);
	}
	
	private void FixedUpdate() {
		rigidbody.AddForce(m_PrevailingDirection + m_RandomDirection + GlobalControls.globalDrift);
		rigidbody.AddTorque(m_RandomRotation * Vector3.forward * m_RotationDriftMagnitude);
	}
}
