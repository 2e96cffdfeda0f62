//
// The "shield" is really just sparks that radiate from the lump of
// debris when it's struck.  Damage is inflicted on a 1-for-1 basis
// for debris-only impacts, and the spark effect is proportional to
// the damage indicator.
//
using UnityEngine;

/// <summary>
/// Strength runs from 0 up to m_MaximumStrength. At zero the shield is broken, and it stays down
/// until m_RestartDelay has passed.
/// </summary>
[AddComponentMenu("Core Game Classes/Shield")]
public class Shield : MonoBehaviour
{
	/**** CONSTANTS ****/
	public float m_ShieldFlashDelay = 0.20f;	// shield flashes for this duration when struck
	public float m_MaximumStrength = 1.00f;		// damage before shield is destroyed
	public float m_RechargeRate = 0.1f;			// amount of shield recovered per-second
	public float m_RestartDelay = 2.0f;			// shield shuts off, recharges after this duration

	/**** PROPERTIES ****/
	public ParticleEmitter m_Shield;			// shield burst particle emitter
	public Destructible m_Destructible;			// our associated destructible object
	float m_RemainingFlashDelay = 0;			// shield flash remaining duration
	float m_Strength;							// current shield strength
	float m_RemainingRestartDelay;				// remaining time until shield recharge begins
	public GameObject m_ShieldBurstPrefab;		// play this prefab when we're damaged (nonstandard)
	public float strength { get { return m_Strength; } }
	public float maximumStrength { get { return m_MaximumStrength; } }
	/// <summary>
	/// A broken shield holds exactly 0, so any positive strength means it is up.
	/// </summary>
	public bool isActive { get { return m_Strength > 0; } }

	/**** INITIALIZATION ****/
	void Start( )
	{
		// if our GameObject has a "Combatant" (Player) attached to it, let it "own" us
		Combatant combatant = GetComponent( typeof( Combatant ) ) as Combatant;
		if (combatant)
			combatant.shield = this;
		m_Strength = m_MaximumStrength;
		// make our associated destructible shielded, too
		if (m_Destructible)
			m_Destructible.isShielded = true;
	}

	//
	// Periodic processing for the shield
	// 
	void Update( )
	{
		// Sparks stop only once the flash timer runs out, and each hit resets that timer.
		if (m_Strength > 0)
		{
			// decrement shield flash timer
			if (m_RemainingFlashDelay > 0)
				m_RemainingFlashDelay -= Time.deltaTime;
			else
			// turn off the shield when flash duration passes
				m_Shield.emit = false;

			// recharge our shield
			if (m_Strength < m_MaximumStrength)
			{
				// With a rate of 0.1 a shield of strength 1 refills from empty in about 10
				// seconds.
				m_Strength += m_RechargeRate * Time.deltaTime;
				m_Strength = Mathf.Clamp( m_Strength, 0, m_MaximumStrength );
			}
			// keep shielded true for our destructible
			if (m_Destructible)
				m_Destructible.isShielded = true;
		}
		else
		{
			// decrement restart timer
			m_RemainingRestartDelay -= Time.deltaTime;
			// Past the delay, strength becomes 0.01, so next frame takes the recharge branch and
			// OnShieldRestart is sent once per break.
			if (m_RemainingRestartDelay <= 0)
			{
				// increment shield strength gradually
				m_Strength += 0.01f;
				// notify the player and other objects
				SendMessage("OnShieldRestart", null, SendMessageOptions.DontRequireReceiver);
			}
			if (m_Destructible)
				m_Destructible.isShielded = false;
		}
	}

	/**** FUNCTIONS ****/
	//
	// Generate a spray of particles to indicate the shield is active
	// and reduce its strength by the amount specified
	//
	void ShieldHit( float damage )
	{
		// a broken shield takes no hits, so its restart delay runs from the break
		if (!isActive)
			return;
		// cause the shield to radiate sparks
		m_Shield.emit = true;
		m_RemainingFlashDelay = m_ShieldFlashDelay;
		// reduce shield strength
		m_Strength -= damage;
		// Damage beyond the remaining strength is discarded.
		if (m_Strength <= 0)
		{
			m_Shield.emit = false;
			m_RemainingRestartDelay = m_RestartDelay;
			m_Strength = 0;
			GameObject burst = (GameObject )Instantiate( m_ShieldBurstPrefab, transform.position, transform.rotation );
			Destroy( burst, 20.0f );
		}
	}

	/**** MESSAGES ****/
	//
	// The shield was struck by something
	//
	void OnCollisionEnter( )
	{
		// Zero damage only restarts the flash timer, so collisions show sparks without weakening
		// the shield.
		ShieldHit( 0.00f );
		if (m_Shield.audio)
			m_Shield.audio.Play( );
	}

	//
	// The shield remains in contact with something
	//
	void OnCollisionStay( )
	{
		// Called every frame of contact, this keeps resetting the flash timer so sparks last as
		// long as the touch.
		ShieldHit( 0.00f );		// make particles radiate, but don't reduce health
	}

	//
	// The shield was hit by a Bullet
	//
	void OnBulletHit( Bullet bullet )
	{
		ShieldHit( bullet.damage );
		if (m_Shield.audio)
			m_Shield.audio.Play( );
	}

	//
	// A debris object just harmed us
	//
	void OnDamage( float damage )
	{
		ShieldHit( damage );
		if (m_Shield.audio)
			m_Shield.audio.Play( );
	}
}
