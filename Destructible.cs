using UnityEngine;

[AddComponentMenu("Core Game Classes/Destructible")]
public class Destructible : MonoBehaviour
{
	// Maximum possible strength of this destructible device
	// - strength will be initialised to this if it's zero (primarily this will be in the editor because we want to assign this only once
	public float m_MaxStrength = 1; 
	
	// Current strength of this destructible device
	public float m_Strength = 0;

	// Indicates whether this device can actually be damaged.
	public bool m_Invulnerable = false;
	
	// Indicates whether this device is shielded.
	private bool m_Shielded = false;
	
	// Indicates whether this device is destroyed.
	private bool m_Destroyed = false;
	private bool m_DestroyedByPlayer = false;
	
	public float maxStrength
	{
		get
		{
			return m_MaxStrength;
		}
	}
	
	public float strength
	{
		get
		{
			return m_Strength;
		}
	}
	
	public bool isInvulnerable
	{
		get
		{
			return m_Invulnerable;
		}
		set
		{
			m_Invulnerable = value;
		}
	}
	
	public bool isShielded
	{
		get
		{
			return m_Shielded;
		}
		set
		{
			m_Shielded = value;
		}
	}
	
	public bool destroyedByPlayer
	{
		get
		{
			return m_DestroyedByPlayer;
		}
	}
			
	/// <summary>
	/// Initalises the strength to maximum strength if it is not already set.
	/// </summary>
	void Awake()
	{
		Combatant combatant = Combatant.Get(this);
		
		if (combatant)
		{
			combatant.destructible = this;
		}
		
		// A strength of zero means unset, so a piece always starts at full strength unless a
		// nonzero value was set.
		if (m_Strength == 0)
		{
			m_Strength = m_MaxStrength;
		}
	}
	
	/// <summary>
	/// Call this is you have received a bullet hit.
	/// </summary>
	/// <param name='bullet'>
	/// Bullet.
	/// </param>
	void OnBulletHit(Bullet bullet)
	{
		// Shielded, invulnerable or already destroyed pieces ignore the hit entirely.
		if (!m_Invulnerable && !m_Destroyed && !m_Shielded)
		{
			m_Strength -= bullet.damage;
			ExplodeIfDestroyed(bullet.wasFiredByPlayer);
		}
	}
	
	/// <summary>
	/// Call this if you are received non-bullet damage.
	/// </summary>
	/// <param name='damage'>
	/// Damage.
	/// </param>
	void OnDamage(float damage)
	{
		if (!m_Invulnerable && !m_Destroyed && !m_Shielded)
		{
			m_Strength -= damage;
			ExplodeIfDestroyed(false);
		}
	}
	
	private void ExplodeIfDestroyed(bool hitByPlayer)
	{		
		// The m_Destroyed guard makes the broadcast happen only once. Strength is clamped so it
		// never shows as negative.
		if (!m_Destroyed && m_Strength <= 0)
		{
			// Only a killing hit from the player marks the piece as destroyed by the player.
			if (hitByPlayer)
			{
				m_DestroyedByPlayer = true;
			}
			
			// So we explode once it is zero
			m_Strength = 0;
			
			// Notify all other devoices on this one to self destruct
			BroadcastMessage("OnDestroyed", this, SendMessageOptions.DontRequireReceiver);
			m_Destroyed = true;
		}
	}
	
	/// <summary>
	/// The search starts at item and walks toward the root for the closest Destructible.
	/// </summary>
	public static Destructible FindRoot(Transform item)
	{
		return (Destructible) Hierarchy.FindComponentInNearestAncestor(item, typeof(Destructible));
	}
}
