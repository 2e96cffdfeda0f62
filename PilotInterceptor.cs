using UnityEngine;
using System.Collections;

/// <summary>
/// The AI of a dogfighter.
/// 
/// Basically, the plane will 
/// find a target, attack it, then defend itself
/// if new threats arrive.
/// </summary>

public class PilotInterceptor : Pilot {

	/////////////////////////
	// PUBLIC MEMBERS //
	//////////////////////// 

	public Combatant						m_Target;
	public Waypoint						m_Waypoint;

	public enum Action {
		Launching, 
		GoToWaypoint, 
		Advance, 
		Attack,
		Flank,
		Retreat, 
		Escort,
		ConsiderSituation,
		Circle
	};

	public Action action {
		get {
			return m_Action;
		}
		set {
			m_Action = value;
		}
	}

	public Waypoint waypoint {
		get {
			return m_Waypoint;
		}
		set {
			m_Waypoint = value;
		}
	}

	/////////////////////////
	// SCRIPT INITIALIZATION //
	//////////////////////// 

	private void Start () {
		// Start routines
		StartCoroutine("Think");
		StartCoroutine("SelectNewTarget");
	}
	
	/////////////////////////
	// ROUTINES //
	//////////////////////// 

	// DESIRES = m_Action, m_TacticalPoint --> Inputs
	
	// Every kThinkDelay seconds we go through an AI think cycle, which will go ahead and update our desires
	// (m_Action and m_TacticalPoint).

	private const float kThinkDelay = 0.05f;
	/// <summary>
	/// Runs every 0.05 s for the life of the component. Each pass first clears both triggers and
	/// re-aims at m_TacticalPoint, so fire and steering last only for the pass that sets them.
	/// </summary>
	private IEnumerator Think () {

		while (true) {

			m_Combatant.m_DebugAIStateIndex = (int)m_Action;

			if (m_Combatant.leader != null) {
				// Drifting more than 300 units from the leader overrides any other action and
				// switches to Escort on every pass until the fighter is back within range.
				if ((m_Combatant.leader.transform.position - transform.position).magnitude > 300) { 
					NewAction(Action.Escort);
				}
			}

			// forward and toPoint are taken before the switch, so Attack measures aim error
			// against the tactical point of the previous pass, not the target position set below.
			Vector3 forward = transform.rotation * Vector3.forward;
			Vector3 toPoint = m_TacticalPoint - transform.position;

			// UPDATE INPUTS

			if (m_Action != Action.Launching) 
				TurnTowardsWorldPoint(m_TacticalPoint);
			fighter.primaryTrigger = false;
			fighter.secondaryTrigger = false;
			
			// With threats disabled, every action except Circle is replaced by Circle each pass,
			// and nothing in this loop leaves Circle.
			if (m_Action != Action.Circle && !(GlobalControls.threatEnabled)) {
				NewAction(Action.Circle);
			}

			// ACTION HANDLING

			switch (m_Action) {

			// THINKING
			case Action.ConsiderSituation: 

				// Find a new target
				if (m_Target) {
					if (m_Combatant.leader != null && (m_Target.transform.position - transform.position).magnitude > 200)
						NewAction(Action.Escort);
					else 
						NewAction(Action.Advance);
				} else { 
					m_Target = m_Combatant.FindBestTarget(transform.position, 1000);
					if (m_Target) {
						if (m_Combatant.leader != null && (m_Target.transform.position - transform.position).magnitude > 200)
							NewAction(Action.Escort);
						else 
							NewAction(Action.Advance);
					} else NewAction(Action.Circle);
				}
				// ConsiderSituation always calls NewAction before this line. Clearing the flag
				// here means the next action does not see m_NewAction set on its first pass.
				m_NewAction = false;
				break;

			// LAUNCHING
			case Action.Launching:

				// Only the first Launching pass records the launch time; the 4 s and 1 s timeouts
				// below count from it.
				if (m_NewAction) m_LaunchTime = Time.time;
				if (m_Waypoint) {

					m_TacticalPoint = m_Waypoint.transform.position;
					m_ChosenVector = (m_TacticalPoint - transform.position).normalized;
					// Reaching within 20 units of a waypoint moves to the next one. With no next
					// waypoint the fighter advances on its target.
					if (IsInRangeOfTacticalPoint(20)) {
						m_Waypoint = m_Waypoint.next;
						if (!m_Waypoint) {
							NewAction(Action.Advance);
						} else {
							m_TacticalPoint = m_Waypoint.transform.position;
							NewAction(Action.GoToWaypoint);
						}
						break;
					} else if (Time.time - m_LaunchTime > 4.0f) {
						NewAction(Action.Advance);
						break;
					}

				} else {

					if (m_NewAction) {
						m_ChosenVector = transform.rotation * Vector3.forward;
						m_TacticalPoint = transform.position + m_ChosenVector * 50;
					}
					if (Time.time - m_LaunchTime > 1.0f) {
						NewAction(Action.ConsiderSituation);
						break;
					}

				}

				fighter.throttle = 1;
				m_NewAction = false;
				break;

			// GO TO WAYPOINT
			case Action.GoToWaypoint:
				// The waypoint counts as passed once the point 10 units ahead along m_ChosenVector
				// is beyond it, so an overshoot still advances without coming within range.
				if (IsBeyondTacticalPlane(10)) {
					m_Waypoint = m_Waypoint.next;
					if (!m_Waypoint) {
						NewAction(Action.Advance);
					} else {
						m_TacticalPoint = m_Waypoint.transform.position;
						NewAction(Action.GoToWaypoint);
					}
					break;
				} else AdjustSpeedToFlyToWorldPoint(m_TacticalPoint, true);
				m_NewAction = false;
				break;
			
			// CIRCLING
			case Action.Circle: 

				fighter.yokeYaw = 1.0f;
				fighter.yokePitch = 0.2f;
				fighter.yokeRoll = 0.5f;
				fighter.throttle = 0;

				m_NewAction = false;

				break;

			// ADVANCE TO TARGET
			case Action.Advance: 

				if (m_Target == null) {
					NewAction(Action.ConsiderSituation);
					break;
				} else {
				
				m_TacticalPoint = m_Target.transform.position;
				fighter.throttle = 1;
				if (IsInRangeOfTacticalPoint(50)) {
					NewAction(Action.Attack);
					break;
				}

				}
				m_NewAction = false;

				break;
			
			// ATTACKING
			case Action.Attack:

				if (m_Target == null) {
					// COMPLETED THE ATTACK

					NewAction(Action.ConsiderSituation);

					break;
				}

				m_TacticalPoint = m_Target.transform.position;
				// Input:	yoke, throttle, weapons fire, engine trail
				// Output:	steering, weapons fire, engine trail
				
				// YOKE
				
				// We need to calculate the current angle between intended NOSE firing vector
				// and the target
				
				float aimError = Mathf.Acos(Vector3.Dot(forward, toPoint.normalized));
				
				// Fire a missile? At a small probability
				if (Random.value <= m_MissileFiringProbability * kThinkDelay &&
						aimError < 0.2f) {
					fighter.secondaryTrigger = true;
				}
				
				GunScheduler gunScheduler = fighter.GunScheduler(0);
				
				if (gunScheduler) {
					// Fire the bullets if it is almost going to hit
					// and if it is close enough
					fighter.primaryTrigger = (aimError < 0.1f) &&
						((m_Target.transform.position - transform.position).magnitude <
						 gunScheduler.maxRange);
				}
			
				// Full reverse throttle during the attack run. The run ends in Retreat once the
				// fighter passes 15 units beyond the target plane.
				fighter.throttle = -1;
				
				if (IsBeyondTacticalPlane(15)) {
					NewAction(Action.Retreat);
					break;
				}
				
				m_NewAction = false;
				
				break;		

			case Action.Flank: {

				if (m_Target == null) {
					// COMPLETED THE ATTACK
					NewAction(Action.ConsiderSituation);
					break;
				}; if (m_NewAction) {
					// Choose a tactical point off the side or from the head of the target
					
					// i.e., either up or out from the target
					
					Vector3 a = m_Target.transform.rotation * Vector3.up;
					Vector3 b = m_Target.transform.rotation * Vector3.right;
					
					// Each offset is 3 to 8 units with a random sign, on the target's own up and
					// right axes. For example, 5 up and -4 right gives a point about 6.4 units off
					// the target.
					a *= Random.Range(3.0f, 8.0f) * (Random.value > 0.5f ? 1.0f : -1.0f);
					b *= Random.Range(3.0f, 8.0f) * (Random.value > 0.5f ? 1.0f : -1.0f);
					
					m_TacticalPoint = m_Target.transform.position + a + b;
					m_ChosenVector = (m_TacticalPoint - transform.position).normalized;
				}; 
				
				fighter.throttle = 0;
				
				if (IsBeyondTacticalPlane(3)) {
					NewAction(Action.Advance);
					break;
				}
				m_NewAction = false;
				break;
			}

			// RETREAT AFTER ATTACK
			case Action.Retreat: {

				if (m_Target == null) {
					// COMPLETED THE ATTACK
					NewAction(Action.ConsiderSituation);

					break;
				} if (m_NewAction) {
					// BACKOFF A SHORT DISTANCE
					m_TacticalPoint = m_Target.transform.position + Random.onUnitSphere * Random.Range(20.0f, 40.0f);
				}

				fighter.throttle = 1;
				
				// WHEN TACTICAL BELTWAY IS PASSED
				if (IsBeyondTacticalPlane(3)) {
					NewAction(Action.Advance);
					break;
				}
			
				m_NewAction = false;
			
				break;
			}

			// ESCORTING FRIENDLY SHIP
			case Action.Escort: {

				Combatant leader = m_Combatant.leader;
				
				if (leader != null) {
					
					// Calculate the position right where the parent ship is located
					Vector3 positionRelativeToShip = m_Combatant.squadron.PositionForMember(m_Combatant);
					// Adding the leader's velocity (units per second) aims about one second ahead
					// of the formation slot, so the follower does not trail behind it.
					m_TacticalPoint = leader.transform.position + leader.transform.rotation * positionRelativeToShip + leader.rigidbody.velocity;
					
					// Get the orientation and distance from there
					Vector3 vectorToTarget = m_TacticalPoint - transform.position;
					float distanceToTarget = vectorToTarget.magnitude;
					
					// Throttle such that we line up our position
					AdjustSpeedToFlyToWorldPoint(m_TacticalPoint, true);

					// Match heading as well
					if (distanceToTarget < 30) {

						fighter.throttle = 0;

						// Roll to match orientation of "up" vector
						Vector3 targetUpVector = leader.transform.rotation * Vector3.up;
						Vector3 relativeUpVector = transform.InverseTransformDirection(targetUpVector);
						// Gives the signed roll angle between our up vector and the leader's. The
						// clamp keeps the yoke within -1..1.
						float correctiveRoll = Mathf.Atan2(relativeUpVector.x, relativeUpVector.y);
						fighter.yokeRoll = Mathf.Clamp(correctiveRoll, -1.0f, 1.0f);

					}

				} else {

					NewAction(Action.ConsiderSituation);
					break;

				}
				
				m_NewAction = false;
				
				break;
			
			}
				
			}

			if (m_DumpDebuggingInformation) {
				string[] names = System.Enum.GetNames(typeof(Action));
				System.Console.WriteLine("m_Action == {0}, m_TacticalPoint == {1}", names[(int)m_Action], m_TacticalPoint);
			}

			yield return new WaitForSeconds(kThinkDelay);

		}
	}

	public bool					m_DumpDebuggingInformation;
	
	private void OnCollisionEnter () {
		// A collision during launch is ignored so ships leaving the bay are not thrown out of the
		// launch sequence.
		if (m_Action != Action.Launching) {
			NewAction(Action.Retreat);
		}
	}

	private void OnBulletHit (Bullet bullet) {

		// While escorting, hits never change the target. Otherwise the shooter is taken only when
		// it is hostile and poses more threat than the current target.
		if (m_Action != Action.Escort) {
			if (bullet.creator) {
				Combatant newTargetCandidate = bullet.creator.gameObject.GetComponent(typeof(Combatant)) as Combatant;
				if (newTargetCandidate != null && m_Combatant.IsHostileTo(newTargetCandidate)) {
					if (m_Target == null || m_Combatant.ThreatFrom(newTargetCandidate) > m_Combatant.ThreatFrom(m_Target)) {
						m_Target = newTargetCandidate;
						NewAction(Action.Flank);
					}
				}
			}
		
		}

	}

	private void OnDestroyed () {
		if (launchController) {
			// Talk back to the factory
			launchController.ShipLost();
		}
	}

	private void OnOrderToEngage () {
		NewAction(Action.Advance);
	}

	private void OnOrderToReturn () {	
		NewAction(Action.Escort);
	}

	private float m_LaunchTime;

	/// <summary>
	/// Re-evaluates targets about every 2 to 2.1 s. The random jitter spreads the checks of many
	/// fighters over different frames.
	/// </summary>
	private IEnumerator SelectNewTarget () {
		while (true) {

			if (m_Action != Action.Launching) {
				// Are there any concerning ships within range?
				Combatant target = m_Combatant.FindBestTarget(transform, 1000, 180);
				if ((m_Target != null) && (target != null)) {
					// Compare it to the current target
					// Is it closer?
					float distance0 = (m_Target.transform.position - transform.position).magnitude;
					float distance1 = (target.transform.position - transform.position).magnitude;
					if (distance1 < distance0) {
						m_Target = target;
						m_Combatant.attackingTarget = m_Target; // For display purposes
					}
				} else if (m_Combatant.leader) {
					NewAction(Action.Escort);
				} else if (target) {
					m_Target = target;
					m_Combatant.attackingTarget = m_Target;
				}
			}

			yield return new WaitForSeconds(2.0f + Random.value * 0.1f);
		}
	}
	
	private void TurnTowardsWorldPoint (Vector3 point) {
		Vector3 relativeStop = transform.InverseTransformDirection(point - transform.position);
		// Atan2 against the local forward axis gives angles in radians. The clamp means that
		// beyond about 57 degrees the yoke is at full deflection.
		float sideRelative = Mathf.Atan2(relativeStop.x, relativeStop.z);
		float topRelative = Mathf.Atan2(relativeStop.y, relativeStop.z);
		fighter.yokeYaw = Mathf.Clamp(sideRelative, -1.0f, 1.0f);
		fighter.yokePitch = Mathf.Clamp(topRelative, -1.0f, 1.0f);
	}

	private void AdjustSpeedToFlyToWorldPoint (Vector3 point, bool fast) {
		// The direction is not normalized, so this is distance times cosine. Reverse throttle
		// applies only when the point is behind the fighter or within about 0.3 units of its
		// forward plane.
		float alignedness = Vector3.Dot(transform.rotation * Vector3.forward, 
			                                point - transform.position);
		if (alignedness < 0.3f) {
			fighter.throttle = -1;
		} else if (fast) {
			fighter.throttle = 1;
		} else {
			fighter.throttle = 0;
		}
	}

	/// <summary>
	/// Records the direction to the current tactical point and raises m_NewAction. The point may be
	/// replaced on the new action's first pass, so later plane tests use this direction from the
	/// old point; Flank takes the direction to its new point.
	/// </summary>
	private void NewAction(Action newAction) {
		m_Action = newAction;
		m_NewAction = true;
		m_ChosenVector = (m_TacticalPoint - transform.position).normalized;

		if (m_DumpDebuggingInformation) {
			string[] names = System.Enum.GetNames(typeof(Action));
			System.Console.WriteLine("NewAction(" + names[(int)m_Action] + ")");
		}
	}

	/////////////////////////
	// ACTION ROUTINES //
	//////////////////////// 
	
	private void Escort (Combatant leader) {

	}

	/////////////////////////
	// ACTION VARIABLES //
	//////////////////////// 
	
	public Action				m_Action = Action.Advance;
	private bool				m_NewAction = true;

	/////////////////////////
	// ACTION HELPERS //
	//////////////////////// 

	private bool IsInRangeOfTacticalPoint (float range) {
		return ((m_TacticalPoint - transform.position).magnitude < range);
	}

	private bool IsBeyondTacticalPlane (float range) {
		// True once the point range units ahead along m_ChosenVector lies past the plane through
		// m_TacticalPoint that is perpendicular to that direction.
		Vector3 relative = (transform.position + m_ChosenVector * range) - m_TacticalPoint;
		return (Vector3.Dot(m_ChosenVector, relative.normalized) > 0);
	}

	/////////////////////////
	// DIRECTOR VARIABLES //
	//////////////////////// 

	private Vector3				m_TacticalPoint = Vector3.zero;
	
	public float				m_MissileFiringProbability = 0.1f;
	private Vector3				m_ChosenVector = Vector3.zero;
	
	/////////////////////////
	// GIZMOS //
	//////////////////////// 

	private void OnDrawGizmosSelected() {
		Gizmos.DrawIcon(m_TacticalPoint, "Tactical Point.psd");
		switch (m_Action) {

		case Action.Advance: 
			Gizmos.color = Color.green;
			break;
	
		case Action.Attack: 
			Gizmos.color = Color.red;
			break;

		case Action.Flank:
			Gizmos.color = Color.blue;
			break;

		case Action.Retreat:
			Gizmos.color = Color.yellow;
			break;

		default:
			Gizmos.color = Color.grey;
			break;

		}

		Gizmos.DrawLine(transform.position, m_TacticalPoint);
	}
} // PilotInterceptor
