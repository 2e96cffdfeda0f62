/*
 * Turns off the attached particle emitter after duration seconds.
 */
using System.Collections;
using UnityEngine;

public class ParticleEmitterStopper : MonoBehaviour
{
  public float duration = 0.1f;
  
  IEnumerator Start( )
  {
    yield return new WaitForSeconds (duration);
    particleEmitter.emit = false;
  }
}
