/*
 * Drives an AI ship's rigidbody. Once the ship moves onstage, a coroutine picks a new target every
 * five to five and a half seconds. Each physics step aims the primary turrets at that target,
 * steers toward it and thrusts to hold a range band. Trigger callbacks keep a list of overlapping
 * navigation-zone colliders from other objects, and every step pushes the ship away from each zone
 * still alive.
 */
using UnityEngine;
using System.Collections;

public class Frigate : MonoBehaviour {
	public Combatant m_Target;
	public float m_SteeringTorque = 1000.0f;
	public float m_InitialDelayBeforeMoving = 2.0f;
	public TurretGimbal[] m_PrimaryTurrets;
	
	protected Combatant m_Combatant;
	
	private ArrayList m_OverlappingNavigationZones = new ArrayList();
	
	private void Start() {
		m_Combatant = Combatant.Get(this);
		m_Combatant.AddToRadar();
	}
	
	private void FixedUpdate() {
		if (m_Target) {
			foreach (TurretGimbal turret in m_PrimaryTurrets) {
				turret.target = m_Target;
			}
			Vector3 displacementToTarget = (m_Target.transform.position - transform.position);
			float distanceToTarget = displacementToTarget.magnitude;
			TurnTowardsWorldPoint(displacementToTarget);
			// Range band: beyond 300 units thrust forward, inside 100 thrust back, and in between
			// push sideways and up rather than holding still. At 200 units, for example, the local
			// force is (1000, 300, 0).
			if (distanceToTarget > 300) {
				rigidbody.AddRelativeForce(0, 0, 900);
			}
			else if (distanceToTarget < 100) {
				rigidbody.AddRelativeForce(0, 0, -700);
			}
			else {
				rigidbody.AddRelativeForce(1000, 300, 0);
			}
		}
		// ToArray copies the list, so dead zones can be removed while it is being looped over.
		foreach (Collider navigationZone in m_OverlappingNavigationZones.ToArray()) {
			// A zone destroyed while overlapping sends no exit, so it is dropped here.
			if (!navigationZone) {
				m_OverlappingNavigationZones.Remove(navigationZone);
				continue;
			}
			Vector3 escapeVector = Navigation.GetEscapeVectorForNavigationZone(transform.position, navigationZone);
			rigidbody.AddForce(escapeVector.normalized * 300);			
		}
	}

	private void OnTriggerEnter(Collider other) {
		// Zones in the ship's own hierarchy are ignored, so the ship is never pushed away from
		// itself.
		if (other.tag == "Navigation Zone" && other.transform.root != transform.root) {
			m_OverlappingNavigationZones.Add(other);
		}
	}
	
	private void OnTriggerExit(Collider other) {
		if (other.tag == "Navigation Zone" && other.transform.root != transform.root) {
			m_OverlappingNavigationZones.Remove(other);
		}
	}
	
	private void OnMoveOffstage() {
		enabled = false;
		StopAllCoroutines();
	}

	private void OnMoveOnstage() {
		enabled = true;
		StartCoroutine("SelectNewTarget");
	}
	
	private IEnumerator SelectNewTarget() {
		yield return new WaitForSeconds(m_InitialDelayBeforeMoving + Random.value * 1.0f);
		while (true) {
			m_Target = m_Combatant.FindBestTarget(transform, 10000.0f, 180);
			yield return new WaitForSeconds(5.0f + Random.value * 0.5f);
		}
	}

	private void TurnTowardsWorldPoint(Vector3 point) {
		Vector3 pointInLocalSpace = transform.InverseTransformDirection(point);
		// Atan2 of the local direction gives the yaw and pitch angles in radians. Clamping to ±1
		// caps the torque once the target is more than about 57 degrees off-axis, and the pitch
		// torque is negated so the nose turns toward a target above.
		float horizontalCommand = Mathf.Atan2(pointInLocalSpace.x, pointInLocalSpace.z);
		float verticalCommand = Mathf.Atan2(pointInLocalSpace.y, pointInLocalSpace.z);
		
		rigidbody.AddRelativeTorque(0, Mathf.Clamp(horizontalCommand, -1.0f, 1.0f) * m_SteeringTorque, 0);
		rigidbody.AddRelativeTorque(Mathf.Clamp(verticalCommand, -1.0f, 1.0f) * -m_SteeringTorque, 0, 0);
	}
}
