/*
 * Keeps counts of friendly ships, hostile ships and player kills as TargetMatch tallies. Each
 * combatant's targetType is added on registration and subtracted on removal, and the scoreboard
 * texts are rewritten after each change. Removing hostiles also drives narrator messages and, once
 * no hostile leviathans, objectives or fighters remain, starts docking mode after a delay. The
 * scoreboard shows or hides by its layer bit in the main camera's culling mask, and after
 * ShowVictoryCondition neither show nor ToggleVisibility changes it.
 */
using System.Collections;
using UnityEngine;

public class ScoreKeeper : MonoBehaviour
{
	public GUIText m_Title;
    public string m_VictoryText;

	public GUIText m_LeviathanCount;
	public GUIText m_ObjectivesCount;
	public GUIText m_TurretsCount;
	public GUIText m_FightersCount;
	public GUIText m_SquadronCount;
	public GUIText m_StrikeFleetCount;
    
    private bool m_Victory = false;
    private TargetMatch m_FriendlyShips = new TargetMatch();
    private TargetMatch m_HostileShips = new TargetMatch();
	private TargetMatch m_PlayerKills = new TargetMatch();

    public bool show
    {
        get
        {
            // The scoreboard is on the score overlay layer; visibility is that layer's bit of the
            // main camera's culling mask.
            return (Camera.main.cullingMask & (int)Layer.ScoreOverlayBit) != 0;
        }        
        set
        {
            // After victory the board stays shown.
            if (!m_Victory)
            {
                if (value)
                {
                    Camera.main.cullingMask |= (int)Layer.ScoreOverlayBit;
                }
                else
                {
                    Camera.main.cullingMask &= ~(int)Layer.ScoreOverlayBit;
                }
            }
        }
    }
    
    public int leviathans { get { return m_HostileShips.leviathan; } }
    
    public bool allHostilesDestroyed
    {
        get
        {
            // Turrets, carriers and frigates are not counted, so hostiles of those types may still
            // exist when this is true.
            return (m_HostileShips.leviathan + m_HostileShips.objective + m_HostileShips.fighter) == 0;
        }   
    }
    
    public bool victory { get { return m_Victory; } }
	
	public void AddCombatant(Combatant combatant)
	{
		// Combatants of any other faction change no tally.
		switch (combatant.faction)
		{
		case Combatant.Faction.Friendly:
			m_FriendlyShips += combatant.targetType;
			break;
        case Combatant.Faction.Hostile:
            m_HostileShips += combatant.targetType;
            break;
		}
		
		UpdateScoreboard();
	}
	
	public void RemoveCombatant(Combatant combatant)
	{
	    switch (combatant.faction)
	    {
	    case Combatant.Faction.Friendly:
            m_FriendlyShips -= combatant.targetType;
            break;
        case Combatant.Faction.Hostile:
            m_HostileShips -= combatant.targetType;

            if (combatant.targetType.leviathan > 0)
            {
                if (m_HostileShips.leviathan > 0)
                {
                    // The suffix is "s" only when exactly one is left, giving "1 remains" but "2
                    // remain".
                    GlobalControls.narrator.AddMessage("Leviathan destroyed.  " + m_HostileShips.leviathan + " remain" + (m_HostileShips.leviathan != 1 ? "" : "s") + ".", Narrator.Style.Command);
                }
                else
                {
                    StartCoroutine("AllLeviathansDestroyedMessage");
                }
            }

			// && binds tighter than ||, so leviathans always count as player kills while other
			// types count only when destroyed by the player.
			if (combatant.targetType.leviathan >= 1 || combatant.destructible != null && combatant.destructible.destroyedByPlayer)
			{
				m_PlayerKills += combatant.targetType;
			}

            if (allHostilesDestroyed)
            {
                StartCoroutine("ReturnToBaseMessage");
            }
            break;
	    }
	    
	    UpdateScoreboard();
	}
	
	public void UpdateScoreboard()
	{
		m_LeviathanCount.text = m_PlayerKills.leviathan.ToString();
		m_ObjectivesCount.text = m_PlayerKills.objective.ToString();
		m_TurretsCount.text = m_PlayerKills.turret.ToString();
		m_FightersCount.text = m_PlayerKills.fighter.ToString();
		// Squadron shows friendly fighters still alive; the strike fleet adds carriers and
		// frigates.
		m_SquadronCount.text = m_FriendlyShips.fighter.ToString();
		m_StrikeFleetCount.text = (m_FriendlyShips.carrier + m_FriendlyShips.frigate).ToString();
	}
	
	public void ToggleVisibility()
	{
	    if (!m_Victory)
	    {
            Camera.main.cullingMask ^= (int)Layer.ScoreOverlayBit;
	    }
	}
	
	public void ShowVictoryCondition()
	{
        m_Title.text = m_VictoryText;
        // show is set before m_Victory because the setter does nothing once victory is true.
        show = true;
        m_Victory = true;
	}

    IEnumerator AllLeviathansDestroyedMessage()
    {
        yield return new WaitForSeconds(1);

        GlobalControls.narrator.AddMessage("All leviathans destroyed.", Narrator.Style.Command);

        yield return new WaitForSeconds(2);

        // Checked again after the 3 s of waits, since more hostiles may have been destroyed
        // meanwhile.
        if (!allHostilesDestroyed)
        {
            GlobalControls.narrator.AddMessage("Phoenix: eliminate all remaining hostiles.");
        }
    }
    
    IEnumerator ReturnToBaseMessage()
    {
        yield return new WaitForSeconds(2);

        // Docking mode starts only if a carrier docking bay is registered.
        if (GlobalControls.carrierDockingBay)
        {
            GlobalControls.carrierDockingBay.StartDockingMode();
        }
    }
}
