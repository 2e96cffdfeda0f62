/*
 * Locks this transform onto the owning combatant's attacking target when that target lies within
 * m_OffAngle degrees of its world forward, otherwise restoring the local rotation it had at Awake.
 */
using UnityEngine;

public class AutoAim : MonoBehaviour
{
	public Combatant m_Combatant;
	public float m_OffAngle = 1.5f;
	
	Quaternion originalLocalRotation;
	
	void  Awake ()
	{
		if (m_Combatant == null) {
			m_Combatant = transform.root.GetComponent(typeof(Combatant)) as Combatant;
		}
		
		originalLocalRotation = transform.localRotation;	
	}
	
	void  Update ()
	{
		Vector3 myForward = transform.rotation * Vector3.forward;
		Combatant target = m_Combatant.attackingTarget;
		
		// After a LookAt the angle is zero, so the lock holds while the target moves less than
		// m_OffAngle per frame.
		if (target != null && Vector3.Angle(myForward, target.transform.position - transform.position) < m_OffAngle) {
			transform.LookAt(target.transform);
		} else {
			transform.localRotation = originalLocalRotation;
		}
	}
}
