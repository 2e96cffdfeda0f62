/*
 * Tracks the ships the player may fly and ends the game when none remain. Each PlayerCandidate
 * registers through AddPlayerCandidate, which puts it into a single Squadron, gives it a numbered
 * name and hands control to it if the squadron reports it as leader. When the flown ship is
 * removed, control passes to the nearest remaining candidate after m_SwitchToWingmanDelay seconds,
 * while other losses are only announced. Update shows the game-over text once the squadron has no
 * members left, and after m_GameOverDelay any key loads the Title level.
 */
using System.Collections;
using UnityEngine;

public class PlayerSquadronController : MonoBehaviour
{
	public Launcher m_Launcher;
	public GameObject m_ShipPrefab;
	public GUIText m_GameOverText;

    public int m_NumberOfShips = 4;
    public float m_LaunchDelay = 2.0f;
	public float m_SwitchToWingmanDelay = 5.0f;
	public float m_GameOverDelay = 1.0f;

    private Squadron m_Squadron;
    private ArrayList m_PlayerCandidates = new ArrayList();
    private bool m_HasLaunched = false;
    private bool m_CanEndGame = false;

	void Update()
	{
        // m_HasLaunched stops an empty squadron from ending the game before any ship has
        // registered.
        if (m_HasLaunched && m_Squadron != null && m_Squadron.membersRemaining == 0)
		{
		    // The text's enabled flag also acts as a guard, so the timer coroutine starts once
		    // rather than every frame.
		    if (!m_GameOverText.enabled)
		    {
                m_GameOverText.enabled = true;
		        StartCoroutine("GameOverTimer");
		    }

			if (m_CanEndGame && Input.anyKeyDown)
			{
				Application.LoadLevel("Title");
			}
		}
	}

    public void AddPlayerCandidate(PlayerCandidate playerCandidate)
    {
        m_PlayerCandidates.Add(playerCandidate);

        if (m_Squadron == null)
        {
            m_Squadron = new Squadron();
        }

        Combatant combatant = playerCandidate.combatant;
        m_Squadron.Add(combatant);

        // Count already includes the new member, so the third ship is named "PF03"; the "00"
        // format pads to two digits.
        combatant.displayName = "PF" + m_Squadron.Count.ToString("00");

        // Whether the new ship is flown depends on which member Squadron reports as leader.
        if (m_Squadron.leader == combatant)
        {
            playerCandidate.BecomePlayer();
        }

        m_HasLaunched = true;
    }

    public void RemovePlayerCandidate(PlayerCandidate playerCandidate)
    {
        // Comparing with GlobalControls.player picks out the ship currently being flown.
        if (playerCandidate.gameObject == GlobalControls.player)
        {
            // switch to wingman
            Invoke("SwitchToClosestWingman", m_SwitchToWingmanDelay);
        }
		else
		{
			GlobalControls.narrator.AddMessage(playerCandidate.combatant.displayName + " DESTROYED", Narrator.Style.Status);
		}

        // The candidate is removed at once, so the delayed switch can never pick the dead ship.
        m_PlayerCandidates.Remove(playerCandidate);
    }
    
    private void SwitchToClosestWingman()
    {
        // locate the closest wingman
        float closest = float.PositiveInfinity;
        PlayerCandidate closestCandidate = null;
        foreach (PlayerCandidate playerCandidate in m_PlayerCandidates)
        {
            // Unity's bool test skips candidates whose objects have been destroyed since they
            // registered.
            if (playerCandidate)
            {
                // Distance is measured from this controller, not from the dead player.
                float distance = (playerCandidate.transform.position - transform.position).magnitude;
                if (distance < closest)
                {
                    closest = distance;
                    closestCandidate = playerCandidate;
                }
            }
        }

		// With no candidate left, nothing is switched.
		if (closestCandidate)
		{
			// destroy the player component
			GameObject oldPlayer = GlobalControls.player;
			if (oldPlayer)
			{
				// Removes whatever Pilot component the old player object still carries.
				Pilot pilot = oldPlayer.GetComponent(typeof(Pilot)) as Pilot;
				Destroy(pilot);
			}

			closestCandidate.BecomePlayer();

			// Retargets the chase camera so the view follows the newly flown ship.
			ChaseCamera chaseCamera = GlobalControls.mainCamera;
			chaseCamera.target = closestCandidate.transform;
			chaseCamera.useTargetUpVector = true;

			GlobalControls.narrator.AddMessage("TRANSFERRING TO WINGMAN", Narrator.Style.Status);
		}
    }

	private IEnumerator GameOverTimer()
	{
        yield return new WaitForSeconds(m_GameOverDelay);
        m_CanEndGame = true;
	}
}
