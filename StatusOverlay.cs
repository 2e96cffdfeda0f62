using UnityEngine;

/// <summary>
/// The HUD's status elements: a full-screen flash, the incoming-missile warning while missiles
/// chase the player, and the lock indicator while aim assist holds a target.
/// </summary>
public class StatusOverlay : MonoBehaviour
{
	public GUIText m_FullScreenFlash;
	public GUIText m_IncomingMissileWarning;
	public GUIText m_LockIndicator;
	
	private int m_IncomingMissiles;
	private float m_FlashEndTime;
	
	private void Update()
	{
		if (m_FullScreenFlash.enabled && Time.time >= m_FlashEndTime)
		{
			m_FullScreenFlash.enabled = false;
		}
	}
	
	/// <summary>
	/// A new player ship starts with no warning, lock or flash left over from the last one.
	/// </summary>
	public void OnNewPlayer(GameObject player)
	{
		m_IncomingMissiles = 0;
		m_IncomingMissileWarning.enabled = false;
		m_LockIndicator.enabled = false;
		m_FullScreenFlash.enabled = false;
	}
	
	public void StartFullScreenFlash(float duration)
	{
		m_FlashEndTime = Time.time + duration;
		m_FullScreenFlash.enabled = true;
	}
	
	public void ICMLaunched()
	{
		m_IncomingMissiles++;
		m_IncomingMissileWarning.enabled = true;
	}
	
	public void ICMLost()
	{
		if (m_IncomingMissiles > 0)
		{
			m_IncomingMissiles--;
		}
		m_IncomingMissileWarning.enabled = m_IncomingMissiles > 0;
	}
	
	public void LockChange(bool locked)
	{
		m_LockIndicator.enabled = locked;
	}
}
