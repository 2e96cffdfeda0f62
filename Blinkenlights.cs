/*
 * Blinks two independent sets of light points by emitting stationary particles at local positions
 * from this object's particle emitter. Each set runs its own endless coroutine that waits its
 * offset plus a shared initial delay, then emits one particle per point every delay seconds, each
 * living for its duration. The m_UseSet flags are read every cycle, so clearing one pauses that
 * set while its timing continues.
 */
using UnityEngine;
using System.Collections;

public class Blinkenlights : MonoBehaviour
{
	public bool m_UseSet0 = true;
	public Vector3[] m_Lights0;
	public Color m_Colour0 = Color.white;
	public float m_Size0 = 1.0f;
	public float m_Delay0 = 1.0f;
	public float m_Offset0;
	public float m_Duration0 = 0.2f;
	public bool m_UseSet1;
	public Vector3[] m_Lights1;
	public Color m_Colour1 = Color.white;
	public float m_Size1 = 1.0f;
	public float m_Delay1 = 1.0f;
	public float m_Offset1;
	public bool m_RandomInitialDelay;
	public float m_Duration1 = 0.2f;
	float m_InitialDelay;
	
	void  Start ()
	{
		if (m_RandomInitialDelay) {
			// The random delay is drawn from set 0's period only but added to both sets, so their
			// relative phase is kept.
			m_InitialDelay = m_Delay0*Random.value;
		}
		
		StartCoroutine( "EmitSet0" );
		
		StartCoroutine( "EmitSet1" );
	}
	
	IEnumerator  EmitSet0 ()
	{
		yield return new WaitForSeconds(m_Offset0+m_InitialDelay);
		
		while (true) {
			if (m_UseSet0) {
				foreach (Vector3 v in m_Lights0) {
					particleEmitter.Emit(v, Vector3.zero, m_Size0, m_Duration0, m_Colour0);
				}
			}
			
			yield return new WaitForSeconds(m_Delay0);
		}
	}
	
	IEnumerator  EmitSet1 ()
	{
		yield return new WaitForSeconds(m_Offset1+m_InitialDelay);
		
		while (true) {
			if (m_UseSet1) {
				foreach (Vector3 v in m_Lights1) {
					particleEmitter.Emit(v, Vector3.zero, m_Size1, m_Duration1, m_Colour1);
				}
			}
			
			yield return new WaitForSeconds(m_Delay1);
		}
	}

	void  OnDrawGizmosSelected ()
	{
		if (m_UseSet0) {
			// Gizmo icons are drawn only for enabled sets, at the points transformed into world
			// space.
			foreach (Vector3 v in m_Lights0) {
				Gizmos.DrawIcon(transform.TransformPoint(v), "Generic.psd");
			}
		}
		
		if (m_UseSet1) {
			foreach (Vector3 v in m_Lights1) {
				Gizmos.DrawIcon(transform.TransformPoint(v), "Generic.psd");
			}
		}
	}
}
