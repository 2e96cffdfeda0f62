/*
 * Turns the player's mouse, axis and button input into fighter controls and squadron orders, and
 * feeds the radar with targets and hits. Start caches the shared radar, registers this object as
 * the player and starts Think. Think repeats every 0.05 seconds: it sends orders, steers, fires,
 * then picks the best target ahead and applies aim assist. The bullet callbacks read and write the
 * same radar.
 */
using UnityEngine;
using System.Collections;

public class PilotPlayer : Pilot {

	/////////////////////////
	// INSTANCE VARIABLES //
	//////////////////////// 

	private Radar			m_Radar;
	
	/// <summary>
	/// Mouse steering carried between ticks; a value larger than 0.5 is held until new mouse motion
	/// larger than 0.1 replaces it.
	/// </summary>
	private float			m_DeltaX;
	private float			m_DeltaY;

	/// <summary>
	/// Latches that make each press of Engage or Recall send one order; they clear only when the
	/// button is released.
	/// </summary>
	private bool			m_EngagePressed;
	private bool			m_RecallPressed;

	/////////////////////////
	// COROUTINES //
	//////////////////////// 

	private void Start () {
		m_Radar = GlobalControls.radar;
		GlobalControls.player = gameObject;
		StartCoroutine("Think");
	}

	private IEnumerator Launch () {
		fighter.throttle = 1;
		yield return new WaitForSeconds(1);
	}

	private IEnumerator Think () {
		while (true) {

			if (m_Combatant.squadron != null) {

				if (!m_EngagePressed && Input.GetButton("Engage")) {

					GlobalControls.narrator.AddMessage(m_Combatant.displayName + ": squadron, engage priority targets", Narrator.Style.Status);
					m_Combatant.squadron.OrderToEngage();
					m_EngagePressed = true;
				} 
				if (!m_RecallPressed && Input.GetButton("Recall")) {

					GlobalControls.narrator.AddMessage(m_Combatant.displayName + ": squadron, recall", Narrator.Style.Status);
					m_Combatant.squadron.OrderToReturn();
					m_RecallPressed = true;
				}

			}
		
			if (!Input.GetButton("Engage")) m_EngagePressed = false;
			if (!Input.GetButton("Recall")) m_RecallPressed = false;
		
			if (fighter == null) fighter = this.GetComponent(typeof(Fighter)) as Fighter;
		
			float mouseAxisX = Input.GetAxis("Mouse X");
			float mouseAxisY = Input.GetAxis("Mouse Y");

			// With m_DeltaX at 0.8, a mouse reading of 0.05 keeps 0.8 and a reading of 0.3
			// replaces it; at or below 0.5 the delta simply follows the mouse.
			if (Mathf.Abs(m_DeltaX) > 0.5f) {
				if (Mathf.Abs(mouseAxisX) > 0.1f) {
					m_DeltaX = mouseAxisX;
				}
			} else m_DeltaX = mouseAxisX;
			if (Mathf.Abs(m_DeltaY) > 0.5f) {
				if (Mathf.Abs(mouseAxisY) > 0.1f) {
					m_DeltaY = mouseAxisY;
			
				}
			} else m_DeltaY = mouseAxisY;

			float conventionalAxisY = Input.GetAxis("Pitch");
			float conventionalAxisX = Input.GetAxis("Yaw");

			// Any conventional axis input larger than 0.1 drops the held mouse delta on that axis.
			if (Mathf.Abs(conventionalAxisY) > 0.1f) {
				m_DeltaY = 0;
			}

			if (Mathf.Abs(conventionalAxisX) > 0.1f) {
				m_DeltaX = 0;
			}

			// Cubic mouse response on top of the conventional axes
			fighter.yokePitch = Mathf.Clamp(conventionalAxisY + m_DeltaY * m_DeltaY * m_DeltaY, -1, 1)
				* (GlobalControls.invertYAxis ? -1.0f : 1.0f);
			// A delta of 0.5 adds only 0.125, so small mouse motions stay gentle, while a delta of
			// ±1 adds ±1 before the clamp.
			fighter.yokeYaw = Mathf.Clamp(conventionalAxisX + m_DeltaX * m_DeltaX * m_DeltaX, -1, 1);
			
			fighter.yokeRoll = Input.GetAxis("Roll");
			fighter.throttle = Input.GetAxis("Speed");
		
			fighter.primaryTrigger = Input.GetButton("Fire1");
			fighter.secondaryTrigger = Input.GetButton("Fire2");

			// ACQUIRE A NEW TARGET AND UPDATE RADAR

			Combatant newTarget = m_Combatant.FindBestTarget(transform.position, transform.rotation * Vector3.forward, 10000, 10.0f);
			// The lock display and attackingTarget are reset every tick and set again only when
			// aim assist engages below.
			GlobalControls.statusOverlay.LockChange(false);

			GunScheduler gunScheduler = fighter.GunScheduler(1);
			// Ammunition kind 1 is the default; it becomes 0 only for a visible target whose
			// subsystem, turret and objective types are all zero.
			gunScheduler.ammunitionKind = 1;

			m_Combatant.attackingTarget = null;

			if (newTarget) {

				Vector3 difference = newTarget.transform.position - transform.position;
				float distance = difference.magnitude;
				difference = difference.normalized;
			
				float gunRange = fighter.GunScheduler(0).maxRange;
				// Falls from 1 at point blank to 0 at gun range: with a range of 200 and a target
				// 50 away it is 0.75, so the assist cone is 22.5 degrees.
				float leadProbabilityFactor = Mathf.Clamp01((gunRange - distance) / gunRange);
			
				// If we have a new target
				// and it's close enough to the edge of the screen
				if (newTarget.IsVisible(transform.position, difference, 500)) {
					m_Radar.target = newTarget;

					// Hack: we have to know if we need to fire a missile or not
					
					if (newTarget.targetType.subsystem == 0 
					    && newTarget.targetType.turret == 0 
					    && newTarget.targetType.objective == 0) {
						fighter.GunScheduler(1).ammunitionKind = 0;
					}


					// aim assist
					if (fighter.primaryTrigger) {
						if (transform.rigidbody.velocity.magnitude < 20) {
							// Calculate how far off we are from aiming at them
							float offAngle = Vector3.Angle(transform.rotation * Vector3.forward, difference);
							if (offAngle < 30 * leadProbabilityFactor) {
								// corrective torque towards the target
								Vector3 cross = Vector3.Cross(transform.rotation * Vector3.forward, difference);
								// The cross product lies on the turning axis and its size is the
								// sine of the error, so scaling it by the angle makes the pull
								// grow as the aim drifts.
								transform.rigidbody.AddTorque(cross * offAngle * 0.8f);
								GlobalControls.statusOverlay.LockChange(true);
								m_Combatant.attackingTarget = newTarget;
							}
						}
					}
				}
			}

		
			yield return new WaitForSeconds(0.05f);
		}
	}

	private void OnGunFired (Bullet bullet) {
		// Bullets get the radar target's transform only when a radar target exists.
		if (m_Radar != null && m_Radar.target != null) bullet.target = m_Radar.target.transform;
	}

	private void OnSuccessfulShot (Collider victim) {
		// Figure out what the base ship was
		Combatant hit = Combatant.Get(victim.gameObject);
		if (hit && hit.faction != Combatant.Faction.Friendly) {
			// Hits on plain ships set lastHitTarget; other hits record the struck Destructible's
			// transform if it is not invulnerable.
			if (hit.targetType.subsystem == 0 
			    && hit.targetType.objective == 0) {
				m_Radar.lastHitTarget = hit;
			} else { // Sub- and turret-damage don't seem to count
				// Or it's a big objective like a jump gate
				Destructible target = victim.GetComponent(typeof(Destructible)) as Destructible;
				if (target != null && !target.isInvulnerable) {
					m_Radar.lastHitObjective = target.transform;
				}
			}
		}
	}
}
