using UnityEngine;

[AddComponentMenu("Core Game Classes/Exploder")]
public class Exploder : MonoBehaviour
{
	// Desired effects
	public GameObject m_ExplosionPrefab;
	public GameObject m_WreckagePrefab;
	
	// Special handling flags
	public bool m_PutWreckageIntoParent = false;

	// Automatically explode after delay secs if the is a non-zero value
	public float m_Delay = 0;
	
	private bool m_WasDestroyed = false;
	
	void OnDestroyed()
	{
		// This guard prevents a second explosion once one has already happened.
		if (m_WasDestroyed)
			return;
		
		// With a delay of zero the explosion happens immediately; any other value schedules it.
		if (m_Delay == 0)
		{
			// No delay, just explode
			DelayedExplosion();
		}
		else
		{
			// Not an immediate explosion, wait for a bit
			Invoke("DelayedExplosion", m_Delay);
		}
	}
	
	void DelayedExplosion()
	{
		if (m_ExplosionPrefab)
		{
			GameObject explosion = (GameObject) Instantiate(m_ExplosionPrefab, transform.position, transform.rotation);
			Mover mover = explosion.GetComponent(typeof(Mover)) as Mover;
			
			if (mover && rigidbody)
			{
				// The velocity is scaled to distance per physics step, presumably the unit Mover
				// expects.
				mover.velocity = rigidbody.velocity * Time.fixedDeltaTime;
			}
			
			Destroy(explosion, 20);
		}
		
		if (m_WreckagePrefab)
		{
			GameObject wreckage = (GameObject) Instantiate(m_WreckagePrefab, transform.position, transform.rotation);
			Wreckage script = wreckage.GetComponent(typeof(Wreckage)) as Wreckage;
			
			if (rigidbody && script)
			{
				script.velocity = rigidbody.velocity;
			}
			
			if (m_PutWreckageIntoParent)
			{
				// Adjust hierarchy for new wreckage
				wreckage.transform.parent = transform.parent;
				wreckage.transform.localScale = transform.localScale;
			}
			
			// If the camera was looking at this object then switch to the wreckage
			if (GlobalControls.mainCamera.target == transform)
			{
				GlobalControls.mainCamera.target = script ? script.principlePart : wreckage.transform;
				GlobalControls.mainCamera.useTargetUpVector = false;
			}
		}
		
		// The object is removed at the end of the frame, after the prefabs above have been
		// spawned.
		Destroy(gameObject, 0);
		
		m_WasDestroyed = true;
	}
}
