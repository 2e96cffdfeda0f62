/*
 * Plays a teleport-out or teleport-in effect over a cone, a light, a particle emitter and every
 * renderer under the same root whose shared material name matches m_NormalMaterial. Each direction
 * is a coroutine with two timed phases of m_Duration seconds. Going out, the additive colour
 * brightens to white, then the renderers switch to the teleporting material and fade to clear, and
 * finally the root is placed offstage. Coming in runs the same steps in reverse. m_IsTeleporting
 * is true while a coroutine runs, and m_IsHere records which direction finished last.
 */
using UnityEngine;
using System.Collections;

public class Teleporter : MonoBehaviour
{
	public Transform m_Cone;
	public ParticleEmitter m_ParticleEmitter;
	public Light m_Light;
	public float m_Duration = 1.0f;
	public Material m_NormalMaterial;
	public Material m_TeleportingMaterial;
	
	public bool m_IsHere = true;
	bool m_IsTeleporting = false;
	
	public bool isHere { get { return m_IsHere; } }
	public bool isTeleporting { get { return m_IsTeleporting; } }
	
	ArrayList m_Renderers = new ArrayList();
	
	#region MonoBehaviour

	void Start()
	{
		TransformCone(1.0f);
		m_Cone.gameObject.active = false;
		m_ParticleEmitter.emit = false;
		m_Light.enabled = false;
		
		// Matching runs once, before any SetMaterial swap, since the swapped-in material would no
		// longer match m_NormalMaterial by name.
		Component[] renderers = transform.root.GetComponentsInChildren(typeof(Renderer));
		foreach (Renderer r in renderers)
		{
			if (r.sharedMaterial.name == m_NormalMaterial.name)
			{
				m_Renderers.Add(r);
			}
		}
		
		if (!m_IsHere)
		{
			SetMaterial(m_TeleportingMaterial);
			
			foreach (Renderer r in m_Renderers)
			{
				r.material.color = Color.clear;
				// TransparentFX is the layer renderers sit on while faded; the coroutines move
				// them back to Default while they are visible.
				r.gameObject.layer = (int)Layer.TransparentFX;
			}
		}
	}
	
	#endregion
	#region Messages
	
	public void OnMoveOnstage()
	{
		TeleportIn();
	}
	
	public void TeleportOut()
	{
		m_IsTeleporting = true;
		StartCoroutine("TeleportingOut");
	}
	
	public void TeleportIn()
	{
		m_IsTeleporting = true;
		StartCoroutine("TeleportingIn");
	}
	
	IEnumerator TeleportingOut()
	{
		m_Cone.gameObject.active = true;
		m_ParticleEmitter.emit = true;
		m_Light.enabled = true;
		foreach (Renderer r in m_Renderers)
		{
			r.gameObject.layer = (int)Layer.Default;
		}
		
		float startTime = Time.time;
		float factor;
		Color color;
		
		for (;;)
		{
			// factor rises from 0 with elapsed time and can pass 1 on the last pass; with
			// m_Duration 1 it is about 0.5 after half a second. Color.Lerp clamps it, but
			// TransformCone gets the unclamped value. The check after the yield lets that final
			// value be applied.
			factor = (Time.time - startTime) / m_Duration;
			color = Color.Lerp(Color.black, Color.white, factor);
			
			foreach (Renderer r in m_Renderers)
			{
				r.material.SetColor("_AdditiveColor2", color);
			}
			m_Light.color = color;
			// The cone factor runs 0 to 0.5 in this phase and 0.5 to 1 in the next, one sweep over
			// both.
			TransformCone(factor * 0.5f);
			
			yield return new WaitForFixedUpdate();
			
			if (factor >= 1.0f)
			{ break; }
		}
		
		m_ParticleEmitter.emit = false;
		SetMaterial(m_TeleportingMaterial);
		
		foreach (Renderer r in m_Renderers)
		{
			r.gameObject.layer = (int)Layer.TransparentFX;
		}

		startTime = Time.time;
		
		for (;;)
		{
			factor = (Time.time - startTime) / m_Duration;
			color = Color.Lerp(Color.white, Color.clear, factor);
			
			foreach (Renderer r in m_Renderers)
			{
				r.material.color = color;
			}
			color = Color.Lerp(Color.white, Color.black, factor);
			m_Light.color = color;
			TransformCone(factor * 0.5f + 0.5f);
			
			yield return new WaitForFixedUpdate();
			
			if (factor >= 1.0f)
			{ break; }
		}
		
		m_Light.enabled = false;
		m_Cone.gameObject.active = false;
		m_IsTeleporting = false;
		m_IsHere = false;
		
		// Runs only after both phases end, with m_IsHere already false.
		Offstage.PlaceOffstage(transform.root.gameObject);
	}
	
	IEnumerator TeleportingIn()
	{
		m_Cone.gameObject.active = true;
		m_Light.enabled = true;
		foreach (Renderer r in m_Renderers)
		{
			r.gameObject.layer = (int)Layer.TransparentFX;
		}
		
		float startTime = Time.time;
		float factor;
		Color color;
		
		for (;;)
		{
			factor = (Time.time - startTime) / m_Duration;
			// Lerping at 1 - factor plays the outgoing fade backwards, from clear to white.
			color = Color.Lerp(Color.white, Color.clear, 1.0f - factor);
			
			foreach (Renderer r in m_Renderers)
			{
				r.material.color = color;
			}
			color = Color.Lerp(Color.white, Color.black, 1.0f - factor);
			m_Light.color = color;
			// The cone factor falls from 1 to 0.5 here and then from 0.5 to 0, reversing the
			// outgoing sweep.
			TransformCone(1.0f - factor * 0.5f);
			
			yield return new WaitForFixedUpdate();
			
			if (factor >= 1.0f)
			{ break; }
		}
		
		m_ParticleEmitter.emit = true;
		SetMaterial(m_NormalMaterial);
		
		foreach (Renderer r in m_Renderers)
		{
			r.gameObject.layer = (int)Layer.Default;
		}
		
		startTime = Time.time;
		
		for (;;)
		{
			factor = (Time.time - startTime) / m_Duration;
			color = Color.Lerp(Color.white, Color.black, factor);
			
			foreach (Renderer r in m_Renderers)
			{
				r.material.SetColor("_AdditiveColor2", color);
			}
			m_Light.color = color;
			TransformCone(1.0f - (factor * 0.5f + 0.5f));
			
			yield return new WaitForFixedUpdate();
			
			if (factor >= 1.0f)
			{ break; }
		}
		
		m_ParticleEmitter.emit = false;
		m_Light.enabled = false;
		m_Cone.gameObject.active = false;
		m_IsTeleporting = false;
		m_IsHere = true;
	}
	
	#endregion
	#region Utility
	
	void TransformCone(float factor)
	{
		// Factors 0 and 1 give a radial scale of 0, and 0.5 gives 1. Depth goes from 1 through 0
		// to -1, so at factor 0.25 the scale is about (70.7, 70.7, 50).
		if (m_Cone)
		{
			// scale from cylinder to cone and back
			float radial = Mathf.Sin(factor * Mathf.PI);
			// scale from deep to shallow
			m_Cone.localScale = new Vector3(radial, radial, 1 - factor * 2) * 100;
		}
	}
	
	void SetMaterial(Material material)
	{
		foreach (Renderer renderer in m_Renderers)
		{
			renderer.material = material;
		}
	}
	
	#endregion
}
