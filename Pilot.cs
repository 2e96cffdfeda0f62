/*
 * On wake, registers itself as its Combatant's pilot and caches the sibling Fighter. The
 * launchController property must be assigned by another script.
 */
using UnityEngine;

public class Pilot : MonoBehaviour
{
	Fighter m_Fighter;
	LaunchController m_LaunchController;
	protected Combatant m_Combatant;

	public Fighter fighter
	{
		get { return m_Fighter; }
		set { m_Fighter = value; }
	}

	public LaunchController launchController
	{
		get { return m_LaunchController; }
		set { m_LaunchController = value; }
	}
	
	void Awake ()
	{
		m_Combatant = Combatant.Get(this);
		m_Combatant.pilot = this; 
		
		m_Fighter = (Fighter)GetComponent(typeof(Fighter));
	}

}
