/*
 * Aims a turret through two hinge joints by setting their spring target positions, and switches
 * its guns on when it points closely at a target in range. Start launches two coroutines.
 * SelectNewTarget replaces m_Target about every two seconds from Combatant.FindBestTarget. Think
 * runs every 0.2 seconds: it computes a led aim direction, converts it to bearing and elevation,
 * and passes them to SetJointPositions. While threat is disabled, Think stops firing and sends
 * both joints to zero.
 */
using UnityEngine;
using System.Collections;

public class TurretJointController : MonoBehaviour
{
    public float m_MaximumRange = 300;
    public Transform m_Base; // To avoid having to create a special base node, use the ship's hull.
    public HingeJoint m_TurntableJoint;
    public HingeJoint m_ElevationJoint;
    public Combatant m_Target;
    
    public Combatant target {
        // A value set here lasts only until SelectNewTarget's next search replaces it.
        set { m_Target = value; }
    }

    public float m_MaximumOffAngle = 10; // Don't fire unless off angle is smaller than this
    protected Combatant m_Combatant;
    private GunScheduler m_Guns;
    
    void Start ()
    {
        m_Combatant = GetComponent(typeof(Combatant)) as Combatant;
        m_Guns = GetComponent(typeof(GunScheduler)) as GunScheduler;
        // Converted once to radians to match Vector3.AngleBetween, which returns radians.
        m_MaximumOffAngle *= Mathf.Deg2Rad;
        StartCoroutine ("Think");
        StartCoroutine ("SelectNewTarget");
    }
   
    IEnumerator Think ()
    {
        while (true) {
            if (GlobalControls.threatEnabled) {
                if (m_Target) {
                    Vector3 dirWS = (m_Target.transform.position - transform.position);

                    float distance = dirWS.magnitude;
                    if (distance < m_MaximumRange) {
                        if (m_Target.GetComponent<Rigidbody>()) {
                            // Target lead grows with distance: at 100 units, 10 units per second,
                            // a 0.02 second fixed step and a lead factor of 1, the aim shifts 20
                            // units.
                            dirWS += m_Target.GetComponent<Rigidbody>().velocity * distance * Time.fixedDeltaTime * m_Guns.leadFactor;
                        }
                        if (m_Combatant.velocityTracker) {
                            // Adds this combatant's own velocity, scaled the same way but not by
                            // distance.
                            dirWS += m_Combatant.velocityTracker.velocity * Time.fixedDeltaTime * m_Guns.leadFactor;
                        }
                        Vector3 dirBase = m_Base.transform.InverseTransformDirection(dirWS);
                        // Bearing is measured in the base's frame and elevation in the turntable's
                        // frame, both in radians; a target above gives a negative elevation.
                        float bearing = Mathf.Atan2(dirBase.x, dirBase.z);
                        Vector3 dirTurntable = m_TurntableJoint.transform.InverseTransformDirection(dirWS);
                        float elevation = Mathf.Atan2(-dirTurntable.y, dirTurntable.z);
                        SetJointPositions(elevation, bearing);
                        
                        if (Vector3.AngleBetween(transform.rotation * Vector3.forward, dirWS) < m_MaximumOffAngle) {
                            // Firing is switched on here and switched off when the aim leaves the
                            // off angle, the target goes out of range or is lost, or threat is disabled.
                            m_Guns.firing = true;
                        } else {
                            m_Guns.firing = false;
                        }
                    } else {
                        m_Guns.firing = false;
                    }
                } else {
                    m_Guns.firing = false;
                }
            } else {
                m_Guns.firing = false;
                SetJointPositions(0,0);
            }
            
            yield return new WaitForSeconds(0.2f);
        }
    }
    
    IEnumerator SelectNewTarget()
    {
        while (true) {
            // Searches out to 1000 units regardless of m_MaximumRange; Think only aims at targets
            // nearer than m_MaximumRange.
            m_Target = m_Combatant.FindBestTarget (transform, 1000, 180);
            yield return new WaitForSeconds (2.0f + Random.value * 0.1f);
        }
    }
    
    private void SetJointPositions(float pitch, float yaw)
    {
        // JointSpring is a struct, so it is copied, changed and written back for the joint to take
        // the new target, which is converted from radians to degrees.
        JointSpring bearingSpring = m_TurntableJoint.spring;
        bearingSpring.targetPosition = Mathf.Rad2Deg * yaw;
        m_TurntableJoint.spring = bearingSpring;
        JointSpring elevationSpring = m_ElevationJoint.spring;
        elevationSpring.targetPosition = Mathf.Rad2Deg * pitch;
        m_ElevationJoint.spring = elevationSpring;
    }
}
