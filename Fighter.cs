using UnityEngine;

[AddComponentMenu("Core Game Classes/Fighter")]
public sealed class Fighter : MonoBehaviour
{
	// Basic information about the craft
	public float m_Thrust = 5;
	public float m_TurnRate = 1;
	public float m_RollRate = 1;
	
	// Current inputs that have been given
	public bool m_IsPowered = false;
	private float m_Pitch;
	private float m_Yaw;
	private float m_Roll;
	private float m_Throttle;
	
	private bool m_PrimaryTrigger = false;
	private bool m_SecondaryTrigger = false;
	
	private Combatant m_Combatant;
	private GunScheduler[] m_Guns = new GunScheduler[2];

	public bool isPowered
	{
		get
		{
			return m_IsPowered;
		}
		set
		{
			m_IsPowered = value;
		}
	}
	
	public float yokePitch
	{
		get
		{
			return m_Pitch;
		}
		set
		{
			m_Pitch = value;
		}
	}
	
	public float yokeYaw
	{
		get
		{
			return m_Yaw;
		}
		set
		{
			m_Yaw = value;
		}
	}
	
	public float yokeRoll
	{
		get
		{
			return m_Roll;
		}
		set
		{
			m_Roll = value;
		}
	}

	public float throttle
	{
		get
		{
			return m_Throttle;
		}
		set
		{
			m_Throttle = value;
		}
	}
	
	public bool primaryTrigger
	{
		get
		{
			return m_PrimaryTrigger;
		}
		set
		{
			m_PrimaryTrigger = value;
		}
	}
	
	public bool secondaryTrigger
	{
		get
		{
			return m_SecondaryTrigger;
		}
		set
		{
			m_SecondaryTrigger = value;
		}
	}

	void Awake()
	{
		m_Combatant = Combatant.Get(this);
	}

	void Start()
	{
		if (m_Combatant)
		{
			m_Combatant.AddToRadar();
		}
		
		// Identify triggers
		Component[] components = GetComponentsInChildren(typeof(GunScheduler));
		
		foreach (GunScheduler gun in components)
		{
			switch(gun.triggerName)
			{
			case "primary":
				m_Guns[0] = gun;
				break;
			case "secondary":
				m_Guns[1] = gun;
				break;
			}
		}
	}

	void FixedUpdate()
	{
		// Only operate if the fighter is running
		if (m_IsPowered)
		{
			// Apply forces to steer the fighter
			float thrustFactor = 1;
			
			// Throttle within a 0.1 dead zone leaves the base thrust. A throttle of 1 gives 2.2.
			if (throttle > 0.1f)
			{
				thrustFactor += throttle * 1.2f;
			}
			else if (throttle < -0.1f)
			{
				// thrustFactor is still 1 here, so reverse throttle always gives 0.7, whatever its
				// size.
				thrustFactor -= (1 - thrustFactor * 0.7f);
			}
				
			// Calculate turn reduction if we are approaching maximum rotational speed
			float turnReduction = 10 / (rigidbody.velocity.magnitude + 0.1f);
			
			rigidbody.AddRelativeForce(new Vector3(0, 0, m_Thrust * thrustFactor));
			rigidbody.AddRelativeTorque(new Vector3(0, 0, -yokeRoll * m_RollRate * turnReduction));
			rigidbody.AddRelativeTorque(new Vector3(0, yokeYaw * m_TurnRate * turnReduction, 0));
			rigidbody.AddRelativeTorque(new Vector3(-yokePitch * m_TurnRate * turnReduction, 0, 0));
		}
	}
	
	void Update()
	{
		// Only operate if the fighter is running.
		if (m_IsPowered)
		{
			// Turn on or off guns
			if (m_Guns[0])
			{
				m_Guns[0].firing = m_PrimaryTrigger;
			}
	
			if (m_Guns[1])
			{
				m_Guns[1].firing = m_SecondaryTrigger;
			}
		}
		else
		{
			TurnOffGuns();
		}
	}
	
	void OnPowerOn()
	{
		m_IsPowered = true;
		
		// m_Combatant is used without a check, so this needs a Combatant on the same object.
		if (m_Combatant.pilot)
		{
			// Let the pilot take control again
			m_Combatant.pilot.enabled = true;
		}
	}
	
	void OnPowerOff()
	{
		if (m_Combatant.pilot)
		{
			// Stop the pilot from controlling us while we're inactive
			m_Combatant.pilot.enabled = false;
		}

		m_IsPowered = false;
	}
	
	private void TurnOffGuns()
	{
		// Turn off guns
		if (m_Guns[0])
		{
			m_Guns[0].firing = false;
		}

		if (m_Guns[1])
		{
			m_Guns[1].firing = false;
		}
	}

	/// <summary>
	/// Only index 0 or 1 is valid, and an empty slot returns null.
	/// </summary>
	public GunScheduler GunScheduler(int index)
	{
		return m_Guns[index];
	}	
}
