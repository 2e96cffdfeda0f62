/*
 * Holds a fighting unit's faction, target type and links to its sibling components, which other
 * components fill in through the setters, as Destructible does in Awake. Start stamps a spawn time
 * and registers the unit with the score keeper, and the OnDestroyed message takes it off the radar
 * and out of the score keeper. Targeting scans every object tagged Target, keeps hostile
 * Combatants and picks the one with the lowest priority. That priority multiplies distance, an
 * optional view-angle term and a preference weight from RateTarget.
 */
using UnityEngine;

[AddComponentMenu("Core Game Classes/Combatant")]
public sealed class Combatant : MonoBehaviour
{
	// Fundamental defining information about this combatant
	public Faction m_Faction;
	public TargetMatch m_TargetType;
	/// <summary>
	/// Our own preferences; RateTarget and ThreatFrom score other combatants' target types against
	/// this.
	/// </summary>
	public TargetMatch m_PreferredTargetTypes;
	
	// Other aspects of the combatant
	private Pilot m_Pilot;
	private Combatant m_AttackingTarget;
	private Squadron m_Squadron;
	private PlayerCandidate m_PlayerCandidate;
	private Destructible m_Destructible;
	private Shield m_Shield;
	private VelocityTracker m_VelocityTracker;
	
	// How large is the boundary for proximity testing
	public float m_ProximityRadius = 2;
	
	// What name will be shown int he radar and elsewhere
	public string m_DisplayName = "Unknown";
	public int m_DebugAIStateIndex = 0;

	// Use this to determine how long the object has been going for.
	private float m_Lifetime;

	public enum Faction
	{
		None,
		Friendly,
		Hostile
	}

	public Faction faction
	{
		get
		{
			return m_Faction;
		}
	}
	
	public TargetMatch targetType
	{
		get
		{
			return m_TargetType;
		}
	}
	
	public Pilot pilot
	{
		get
		{
			return m_Pilot;
		}
		
		set
		{
			m_Pilot = value;
		}
	}
	
	public Combatant leader
	{
		get
		{
			return (m_Squadron == null) ? null : m_Squadron.leader;
		}
	}
	
	public Combatant attackingTarget
	{
		get
		{
			return m_AttackingTarget;
		}
		
		set
		{
			m_AttackingTarget = value;
		}
	}
	
	public Squadron squadron
	{
		get
		{
			return m_Squadron;
		}
		
		set
		{
			m_Squadron = value;
		}
	}
	
	public PlayerCandidate playerCandidate
	{
		get
		{
			return m_PlayerCandidate;
		}
		
		set
		{
			m_PlayerCandidate = value;
		}
	}
	
	public Destructible destructible
	{
		get
		{
			return m_Destructible;
		}
		
		set
		{
			m_Destructible = value;
		}
	}
	
	public Shield shield
	{
		get
		{
			return m_Shield;
		}
		
		set
		{
			m_Shield = value;
		}
	}
		
	public VelocityTracker velocityTracker
	{
		get
		{
			return m_VelocityTracker;
		}
		set
		{
			m_VelocityTracker = value;
		}
	}

	/// <summary>
	/// Seconds elapsed since Start stamped m_Lifetime.
	/// </summary>
	public float lifetime
	{
		get
		{
			return Time.time - m_Lifetime;
		}
	}

	public string displayName
	{
		get
		{
			return m_DisplayName;
		}
		
		set
		{
			m_DisplayName = value;
		}
	}
	
	/// <summary>
	/// Returns the Combatant on the same GameObject, or null if it has none.
	/// </summary>
	public static Combatant Get(MonoBehaviour m)
	{
		return (Combatant) m.GetComponent(typeof(Combatant));
	}
	
	public static Combatant Get(GameObject g)
	{
		return (Combatant) g.GetComponent(typeof(Combatant));
	}

	void Start()
	{
		m_Lifetime = Time.time;
		// Only the score keeper is joined here; the radar is joined separately through AddToRadar,
		// as Fighter does in its Start.
		GlobalControls.scoreKeeper.AddCombatant(this);
	}

	/// <summary>
	/// Runs on the OnDestroyed message, which Destructible and Debris broadcast.
	/// </summary>
	void OnDestroyed()
	{
		RemoveFromRadar();
		GlobalControls.scoreKeeper.RemoveCombatant(this);
	}
	
	void OnSetFaction(Faction newFaction)
	{
		m_Faction = newFaction;
	}

	public void AddToRadar()
	{
		GlobalControls.radar.AddTarget(this);
	}

	public void RemoveFromRadar()
	{
		GlobalControls.radar.RemoveTarget(this);
	}

	public Combatant FindBestTarget(Transform fromTransform, float maxDistance, float angle)
	{
		return FindBestTarget(fromTransform.position, fromTransform.rotation * Vector3.forward, maxDistance, angle);
	}
	
	/// <summary>
	/// Only targets strictly inside the view cone count, and on a tie the first one found is kept.
	/// </summary>
	public Combatant FindBestTarget(Vector3 point, Vector3 direction, float maxDistance, float angle)
	{
		GameObject[] targets = GameObject.FindGameObjectsWithTag("Target");
		float bestPriority = float.PositiveInfinity;
		Combatant result = null;
		
		foreach (GameObject g in targets)
		{
			Vector3 relEnemyPos = g.transform.position - point;
			float origAngle = Vector3.Angle(direction, relEnemyPos);

			if (origAngle < angle)
			{
				Combatant c = Combatant.Get(g);
			
				if (c != null && IsHostileTo(c))
				{
					float origDist = relEnemyPos.magnitude;
					
					// Factor in the angle from our forward view
					float priority = origDist * (origAngle + 1) * RateTarget(c);
					
					// The +1 stops a dead-ahead target (angle 0) from scoring zero; e.g. 100 m, 9°
					// and weight 100 give 100·10·100 = 100000, and the lowest value wins.
					if (priority < bestPriority)
					{
						result = c;
						bestPriority = priority;
					}
				}
			}
		}
		return result;
	}
	
	public Combatant FindBestTarget(Vector3 point, float maxDistance)
	{
		GameObject[] targets = GameObject.FindGameObjectsWithTag("Target");
		float bestPriority = float.PositiveInfinity;
		Combatant result = null;
		
		foreach (GameObject g in targets)
		{
			Vector3 relEnemyPos = g.transform.position - point;
			Combatant c = Combatant.Get(g);
			
			if (c != null && IsHostileTo(c))
			{
				float origDist = relEnemyPos.magnitude;
				// Same rating without the angle term, so a hostile in any direction qualifies.
				float priority = origDist * RateTarget(c);
				
				if (priority < bestPriority)
				{
					result = c;
					bestPriority = priority;
				}
			}
		}
		return result;
	}

	public bool IsVisible (Vector3 point, Vector3 direction, float maxDistance)
	{
		bool result = false;
		RaycastHit hit;
		// Casts against every layer except TransparentFX and Ignore Raycast.
		if (Physics.Raycast(point, direction, out hit, maxDistance, ~((int)Layer.TransparentFXBit | (int)Layer.IgnoreRaycastBit)))
		{
			// Make sure something hit us
			float dist = (transform.position - hit.point).magnitude;
			// Visible only when the first hit lands within m_ProximityRadius of this transform's
			// position.
			if (dist < m_ProximityRadius)
			 {
				result = true;
			}
		}
		
		return result;
	}

	public bool IsHostileTo(Combatant combatant)
	{
		bool result = false;
		switch (combatant.faction)
		{
		// A combatant with no faction is never a target.
		case Faction.None:
			result = false;
			break;
		case Faction.Friendly:
		case Faction.Hostile:
			// Friendly and Hostile differ from each other and from None, so a caller in faction
			// None treats both as hostile.
			result = (combatant.faction != faction);
			break;
		}
		
		return result;
	}
	
	public float RateTarget(Combatant combatant)
	{
		// Higher preference ratings give a smaller weight: rating 3 gives (5-3)·50 = 100, and
		// rating 5 gives 0, which zeroes the whole priority product.
		return (5 - m_PreferredTargetTypes.RateTarget(combatant.m_TargetType)) * 50;
	}
	
	public int ThreatFrom(Combatant combatant)
	{
		// The same rating seen from the other side: how strongly that combatant prefers our type.
		return combatant.m_PreferredTargetTypes.RateTarget(m_TargetType);
	}
}
