/*
 * Makes a ship one the player can fly. On Start it links itself to its Combatant, joins the player
 * squadron controller, and adds a WingmanStatus display that follows the ship's strength on each
 * hit, damage or shield-restart message. When the ship is destroyed it empties that display and
 * leaves the controller. BecomePlayer swaps the AI pilot for a PilotPlayer and makes this ship the
 * squadron leader.
 */
using UnityEngine;

[AddComponentMenu("Core Game Classes/Player Candidate")]
public class PlayerCandidate : MonoBehaviour
{
	private Combatant m_Combatant;
	private WingmanStatus m_Status;

	public Combatant combatant { get { return m_Combatant; } }

	void Start()
	{
		m_Combatant = Combatant.Get(this);
		m_Combatant.playerCandidate = this;
		
		GlobalControls.playerSquadronController.AddPlayerCandidate(this);

		// The status component is only added here, so m_Status is null before Start has run;
		// SetStatus checks for that.
		m_Status = gameObject.AddComponent(typeof(WingmanStatus)) as WingmanStatus;
		m_Status.wingman = m_Combatant;
		m_Status.SetStatus(m_Combatant.destructible.strength, m_Combatant.destructible.maxStrength);
	}
	
	void OnDestroyed()
	{
		if (m_Status)
		{
			// Reports zero out of one without reading the destructible's values.
			m_Status.SetStatus(0.0f, 1.0f);
		}

		GlobalControls.playerSquadronController.RemovePlayerCandidate(this);
	}

	void OnBulletHit(Bullet bullet)
	{
		SetStatus();
	}

	void OnDamage(float damage)
	{
		SetStatus();
	}

	void OnShieldRestart()
	{
		SetStatus();
	}
	
	public void BecomePlayer()
	{
	    // destroy Pilot (AI) component on this object and add a PilotPlayer component

	    if (m_Combatant != null && m_Combatant.pilot != null)
	    {
	        Destroy(m_Combatant.pilot);
	    }

	    PilotPlayer pilotPlayer = gameObject.AddComponent(typeof(PilotPlayer)) as PilotPlayer;
		m_Combatant.pilot = pilotPlayer;
	    GlobalControls.player = gameObject;
	    
	    // set the leader of the squadron to this combatant
	    if (m_Combatant.squadron != null)
	    {
	        m_Combatant.squadron.leader = m_Combatant;
	    }
	    
	    gameObject.name = "Player";

		SetStatus();
	}

	private void SetStatus()
	{
		if (m_Status)
		{
			m_Status.SetStatus(m_Combatant.destructible.strength, m_Combatant.destructible.maxStrength);
		}
	}
}
