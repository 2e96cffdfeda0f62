/*
 * Steers a gunship each frame through a small state machine: Update picks a tactical point for the
 * current Action and aims the ship at it, while NewAction switches state and records the approach
 * direction. Collisions, bullet hits and a coroutine that re-checks targets about every two
 * seconds change the target or the state from outside Update. The turret, the throttle, the yoke
 * and the triggers on fighter are written each frame from this state.
 */
using UnityEngine;
using System.Collections;

public class PilotGunship : Pilot 
{
	public Combatant m_Target;
	public TurretJointController m_MainTurret;
	private Waypoint m_Waypoint;
	public Action m_Action = Action.Advance;
	
	/// <summary>
	/// Starts true so the first frame of any state runs its setup branch; NewAction sets it again
	/// and each case clears it.
	/// </summary>
	private bool m_NewAction = true;
	private Vector3 m_TacticalPoint = Vector3.zero;
	private Vector3 m_ChosenVector = Vector3.zero;
	
	public enum Action 
	{		
		Launching,
		GoToWaypoint,
		Advance,
		Attack,
		Flank,
		Retreat,
		Escort
	}
	
	public Action action
	{
		get { return m_Action; }
		set { m_Action = value; }
	}
	
	public Waypoint waypoint
	{
		get { return m_Waypoint; }
		set { m_Waypoint = value; }
	}
	
	void Start()
	{
		StartCoroutine("SelectNewTarget");
	}
	
	void Update()
	{
		m_Combatant.m_DebugAIStateIndex = (int)m_Action;
		
		// With no target the ship picks one and returns, so it neither steers nor changes state
		// that frame.
		if (!m_Target)
		{
			m_Target = m_Combatant.FindBestTarget(transform, 1000.0f, 180.0f);
			m_Combatant.attackingTarget = m_Target;
			
			return;
		}
		
		if (m_MainTurret)
		{
			m_MainTurret.target = m_Target;
		}
		
		// The heading is computed from the tactical point before the switch, so a point changed in
		// a case steers the ship from the next frame on.
		Vector3 leadDirection = transform.rotation * Vector3.forward;
		Vector3 vectorToTacticalPoint = m_TacticalPoint - transform.position;
		TurnTowardsWorldPoint(vectorToTacticalPoint);
		
		// Triggers are cleared every frame, and only Attack sets them again, so firing stops as
		// soon as the state changes.
		fighter.primaryTrigger = fighter.secondaryTrigger = false;
		
		switch (m_Action)
		{
			case Action.Launching:
				if (m_NewAction)
				{
					// Needs m_Waypoint to be set before the first Launching frame.
					m_TacticalPoint = m_Waypoint.transform.position;
					m_ChosenVector = (m_TacticalPoint - transform.position).normalized;
				}
				
				// Passes once the point 10 units ahead along m_ChosenVector is past the plane
				// through the tactical point. For example, with the chosen vector along +z and the
				// point at z=100, a ship at z=95 gives 105-100=5, which counts as passed.
				if (IsBeyondTacticalPlane(10.0f))
				{
					m_Waypoint = m_Waypoint.next;
					if (null == m_Waypoint)
					{
						NewAction(Action.Advance);
						break;
					}
					
					m_TacticalPoint = m_Waypoint.transform.position;
					NewAction(PilotGunship.Action.GoToWaypoint);
					break;
				}
				
				fighter.throttle = 1.0f;
				m_NewAction = false;
				break;
			case Action.GoToWaypoint:
				if (IsBeyondTacticalPlane(10.0f))
				{
					m_Waypoint = m_Waypoint.next;
					if (null == m_Waypoint)
					{
						NewAction(Action.Advance);
						break;
					}
					
					m_TacticalPoint = m_Waypoint.transform.position;
					NewAction(PilotGunship.Action.GoToWaypoint);
					break;
				}
				
				AdjustSpeedToFlyToWorldPoint(m_TacticalPoint, true);
				m_NewAction = false;
				break;
			case Action.Advance:
				m_TacticalPoint = m_Target.transform.position;
				fighter.throttle = 1.0f;
				
				if (IsInRangeOfTacticalPoint(50.0f))
				{
					NewAction(Action.Attack);
					break;
				}
				
				m_NewAction = false;
				break;
			case Action.Attack:
				// This direction is square to the line to the old point and to the ship's up. The
				// new point sits that far to the side of the target, so the ship circles it.
				Vector3 flankDirection = Vector3.Cross(vectorToTacticalPoint.normalized, transform.rotation * Vector3.up);
				m_TacticalPoint = m_Target.transform.position + flankDirection * vectorToTacticalPoint.magnitude;
				
				// Angle in radians between the nose and the point. The main gun fires inside 0.1
				// rad, about 5.7 degrees, and the secondary fires at a 0.2% chance per frame
				// inside 0.2 rad.
				float angle = Mathf.Acos(Vector3.Dot(leadDirection, vectorToTacticalPoint.normalized));
				if (Random.value <= 0.002f && angle < 0.200f)
				{
					fighter.secondaryTrigger = true;
				}
				
				fighter.primaryTrigger = angle < 0.1f;
				// Attack has no exit here. Only a collision, a bullet hit or the escort check in
				// the coroutine moves the ship out of it.
				fighter.throttle = -1.0f;
				m_NewAction = false;
				break;
			case Action.Flank:
				if (m_NewAction)
				{
					Vector3 k = Vector3.Cross(leadDirection, vectorToTacticalPoint);
					// This equals -(the part of vectorToTacticalPoint square to the nose), so the
					// flank point lies 50 units from the target on the side away from it.
					Vector3 j = Vector3.Cross(leadDirection, k);
					m_TacticalPoint = m_Target.transform.position + j.normalized * 50.0f;
					m_ChosenVector = (m_TacticalPoint - transform.position).normalized;
				}
				
				fighter.throttle = 0.0f;
				
				if (IsBeyondTacticalPlane(3.0f))
				{
					NewAction(Action.Advance);
					break;
				}
				
				m_NewAction = false;
				break;
			case Action.Retreat:
				if (m_NewAction)
				{
					// A random point 50 to 100 units from the target. The ship returns to Advance
					// once it is within 10 units of it.
					m_TacticalPoint = m_Target.transform.position + Random.onUnitSphere * Random.Range(50.0f, 100.0f);
				}
				
				fighter.throttle = 1.0f;
				
				if (IsInRangeOfTacticalPoint(10.0f))
				{
					NewAction(Action.Advance);
					break;
				}
				
				m_NewAction = false;
				break;
			case Action.Escort:
				Combatant leader = m_Combatant.leader;
				
				if (!leader)
				{
					GameObject leaderObject = GlobalControls.player;
					
					if (leaderObject != null && m_Combatant.squadron != null)
					{
						// Makes the player the squadron leader, then waits a frame before
						// escorting.
						Combatant playerCombatant = (Combatant)leaderObject.GetComponent(typeof(Combatant));
						m_Combatant.squadron.leader = playerCombatant;
						leader = playerCombatant;
					}
					
					break;
				}
				// Aims at a slot offset in the leader's frame, plus one second of the leader's
				// velocity.
				m_TacticalPoint = leader.transform.position + leader.transform.rotation * new Vector3(10.0f, -5.0f, 10.0f) + leader.rigidbody.velocity;
				float distanceToLeader = (leader.transform.position - transform.position).magnitude;
				if (distanceToLeader > 30.0f)
				{
					AdjustSpeedToFlyToWorldPoint(m_TacticalPoint, true);
				}
				else
				{
					fighter.throttle = 0.0f;
					Vector3 leaderUpInLocalSpace = transform.InverseTransformDirection(leader.transform.rotation * Vector3.up); // we want it in local space because we're looking to match roll to that of the leader's ship
					// Zero when both ships are level with each other, so the roll steers toward
					// the leader's bank.
					float rollStick = Mathf.Atan2(leaderUpInLocalSpace.x , leaderUpInLocalSpace.y);
					fighter.yokeRoll = Mathf.Clamp(rollStick, -1.0f, 1.0f);
				}
				break;
		}
	}
	
	void OnCollisionEnter()
	{
		NewAction(Action.Retreat);
	}
	
	void OnBulletHit(Bullet bullet)
	{
		if (bullet.creator)
		{
			Combatant newTarget = (Combatant)bullet.creator.gameObject.GetComponent(typeof(Combatant));
			if (newTarget != null && m_Combatant.IsHostileTo(newTarget))
			{
				m_Target = newTarget;
				NewAction(Action.Flank);
			}
		}
	}
	
	void OnDestroyed()
	{
		if (launchController)
		{
			launchController.ShipLost();
		}
	}
	
	IEnumerator SelectNewTarget()
	{	
		while (enabled)
		{
			Combatant bestTarget = m_Combatant.FindBestTarget(transform, 1000.0f, 180.0f);
			// Swaps to a better target only when it is strictly closer. The escort branch runs
			// while either target is missing, so it may re-enter Escort on each pass.
			if (m_Target && bestTarget)
			{
				float currentDistance = (m_Target.transform.position - transform.position).magnitude;
				float bestDistance = (bestTarget.transform.position - transform.position).magnitude;
				if (bestDistance < currentDistance)
				{
					m_Target = bestTarget;
					m_Combatant.attackingTarget = m_Target;
				}
			}
			else if (m_Combatant.leader)
			{
				NewAction(Action.Escort);
			}
			else if (bestTarget)
			{
				m_Target = bestTarget;
				m_Combatant.attackingTarget = m_Target;
			}
			
			yield return new WaitForSeconds(2.0f + Random.value * 0.1f);
		}
	}
	
	void TurnTowardsWorldPoint(Vector3 point)
	{
		// Takes an offset from the ship, not a position. Example: a point 45° to the right gives
		// local (0.707,0,0.707), so yaw is 0.785 and pitch is 0, each clamped to ±1.
		Vector3 local = transform.InverseTransformDirection(point);
		float yokeYaw = Mathf.Atan2(local.x, local.z);
		float yokePitch = Mathf.Atan2(local.y, local.z);
		
		fighter.yokeYaw = Mathf.Clamp(yokeYaw, -1.0f, 1.0f);
		fighter.yokePitch = Mathf.Clamp(yokePitch, -1.0f, 1.0f);
	}
	
	void AdjustSpeedToFlyToWorldPoint(Vector3 point, bool fast)
	{
		// This dot product is not normalized, so it scales with distance. Points behind or beside
		// the nose fall under 0.3 and get reverse throttle.
		float dot = Vector3.Dot(transform.rotation * Vector3.forward, point - transform.position);
		if (dot < 0.3f)
		{
			fighter.throttle = -1.0f;
		}
		else
		{
			if (fast)
			{
				fighter.throttle = 1.0f;
			}
			else
			{
				fighter.throttle = 0.0f;
			}
		}
	}
	
	void NewAction(Action newAction)
	{
		m_Action = newAction;
		m_NewAction = true;
		
		// Recomputed from the point in effect when the switch happens, so callers must set
		// m_TacticalPoint first; the new action keeps measuring progress against this fixed
		// direction, except Launching and Flank, which take the direction to the point they set.
		m_ChosenVector = (m_TacticalPoint - transform.position).normalized;
	}
	
	bool IsInRangeOfTacticalPoint(float range)
	{
		// A strict check, so being exactly at the range does not count.
		return (m_TacticalPoint - transform.position).magnitude < range;
	}
	
	bool IsBeyondTacticalPlane(float range)
	{
		Vector3 intersection = transform.position + m_ChosenVector * range - m_TacticalPoint;
		
		// The sign tells which side of the plane through the tactical point, square to
		// m_ChosenVector, the look-ahead point is on.
		return Vector3.Dot(m_ChosenVector, intersection.normalized) > 0.0f;
	}
	
	void OnDrawGizmosSelected()
	{
		Gizmos.DrawIcon(m_TacticalPoint, "Tactical Point.psd");
		
		// The colour shows the state; Launching, GoToWaypoint and Escort share grey.
		switch (m_Action)
		{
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
}
