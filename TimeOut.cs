/*
 * Waits m_Duration seconds after start, then optionally broadcasts OnTimeOut, passing itself,
 * through the root's hierarchy and optionally destroys its own game object.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Core Game Classes/Time Out")]
public class TimeOut : MonoBehaviour
{
	public float m_Duration = 1.0f;
	public bool m_BroadcastOnTimeOut = true;
	public bool m_DestroyOnTimeOut = true;
	
	IEnumerator Start()
	{
		yield return new WaitForSeconds(m_Duration);
		
		if (m_BroadcastOnTimeOut) { transform.root.BroadcastMessage("OnTimeOut", this, SendMessageOptions.DontRequireReceiver); }
		// Destroys only this component's game object, which may be a child of the root that got
		// the broadcast.
		if (m_DestroyOnTimeOut) { Destroy(gameObject); }
	}
}
