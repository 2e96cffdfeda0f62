/*
 * Keeps a rigidbody hovering at a set height over the skimmable surface layer and leaning to match
 * that surface. Every physics step it reapplies the last computed downforce and torque. Every
 * fourth frame it recomputes them from a ray cast along the body's own down axis when that ray
 * hits, otherwise from the last surface point it recorded.
 */
using UnityEngine;

public class SurfaceSkimmer : MonoBehaviour
{
	const float kRayLength = 10.0f;
	
	public float hoverHeight = 3.0f;
	public float hoverForce = 1.0f;
	
	Vector3 m_LastDownforce;
	Vector3 m_LastTorque;
	Vector3 m_LastKnownSurfacePoint;
	
	void FixedUpdate()
	{
		// Applied on every step, including those between samples, so the stored values act as a
		// held force.
		rigidbody.AddForce(m_LastDownforce);
		rigidbody.AddTorque(m_LastTorque);
		if (Time.frameCount % 4 == 0)
		{
			// sampled every few frames; based on whether a ray hits the
			// surface in question, else on the last known surface point.
			
			Vector3 ray = transform.rotation * Vector3.down;
			Vector3 up = -ray;
			
			RaycastHit hit1;
			Vector3 surfaceNormal;
			
			// The mask limits the rays to the skimmable surface layer.
			if (Physics.Raycast(transform.position, ray, out hit1, kRayLength, (int)Layer.SkimmableSurfaceBit))
			{
				surfaceNormal = hit1.normal;
				// Scaled by how far the hit lies beyond hoverHeight: at distance 5, with
				// hoverHeight 3 and hoverForce 1, the push is 2 along down; at distance 1 it is
				// -2, pushing up.
				m_LastDownforce = ray * (hit1.distance - hoverHeight) * hoverForce;
				
				RaycastHit hit2;
				// A second ray tilted toward the direction of travel samples the surface ahead,
				// and its normal is averaged in.
				if (Physics.Raycast(transform.position, ray + rigidbody.velocity.normalized, out hit2, kRayLength, (int)Layer.SkimmableSurfaceBit))
				{
					surfaceNormal = (surfaceNormal + hit2.normal).normalized;
				}
				
				float angleToNormal = Mathf.Acos(Vector3.Dot(up, surfaceNormal));
				// For near-parallel vectors the cross product is tiny, so the torque is left as it
				// was.
				if (angleToNormal > 0.001f)
				{
					Vector3 cross = Vector3.Cross(up, surfaceNormal);
					m_LastTorque = cross * angleToNormal;
				}
				
				m_LastKnownSurfacePoint = hit1.point;
			}
			else
			{
				Vector3 delta = transform.position - m_LastKnownSurfacePoint;
				
				m_LastDownforce = ray * (delta.magnitude - hoverHeight) * hoverForce;
				
				delta = delta.normalized;
				
				float angleToNormal = Mathf.Acos(Vector3.Dot(up, delta));
				if (angleToNormal > 0.001f)
				{
					Vector3 cross = Vector3.Cross(up, delta);
					m_LastTorque = cross * angleToNormal;
				}
			}
		}
	}
}
