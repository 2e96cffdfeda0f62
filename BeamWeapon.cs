/*
 * An instant-hit beam: on Start it raycasts along its forward from m_NearCutOff out to m_Length,
 * runs the inherited hit effects on the first collider struck, and sets the line renderer's end to
 * the hit or to full length.
 */
using UnityEngine;
			
public class BeamWeapon : Bullet
{
	public LineRenderer m_LineRenderer;
	public float m_NearCutOff;
	public float m_Length = 80.0f;
	
	public float length {
		get {
			return m_Length;
		}
	}
	
	void  Start ()
	{
		float length = m_Length;
		
		int oldLayer = 0;
		
		if (m_Creator) {
			oldLayer = m_Creator.gameObject.layer;
			// The shooter is moved to the ignore-raycast layer only for this cast, so the beam
			// cannot strike it, and is restored afterwards.
			m_Creator.gameObject.layer = (int)Layer.IgnoreRaycast;
		}
		
		Vector3 forward = transform.forward;
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(transform.position + forward*m_NearCutOff, forward, out hit, m_Length - m_NearCutOff, ~((int)Layer.TransparentFXBit | (int)Layer.IgnoreRaycastBit))) {
			m_BurstOffset = transform.InverseTransformPoint(hit.point);
			BulletEffects(hit.collider);
			// hit.distance is measured from the offset start, so the cut-off is added back:
			// cut-off 2 and a hit 10 further on give a length of 12.
			length = m_NearCutOff + hit.distance;
		}
		m_LineRenderer.SetPosition(1, new Vector3(0, 0, length));
		
		if (m_Creator) {
			m_Creator.gameObject.layer = oldLayer;
		}
		
		// Detached children survive the Destroy that BulletEffects issues on this object.
		transform.DetachChildren();
	}
}
