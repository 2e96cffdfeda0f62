/*
 * Runs an endless coroutine that emits engine particles by hand. Their velocity and size scale
 * with the speed of the root rigidbody. Bursts are spaced by the emitter's emission-rate range.
 */
using UnityEngine;
using System.Collections;

public class EngineFlare : MonoBehaviour
{
	public Transform[] m_EnginePositions;
	public float m_MinSpeed = 15;
	public float m_MaxSpeed = 20;
	public float m_MinSizeFactor = 0.8f;
	public float m_MaxSizeFactor = 1.2f;
	public bool m_ScriptIsOnOnlyEngine = false;
	
	IEnumerator Start()
	{
		float speedRange = m_MaxSpeed - m_MinSpeed;
		float sizeFactorRange = m_MaxSizeFactor - m_MinSizeFactor;
		
		while (true)
		{
			float velocity = transform.root.rigidbody.velocity.magnitude;
			// Maps speed linearly to 0..1 between the min and max speeds; with the defaults, 17.5
			// gives intensity 0.5 and a size factor of 0.4·0.5+0.8 = 1.0.
			float intensity = (Mathf.Clamp(velocity - m_MinSpeed, 0, speedRange) / speedRange);
			float sizeFactor = sizeFactorRange * intensity + m_MinSizeFactor;
	
			if (m_ScriptIsOnOnlyEngine)
			{
				// With one engine, particles start at the emitter's own origin.
				particleEmitter.Emit(Vector3.zero, particleEmitter.localVelocity * sizeFactor,
					Random.Range(particleEmitter.minSize, particleEmitter.maxSize) * sizeFactor,
					Random.Range(particleEmitter.minEnergy, particleEmitter.maxEnergy),
					Color.white);
			}
			else
			{
				// Create flames from each engine
				foreach (Transform engine in m_EnginePositions)
				{
					particleEmitter.Emit(engine.localPosition, particleEmitter.localVelocity * sizeFactor,
						Random.Range(particleEmitter.minSize, particleEmitter.maxSize) * sizeFactor,
						Random.Range(particleEmitter.minEnergy, particleEmitter.maxEnergy),
						Color.white);
				}
			}
			
			// Waits one over a random rate from the emitter's range, so 10 per second means a 0.1
			// s pause.
			yield return new WaitForSeconds(1/Random.Range(particleEmitter.minEmission, particleEmitter.maxEmission));
		}
	}
}
