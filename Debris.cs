/*
 * After a random delay between the minimum and maximum lifetimes, broadcasts OnDestroyed down this
 * object's hierarchy.
 */
using UnityEngine;

public class Debris : MonoBehaviour
{
	public float m_MinLifetime = 2.0f;
	public float m_MaxLifetime = 10.0f;
		
	void Start()
	{
		Invoke("SelfDestruct", Random.Range(m_MinLifetime, m_MaxLifetime));
	}
	void SelfDestruct()
	{
		BroadcastMessage("OnDestroyed", this, SendMessageOptions.DontRequireReceiver);
	}

}
