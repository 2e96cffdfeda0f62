/*
 * A self-propelled projectile picks its target with a forward raycast at start and then steers by
 * torque through a chain of stage methods. FixedUpdate applies constant forward thrust and calls
 * whichever stage m_Stage holds, and stages hand off by reassigning it. After a hit, the torpedo
 * waits out the launch time and cruises toward a standoff point in front of the hit surface. Once
 * it passes a plane across its launch heading, it turns in to strike. Without a hit, or if the
 * target is lost during the strike, it picks a random axis and applies torque about it.
 */
using UnityEngine;
using System.Collections;

public class Torpedo : Bullet
{
    public float m_MaximumRange = 100;
    public float m_LaunchTime = 0.5f;
    public float m_StandoffDistance = 10.0f;		// How far to initially steer around targeted point to cruise past it
    public float m_TurnOffset = 1.0f;		// How far to continue the cruise before beginning turn
    public float m_Thrust = 1.0f;
    public float m_TurnRate = 1.0f;

    Vector3 m_TargetPoint; // In target's model space
    Vector3 m_TargetNormal; // In target's model space
    Vector3 m_InitialVector;
    Vector3 m_RandomAxis;

    delegate void Stage();
    Stage m_Stage;
    
    /// <summary>
    /// These convert the stored local hit data back to world space on each read, so the aim point
    /// moves with the target; both give zero when there is no target.
    /// </summary>
    Vector3 worldTargetPoint{ get{ return m_Target ? m_Target.TransformPoint(m_TargetPoint) : Vector3.zero; } }
    Vector3 worldTargetNormal { get { return m_Target ? m_Target.TransformDirection(m_TargetNormal) : Vector3.zero; } }
    
    void Start ()
    {
        m_InitialVector = transform.forward;
        RaycastHit hit;
        // The ray starts 2 units ahead of the nose so it does not hit the torpedo's own collider;
        // the mask leaves out layers 1 and 2.
        if (Physics.Raycast(transform.position+m_InitialVector*2, m_InitialVector, out hit, m_MaximumRange, ~((int)Layer.TransparentFXBit | (int)Layer.IgnoreRaycastBit))) {
            m_Target = hit.collider.transform;
            // Storing the hit in the target's local space keeps the aim point attached to the same
            // spot on a moving target.
            m_TargetPoint = m_Target.InverseTransformPoint(hit.point);
            m_TargetNormal = m_Target.InverseTransformDirection(hit.normal);
            m_Stage = Launch;
            // The launch stage lasts m_LaunchTime seconds, after which Timer switches to Cruise.
            StartCoroutine ("Timer");
        } else {
            m_Stage = NoTarget;
        }
    }
    
    void FixedUpdate ()
    {
        rigidbody.AddRelativeForce (Vector3.forward * m_Thrust);
        m_Stage();
    }
    
    void Update() {
        if (m_Target) {
            // The green line runs to the standoff point, and the yellow line runs along the
            // surface normal from the hit point out to it.
            Debug.DrawLine(transform.position, worldTargetPoint + worldTargetNormal * m_StandoffDistance, Color.green);
            Debug.DrawLine(worldTargetPoint, worldTargetPoint + worldTargetNormal * m_StandoffDistance, Color.yellow);
        }
    }
    
    IEnumerator Timer() {
        yield return new WaitForSeconds(m_LaunchTime);
        m_Stage = Cruise;
    }
    
    /// <summary>
    /// No steering is applied during launch, so only the thrust in FixedUpdate acts.
    /// </summary>
    void Launch() {
    }

    void Cruise ()
    {
        if (m_Target == null) {
            m_Stage = Ballistic;
            return;
        }
        TurnTowardsWorldPoint (worldTargetPoint + worldTargetNormal * m_StandoffDistance);
        // For example, launched along +z with the standoff point at z = 50 and m_TurnOffset 1, the
        // strike starts once the torpedo passes z = 49.
        if (IsBeyondTacticalPlane (m_TurnOffset)) {
            m_Stage = Strike;
        }
    }
    
    void Strike ()
    {
        if (m_Target == null) {
            m_Stage = NoTarget;
            return;
        }
        // Aims one unit past the hit point into the surface, so the path runs through the hit
        // point.
        TurnTowardsWorldPoint (worldTargetPoint - worldTargetNormal);
    }
    
    void NoTarget() {
        m_RandomAxis = Random.onUnitSphere;
        m_Stage = Ballistic;
    }
    
    void Ballistic() {
        rigidbody.AddTorque (m_RandomAxis * m_TurnRate);
    }
    
    void TurnTowardsWorldPoint (Vector3 worldPoint)
    {
        Vector3 worldPointFlat = worldPoint - transform.position;
        Vector3 forwardVector = transform.rotation * Vector3.forward;
        // Vector3.Angle gives degrees, and below 0.01 degrees no torque is applied.
        float angle = Vector3.Angle (forwardVector, worldPointFlat);
        if (angle > 0.01f) {
            Vector3 axis = Vector3.Cross(forwardVector, worldPointFlat);
            // The cross product's direction is the turn axis, and the torque grows with the angle,
            // the cross product's length and m_TurnRate.
            rigidbody.AddTorque(axis * angle * m_TurnRate);
        }
    }
    
    bool IsBeyondTacticalPlane (float range)
    {
        Vector3 planeVector = transform.position + m_InitialVector * range - (worldTargetPoint + worldTargetNormal * m_StandoffDistance);
        // True once the point range units ahead along the launch heading lies past the plane
        // through the standoff point that is perpendicular to that heading.
        return Vector3.Dot(m_InitialVector, planeVector.normalized) > 0;
    }
}
