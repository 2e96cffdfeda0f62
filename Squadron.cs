using UnityEngine;
using System.Collections;

//
// A "squadron" is one or more characters that belong together
// that try to stay together.  The squadron leader is the first
// pilot to join; the rest of the pilots will stay in formation
// around the squadron leader.
//
[System.Serializable]
public class Squadron : IEnumerable
{
	/**** Properties ****/
	Combatant m_Leader;
	ArrayList m_Members = new ArrayList( );

	//
	// The current squadron leader; this can be changed later
	//
	#region leader
	public Combatant leader
	{
		get { return m_Leader; }
		// Assigning a non-member is ignored, so the leader is always someone who was added.
		set { if (m_Members.Contains(value)) m_Leader = value; }
	}
	#endregion

	//
	// How many combatants are left in the squadron
	//
	#region membersRemaining
	public int membersRemaining
	{
		get
		{
			int count = 0;
			foreach (Combatant member in m_Members)
			{
				// Destroyed Unity objects test false, so only living members are counted.
				if (member)
					count++;
			}
			return count;
		}
	}
	#endregion

	//
	// How many members are in the squadron; they don't go
	// away, so this is the same number it's always been.
	//
	#region Count
	public int Count
	{
		// This includes destroyed members and null slots.
		get { return m_Members.Count; }
	}
	#endregion

	//
	// Index into the squadron's members.
	//
	#region indexer
	public Combatant this[int index]
	{
		get { return (Combatant)m_Members[index]; }
	}
	#endregion

	//
	// Add a combatant to the squadron.  If this is the first
	// combatant, set the leader to this member.  Otherwise,
	// tell the member to "escort" the leader.
	//
	public void Add(Combatant member)
	{
		if (!m_Members.Contains(member))
		{
			// A freed null slot is reused before the list grows. Filling one does not run the
			// leader check below unless the list holds a single entry.
			int i = m_Members.IndexOf( null );
			if (i >= 0)
				m_Members[i] = member;
			else
				m_Members.Add( member );
			member.squadron = this;
			if (m_Members.Count == 1)
				m_Leader = member;
			else
				member.SendMessage( "Escort", m_Leader, SendMessageOptions.DontRequireReceiver );
		}
	}

	//
	// If a combatant joined the squadron and then left it,
	// remove it from the squadron.
	//
	public void Remove(Combatant member)
	{
		// Later members shift down one index, which changes their formation slot.
		m_Members.Remove( member );
	}

	//
	// The "formation" the squadron uses for its position is
	// a diamond in front of the member you're protecting.
	//
	public Vector3 PositionForMember(Combatant member)
	{
		Vector3 delta = Vector3.zero;
		if (m_Members.Contains( member ))
		{
			int n = m_Members.IndexOf( member );
			// Slots repeat every four members, so index 5 takes the case 1 offset. A non-member
			// gets a zero offset.
			switch (n % 4)
			{
			case 0:
				delta = new Vector3( 10, -5, 30 );
				break;
			case 1:
				delta = new Vector3( -5, 3, 20 );
				break;
			case 2:
				delta = new Vector3( 3, 5, 15 );
				break;
			case 3:
				delta = new Vector3( -4, 3, -7 );
				break;
			}
		}
		return delta;
	}

	//
	// All members are told to engage combat
	//
	public void OrderToEngage(  )
	{
		foreach (Combatant member in m_Members)
		{
			// Destroyed members are skipped, so orders reach only surviving pilots.
			if (member)
				member.SendMessage("OnOrderToEngage", null, SendMessageOptions.DontRequireReceiver );
		}
	}

	//
	// All members are told to return to base
	//
	public void OrderToReturn(  )
	{
		foreach (Combatant member in m_Members)
		{
			if (member)
				member.SendMessage("OnOrderToReturn", null, SendMessageOptions.DontRequireReceiver );
		}
	}

	/**** IEnumerable ****/
	public IEnumerator GetEnumerator(  )
	{
		foreach (Combatant member in m_Members)
			yield return member;
	}
}
