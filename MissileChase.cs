/*
 * Steers a homing missile: each physics step it turns toward where its target and it will be in
 * one second, thrusts forward, and flies straight when no target is set. It reports to the status
 * overlay when a launch aimed at the object named Player is set up, and again when that missile is
 * destroyed or times out.
 */
using UnityEngine;

public class MissileChase : Bullet
{
  public float m_Thrust = 10;
  public float m_TorqueFactor = 1;
  public float m_MaxTorque = 1;
  
  private bool m_LaunchedAtPlayer;
  private float m_PreviousAngle;
  
  
    void FixedUpdate ()
    {
      float speedFactor = 1;
        
      if (m_Target)
      {
        Vector3 forward = transform.rotation * Vector3.forward;
        Vector3 away = (m_Target.position - transform.position);
        float aimingTime = 1;
        // Lead aiming applies only to targets with a rigidbody; other targets are aimed at
        // directly.
        if (m_Target.rigidbody)
        {
        // Use current velocity to figure out approximately where we're going to be.
        Vector3 currentPosition = transform.position + rigidbody.velocity * aimingTime;
        Vector3 targetPosition = m_Target.transform.position + m_Target.rigidbody.velocity * aimingTime;
        away = targetPosition - currentPosition;
        }
        away = away.normalized;
        float angle = Vector3.AngleBetween(forward, away);
        // Below this threshold the cross product is near zero, so no turning torque is applied.
        if (angle > 0.00001f)
        {
          Vector3 axis = Vector3.Cross(forward, away);
          float change = (angle + m_PreviousAngle * aimingTime) - angle;
          // Torque acts around the axis perpendicular to both directions and is capped at
          // m_MaxTorque.
          rigidbody.AddTorque(axis * Mathf.Min(change * m_TorqueFactor, m_MaxTorque));
        }
        m_PreviousAngle = angle;
        rigidbody.AddRelativeForce(Vector3.forward * m_Thrust * speedFactor);
        
        Debug.DrawLine(transform.position, m_Target.position, Color.green);
        Debug.DrawLine(transform.position, transform.position + (away * 50), Color.yellow);
      
      }
    else
    {
        rigidbody.AddRelativeForce(Vector3.forward * m_Thrust * speedFactor);
    }
  }
  void OnDestroyed()
  {
    if (m_LaunchedAtPlayer)
    {
      GlobalControls.statusOverlay.ICMLost();
    }
  }
  /// <summary>
  /// A timeout is treated as a loss, just like destruction.
  /// </summary>
  void OnTimeOut()
  {
    OnDestroyed();
  }
  
  void OnSetTarget(Transform target)
  {
    if (target.gameObject.name == "Player")
    {
      GlobalControls.statusOverlay.ICMLaunched();
      m_LaunchedAtPlayer = true;
    }
  }
}
