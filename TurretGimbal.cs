/*
 * Aims a turret at a Combatant and switches its guns on when the turret points at a target in
 * range. Pitch turns this transform, and yaw turns either this transform or a separate turntable.
 * Targets come from the SelectNewTarget coroutine, which polls Combatant.FindBestTarget every few
 * seconds, or from the target property. Either route starts one Tracking coroutine, guarded by
 * m_Active. Tracking recomputes the led aim angles each physics step and feeds them to
 * TurnToAngles, which moves m_Pitch and m_Yaw by at most the turn speeds per call and applies the
 * limits. When the target is lost or threat is off, Tracking stops firing, returns the turret to
 * zero and clears m_Active.
 */
using UnityEngine;
using System.Collections;

public class TurretGimbal : MonoBehaviour
{
    public float m_MaximumRange = 500;
    public Transform m_Base; // To avoid having to create a special base node, use the ship's hull.
    public Transform m_SeparateTurntable;
    public float m_PitchSpeed = 5.0f;
    public float m_YawSpeed = 5.0f;
    public Combatant m_Target;
    
    public bool m_ManualTargeting;
    public bool manualTargeting {
        get { return m_ManualTargeting; }
        set {
            // Starting or stopping only on an actual change keeps a repeated false from starting a
            // second SelectNewTarget coroutine.
            if (m_ManualTargeting != value) {
                if (value) {
                    StopCoroutine("SelectNewTarget");
                } else {
                    StartCoroutine("SelectNewTarget");
                }
            }
            m_ManualTargeting = value;
        }
    }
    
    public Combatant target {
        get { return m_Target; }
        set {
            m_Target = value;
            // This uses m_Combatant, which Start assigns; if Tracking is already running it simply
            // follows the new target.
            m_Combatant.attackingTarget = value;
            if (!m_Active) {
                m_Active = true;
                StartCoroutine("Tracking");
            }
        }
    }
    public bool m_UsePitchLimits;
    public float m_LimitPitchUp;    // Angle must be etween 0 <= UP <= 180
    public float m_LimitPitchDown;  // Angle must be etween 0 <= DOWN <= 180, and currently UP=DOWN
    public bool m_UseYawLimits;
    public float m_LimitYawLeft;
    public float m_LimitYawRight;
    private float m_Pitch = 0;
    private float m_Yaw = 0;
    /// <summary>
    /// True while a Tracking coroutine runs, from its start until the turret is back at rest.
    /// </summary>
    private bool m_Active;

    protected Combatant m_Combatant;
    private GunScheduler m_Guns;
    
    void Start ()
    {
        m_Combatant = GetComponent(typeof(Combatant)) as Combatant;
        m_Guns = GetComponent(typeof(GunScheduler)) as GunScheduler;
        if (!m_ManualTargeting) {
            StartCoroutine ("SelectNewTarget");
        }
    }
    
    void OnMoveOffstage() {
        enabled = false;
    }
    
    void OnMoveOnstage() {
        enabled = true;
    }
   
    IEnumerator Tracking ()
    {
        while (m_Target != null && GlobalControls.threatEnabled) {
            Vector3 dir = (m_Target.transform.position - transform.position);
            float distance = dir.magnitude;
            if (m_Target.GetComponent<Rigidbody>()) {
                // Leads the aim by the target's velocity scaled with distance: at 100 units and 10
                // units per second, the aim shifts 12 units.
                dir += m_Target.GetComponent<Rigidbody>().velocity * distance * 0.012f;
            }

            // The angles are taken in m_Base's frame, so they are relative to the base rather than
            // the world.
            Vector3 vectorToTarget = m_Base.InverseTransformDirection(dir);
            
            // Bearing is in degrees from the base's forward axis; for example, a direction of (1,
            // 0, 1) gives 45.
            float bearing = Mathf.Atan2(vectorToTarget.x, vectorToTarget.z) * Mathf.Rad2Deg;
            // A level target gives 0 and one straight up gives -90; a negative pitch raises the
            // barrel, because positive rotation about x tips forward downward.
            float pitch = Vector3.Angle(Vector3.up, vectorToTarget) - 90;

            TurnToAngles(pitch, bearing);

            float offBoresightAngle = Vector3.Angle(transform.rotation * Vector3.forward, dir);
            // The guns fire only while the barrel is within 10 degrees of the led direction and
            // the unled distance is under m_MaximumRange.
            m_Guns.firing = offBoresightAngle < 10 && distance < m_MaximumRange;

            yield return new WaitForFixedUpdate();
        }
        m_Guns.firing = false;
        // After firing stops, the turret steps back toward zero each physics step, and m_Active
        // stays true until it gets there, so no new Tracking starts meanwhile.
        while (!Mathf.Approximately(m_Pitch,0) || !Mathf.Approximately(m_Yaw,0)) {
            TurnToAngles(0,0);
            yield return new WaitForFixedUpdate();
        }
        m_Active = false;
    }
    
    IEnumerator SelectNewTarget()
    {
        // The first search waits 2 to 3 seconds and later ones about 2 to 2.1, so turrets that
        // start together search at different moments.
        yield return new WaitForSeconds (2.0f + Random.value * 1.0f);
        while (true) {
            // The result is stored even when it is null or outside the pitch limits; the limits
            // only decide whether Tracking is started, and a running Tracking follows whatever is
            // stored.
            m_Target = m_Combatant.FindBestTarget (transform, m_MaximumRange, 180);
            if (m_Target) {
                Vector3 dir = (m_Target.transform.position - m_Base.position);
                // This is the elevation above the base's horizontal plane in degrees, where level
                // is 0 and straight up is 90; it must lie strictly between -m_LimitPitchDown and
                // m_LimitPitchUp.
                float elevation = 90 - Vector3.Angle(m_Base.rotation * Vector3.up, dir);
                if (!m_UsePitchLimits || (elevation > -m_LimitPitchDown && elevation < m_LimitPitchUp)) {
                    if (!m_Active) {
                        m_Active = true;
                        m_Combatant.attackingTarget = m_Target;
                        StartCoroutine ("Tracking");
                    }
                }
            }
            yield return new WaitForSeconds (2.0f + Random.value * 0.1f);
        }
    }
    
    private void TurnToAngles (float pitch, float yaw)
    {
        // Need to ensure target turn angle is (-180, 180] before accumulating difference and remember to sign the final
        // find shortest between current and target turn vector, i.e. -20 and 5 = -25, 150 and -150 = -60
        // find how to rotate remaining portion of shortest turn in this frame, clamp to turn speed
        // update turn angle.
        m_Yaw += ShortestTurn(m_Yaw, yaw, m_YawSpeed);
        m_Yaw = WrapAngle(m_Yaw);
        if(m_UseYawLimits) {
            // The left limit is a negative yaw and the right limit a positive one: with 30 and 45,
            // the yaw stays in [-30, 45].
            m_Yaw = Mathf.Clamp(m_Yaw, -m_LimitYawLeft, m_LimitYawRight);
        }
        m_Pitch += ShortestTurn(m_Pitch, pitch, m_PitchSpeed);
        if(m_UsePitchLimits) {
            // Pitch is negated so the clamp works on elevation: an m_Pitch of -50 with an up limit
            // of 30 gives 50, which is clamped to 30 and stored back as -30. Pitch is wrapped only
            // when limits are on.
            m_Pitch = -Mathf.Clamp(-WrapAngle(m_Pitch), -m_LimitPitchDown, m_LimitPitchUp);
        }
        // With no separate turntable, both angles go on this transform; otherwise yaw turns the
        // turntable and pitch turns this transform.
        if (m_SeparateTurntable == null) {
            transform.localRotation = Quaternion.Euler (m_Pitch, m_Yaw, 0);
        } else {
            transform.localRotation = Quaternion.Euler (m_Pitch, 0, 0);
            m_SeparateTurntable.localRotation = Quaternion.Euler(0, m_Yaw, 0);
        }
    }
    
    /// <summary>
    /// Returns a signed step in degrees the shorter way round, capped at turnSpeed and at the
    /// remaining difference: from current 170 to target -170, the difference wraps to 20, so at
    /// speed 5 the step is +5.
    /// </summary>
    private static float ShortestTurn(float currentAngle, float targetAngle, float turnSpeed)
    {
        float differenceAngle = WrapAngle(targetAngle - currentAngle);
        float differenceMagnitude = Mathf.Abs(differenceAngle);
        if (turnSpeed > differenceMagnitude) {
            turnSpeed = differenceMagnitude;
        }
        return turnSpeed * Mathf.Sign(differenceAngle);
    }

    private static float WrapAngle(float angle)
    {
        // C# % keeps the sign of the dividend, so results fall in [-180, 180]: 540 gives 180 and
        // -190 gives 170.
        angle %= 360;
        if (angle > 180) {
            angle -= 360;
        } else if (angle < -180) {
            angle += 360;
        }
        return angle;
    }
    
    /// <summary>
    /// The limit lines use m_Base's rotation rather than this turret's.
    /// </summary>
    void OnDrawGizmosSelected() {
        if (m_Target) {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(transform.position, m_Target.transform.position);
        }
        Gizmos.color = Color.white;
        if (m_UseYawLimits) {
            // Draw lines to indicate limits of turntable yaw
            Vector3 vectorLeft = new Vector3(Mathf.Sin(-Mathf.Deg2Rad*m_LimitYawLeft), 0, Mathf.Cos(Mathf.Deg2Rad*m_LimitYawLeft));
            // Yaw limit lines reach full range, and pitch limit lines reach half range.
            Vector3 lineLeft = vectorLeft * m_MaximumRange;;
            Gizmos.DrawLine(transform.position, transform.position + m_Base.transform.rotation * lineLeft);
            Vector3 vectorRight = new Vector3(Mathf.Sin(Mathf.Deg2Rad*m_LimitYawRight), 0, Mathf.Cos(Mathf.Deg2Rad*m_LimitYawRight));
            Vector3 lineRight = vectorRight * m_MaximumRange;;
            Gizmos.DrawLine(transform.position, transform.position + m_Base.transform.rotation * lineRight);
        }
        if (m_UsePitchLimits) {
            // Draw lines to indicate limits of turntable pitch
            Vector3 vectorUp = new Vector3(0, Mathf.Sin(Mathf.Deg2Rad*m_LimitPitchUp), Mathf.Cos(Mathf.Deg2Rad*m_LimitPitchUp));
            Vector3 lineUp = vectorUp * m_MaximumRange * 0.5f;
            Gizmos.DrawLine(transform.position, transform.position + m_Base.transform.rotation * lineUp);
            Vector3 vectorDown = new Vector3(0, Mathf.Sin(-Mathf.Deg2Rad*m_LimitPitchDown), Mathf.Cos(Mathf.Deg2Rad*m_LimitPitchDown));
            Vector3 lineDown = vectorDown * m_MaximumRange * 0.5f;
            Gizmos.DrawLine(transform.position, transform.position + m_Base.transform.rotation * lineDown);
        }
    }
}
