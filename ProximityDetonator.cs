/*
 * Sets off destruction of its root object m_Delay seconds after a matching collider enters its
 * trigger. A match is either the transform last given by an OnSetTarget message or, when
 * m_Untargeted is set, any non-trigger collider whose Combatant is of another faction.
 */
using UnityEngine;

public class ProximityDetonator : MonoBehaviour
{
	public float m_Delay;
	public Combatant.Faction m_CreatorFaction;
	public bool m_Untargeted = false;

	protected Transform m_Target;

	private void OnTriggerEnter(Collider other)
	{
		if (m_Target == other.transform)
		{
			Invoke("Detonate", m_Delay);
		}
		else if (m_Untargeted && !other.isTrigger)
		{
            Combatant combatant = other.GetComponent(typeof(Combatant)) as Combatant;
			if (combatant != null && combatant.faction != m_CreatorFaction)
			{
				Invoke("Detonate", m_Delay);
			}
		}
	}

    private void OnSetTarget(Transform target)
    {
        m_Target = target;
    }

	private void Detonate()
	{
		// Sends OnDestroyed to every component under the root, passing this detonator.
		transform.root.BroadcastMessage("OnDestroyed", this, SendMessageOptions.DontRequireReceiver);
	}
}
