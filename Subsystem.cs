/*
 * Registers each subsystem at start with the nearest ancestor Leviathan, with a static list of all
 * live subsystems and with an objective group found through ObjectiveGroup. It unregisters from
 * the first two when disabled. Assigning the group locks or unlocks the subsystem to match: locked
 * hides the marker's renderer and makes the Destructible invulnerable. On the OnDestroyed message
 * it may pass the same message to sibling objects, then tells its group whether the player did the
 * destroying. The static list backs a distance query over all registered subsystems.
 */
using UnityEngine;
using System.Collections;

public class Subsystem : MonoBehaviour
{
	public GameObject m_Marker;
	public bool m_IsCritical = false;
	public bool m_IsVisibleOnRadar = true;
	public bool m_DestroyPeersWhenDestroyed = false;
	
	Destructible m_Destructible;
	Leviathan m_Leviathan;
	ObjectiveGroup m_Group;
	bool m_WasDestroyed;
	
	/// <summary>
	/// Shared by every instance, created by the first Start and cleared on quit, so
	/// GetSubsystemsInRangeOfPoint needs at least one Start to have run.
	/// </summary>
	static ArrayList s_AllSubsystems;
	
	#region Properties

	public bool isCritical { get { return m_IsCritical; } }
	public bool isVisibleOnRadar { get { return m_IsVisibleOnRadar; } }
	
	public ObjectiveGroup group
	{
		get { return m_Group; }
		set
		{
			m_Group = value;
			// The assigned group must not be null, since isUnlocked is read from it straight away.
			if (m_Group.isUnlocked) { Unlock(); }
			else { Lock(); }
		}
	}
	
	#endregion
	#region MonoBehaviour

	void Start()
	{
		m_Destructible = (Destructible) GetComponent(typeof(Destructible));
		
		m_Leviathan = (Leviathan) Hierarchy.FindComponentInNearestAncestor(gameObject, typeof(Leviathan));
		if (m_Leviathan) { m_Leviathan.AddSubsystem(this); }
		
		if (s_AllSubsystems == null) { s_AllSubsystems = new ArrayList(); }
		s_AllSubsystems.Add(this);
		
		ObjectiveGroup.AddSubsystemToGroupInNearestAncestor(this);
	}
	
	void OnApplicationQuit()
	{
		s_AllSubsystems = null;
	}
	
	void OnDisable()
	{
		if (m_Leviathan) { m_Leviathan.RemoveSubsystem(this); }
		if (s_AllSubsystems != null) { s_AllSubsystems.Remove(this); }
	}
	
	#endregion
	#region Messages
	
	void OnDestroyed()
	{
		// Peers receive OnDestroyed too; if they also destroy peers, each broadcasts to the others
		// in turn, and this guard lets each subsystem go only once.
		if (m_WasDestroyed)
			return;
		m_WasDestroyed = true;
		if (m_DestroyPeersWhenDestroyed && transform.parent != null)
			foreach (Transform peer in transform.parent)
				if (peer != transform)
					peer.BroadcastMessage("OnDestroyed",SendMessageOptions.DontRequireReceiver);
		if (m_Group)
		{	
			// With no Destructible, the destruction is credited to the player.
			m_Group.ObjectiveDestroyed(m_Destructible != null? m_Destructible.destroyedByPlayer: true);
		}

	}
	
	#endregion
	#region Utility
	
	public void Lock()
	{
		if (m_Marker)
		{
			m_Marker.renderer.enabled = false;
		}
		
		if (m_Destructible)
		{
			m_Destructible.isInvulnerable = true;
		}
	}
	
	public void Unlock()
	{
		if (m_Marker)
		{
			m_Marker.renderer.enabled = true;
		}
		
		if (m_Destructible)
		{
			m_Destructible.isInvulnerable = false;
		}
	}
	
	#endregion
	#region Static Members
	
	public static Subsystem[] GetSubsystemsInRangeOfPoint(Vector3 point, float range)
	{
		ArrayList subsystems = new ArrayList();
		
		foreach (Subsystem subsystem in s_AllSubsystems)
		{
			// Comparing squared distances avoids a square root: with range 10, a subsystem 9.9
			// away (98.01 < 100) is included and one exactly 10 away is not.
			if ((subsystem.transform.position - point).sqrMagnitude < range * range)
			{
				subsystems.Add(subsystem);
			}
		}
		
		return (Subsystem[]) subsystems.ToArray(typeof(Subsystem));
	}
	
	#endregion
}
