using System.Collections;
using UnityEngine;

public class ObjectiveGroup : MonoBehaviour
{
	// Example group: cluster A must be completely destroyed in order to unlock cluster C.
	public ObjectiveGroup[] m_GroupsToUnlock;

	public bool m_IsUnlocked = true;
	public bool m_DestroyAllChildrenWhenDestroyed = false;
	public string m_UnlockMessage = "";
	
	bool m_UnlockedByPlayer;
	
	private ArrayList m_Objectives = new ArrayList();
	private int m_NumObjectives = 0;
	
	
	public bool isUnlocked
	{
		get { return m_IsUnlocked; }
	}

	// Unlock all the objectives
	public void UnlockGroup(bool wasUnlockedByPlayer)
	{
		// Already-unlocked groups do nothing, so repeated unlocks never replay the message.
		if (! m_IsUnlocked)
		{
			m_IsUnlocked = true;
			foreach (GameObject o in m_Objectives)
			{
				if (o)
				{
					Subsystem subsystem = (Subsystem)o.GetComponent(typeof(Subsystem));
					subsystem.Unlock();
				}
			}
			if ((wasUnlockedByPlayer) && (m_UnlockMessage != ""))
			{
				StartCoroutine("NextObjectiveMessage");
			}
		}
	}
	
	// Called when a subsystem that is part of this group has been destroyed
	public void ObjectiveDestroyed (bool wasDestroyedByPlayer)
	{
		// Fires only on the exact transition to zero; further calls go negative and never unlock
		// again.
		if (--m_NumObjectives == 0)	
		{
			// Unlock next groups
			foreach (ObjectiveGroup group in m_GroupsToUnlock)
			{
				group.UnlockGroup(wasDestroyedByPlayer);
			}
					
			// Destroy all the children of this group.
			if (m_DestroyAllChildrenWhenDestroyed)
			{
				foreach (Transform t in transform)
				{
					// Sends OnDestroyed into every child hierarchy, letting receivers such as
					// missiles run their own loss handling.
					t.BroadcastMessage("OnDestroyed", SendMessageOptions.DontRequireReceiver);
				}
				
			}
		}
	}
	
	// Finds the nearest ancestor with an ObjectiveGroup component and adds 
	// the given subsystem to the group.
	public static void AddSubsystemToGroupInNearestAncestor(Subsystem subsystem)
	{
		// Subsystems register themselves on the nearest ancestor group; those without one stay
		// ungrouped and uncounted.
		ObjectiveGroup group = (ObjectiveGroup)Hierarchy.FindComponentInNearestAncestor(subsystem, typeof (ObjectiveGroup));
		if (group)
		{
			subsystem.group = group;
			group.m_Objectives.Add(subsystem.gameObject);
			// The count is how many ObjectiveDestroyed calls must arrive before the linked groups
			// unlock.
			group.m_NumObjectives++;
		}
	}

	IEnumerator NextObjectiveMessage ()
	{
		yield return new WaitForSeconds(1);
		GlobalControls.narrator.AddMessage ("Next objective - " + m_UnlockMessage, Narrator.Style.Command);
	}
}
