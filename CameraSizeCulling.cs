/*
 * Shows any renderer that enters this trigger and, on leaving, hides only those whose bounds
 * extents are shorter than m_MinimumSize.
 */
using UnityEngine;

public class CameraSizeCulling : MonoBehaviour
{
	public float m_MinimumSize = 3.0f;
	
	void  OnTriggerEnter ( Collider c  )
	{
		Renderer r = c.GetComponent(typeof(Renderer)) as Renderer;
		if (r) {
			r.enabled = true;
		}
	}
	
	void  OnTriggerExit ( Collider c  )
	{
		Renderer r = c.GetComponent(typeof(Renderer)) as Renderer;
		if (r != null && IsObjectSmallEnoughToCull(r)) {
			r.enabled = false;
		}
	}
	
	bool  IsObjectSmallEnoughToCull ( Renderer r  )
	{
		// Squared lengths are compared: extents (2,2,2) give 12, not below 9 for size 3, so that
		// renderer stays visible.
		return (r.bounds.extents.sqrMagnitude < m_MinimumSize * m_MinimumSize);
	}
}
