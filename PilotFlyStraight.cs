/*
 * Flies an AI ship at random. Update picks a new action when its timer runs out and sets thrust
 * and yaw, which FixedUpdate applies as forces. The guns are forced off every frame.
 */
using UnityEngine;

public sealed class PilotFlyStraight : MonoBehaviour
{
	public ParticleEmitter gunLeft;
	public ParticleEmitter gunRight;
	
	Combatant m_Combatant;
	
	float timeUntilChange = 0;

	enum Action
	{
		First = 0,
	
		Fly = 1,
		TurnLeft,
		TurnRight,
	
		Last,
	};
	Action action = Action.Fly;
	
	public float thrustScale = 1;
	public float slewScale = 0.5f;
	public float yawScale = 0.2f;
	
	float m_Thrust;
	float m_Yaw;

	void Start ()
	{
		m_Combatant = (Combatant)GetComponent(typeof(Combatant));
		m_Combatant.AddToRadar();
	}

	void FixedUpdate()
	{
		rigidbody.AddRelativeForce(new Vector3(0, 0, m_Thrust));
		rigidbody.AddRelativeTorque(new Vector3(0, m_Yaw, 0));
	}

	void Update ()
	{
		timeUntilChange -= Time.deltaTime;
		
		if (timeUntilChange < 0)
		{
			// The integer upper bound is exclusive, so First through TurnRight can be picked.
			// First lasts a short time and applies no yaw, the same as flying straight.
			action = (Action)Random.Range ((int)Action.First, (int)Action.Last);
			if (action == Action.Fly)
			{
				// Straight flight lasts 1 to 4 seconds; turns last 0.2 to 0.5 seconds.
				timeUntilChange = 1 + Random.value * 3;
			}
			else
			{
				timeUntilChange = 0.2f + Random.value * 0.3f;
			}
		}
		
		m_Thrust = thrustScale;
		m_Yaw = 0;
		
		switch (action)
		{
			case Action.TurnLeft:
				m_Yaw = -yawScale;
				break;
			case Action.TurnRight:
				m_Yaw = yawScale;
				break;
		}

		gunRight.emit = false;
		gunLeft.emit = false;
		
	}
	
}
