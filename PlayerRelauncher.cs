using System.Collections;
using UnityEngine;

public class PlayerRelauncher : MonoBehaviour
{
	public GameObject m_PlayerPrefab;
	public Launcher m_Launcher;
	
    private GameObject m_Player;
	private bool m_LaunchScheduled;
	private bool m_FirstLaunch = true;
    
	/// <summary>
	/// Only the first launch is triggered from here; m_FirstLaunch is cleared in the coroutine, so
	/// later relaunches must start CoRelaunch some other way.
	/// </summary>
	void Update()
	{
		if (m_FirstLaunch && m_Player == null && !m_LaunchScheduled)
		{
			m_LaunchScheduled = true;
			StartCoroutine("CoRelaunch");
		}
	}

    IEnumerator CoRelaunch()
    {
        if (m_FirstLaunch)
        {
            m_FirstLaunch = false;
        }
        else
        {
            // wait for a while, so that the camera has time to loop around and rejoin the player
            yield return new WaitForSeconds(5);
        }
        // Cleared before launching so a later Update can schedule again once the player is gone.
        m_LaunchScheduled = false;
        
        // create a new player
        m_Launcher.SendMessage("OnLaunch", m_PlayerPrefab);
		m_Launcher.SendMessage("OnPlaceMainCamera");

		// Relies on OnLaunch having run synchronously and set lastLaunchedShip; SendMessage calls
		// receivers immediately.
		m_Player = m_Launcher.lastLaunchedShip;

		// replace the Pilot with a PlayerPilot
        Pilot pilot = m_Player.GetComponent(typeof(Pilot)) as Pilot;
        Destroy(pilot);
        m_Player.AddComponent(typeof(PilotPlayer));
    }
}
