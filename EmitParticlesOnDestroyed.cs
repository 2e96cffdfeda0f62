/*
 * Turns on continuous emission when destroyed, if an emitter is present.
 */
using UnityEngine;

public class EmitParticlesOnDestroyed : MonoBehaviour
{
	void OnDestroyed()
	{
		if (particleEmitter)
		{
			particleEmitter.emit = true;
		}
	}
}
