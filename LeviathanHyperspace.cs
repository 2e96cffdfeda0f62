/*
 * Animates a hyperspace tunnel as an entry or exit, fading its light, tint, halo and length over
 * m_Duration seconds and moving the leviathan along it. An Open method records the original
 * colours, moves the tunnel onto a sphere around the main camera and starts an opening coroutine,
 * which sets m_Kind. CloseTunnel picks the closing coroutine from that kind, and each closing
 * coroutine destroys the object one second after it ends.
 */
using UnityEngine;
using System.Collections;

public class LeviathanHyperspace : MonoBehaviour
{
	public enum Kind
	{
		Entry,
		Exit,
	}

	private enum State
	{
		Closed = 0,
		Opening = 1,
		Closing = 3,
		Open = 2,
	}
	
	public Light m_Light;
	public StaticParticleEffect m_Halo;
	public Transform m_Leviathan;
	private float m_Duration = 3;
	
	public Transform leviathan
	{
		get
		{
			return m_Leviathan;
		}
		set
		{
			m_Leviathan = value;
		}
	}

	/// <summary>
	/// True only while an opening or closing fade is running, and false once the tunnel is closed
	/// or fully open.
	/// </summary>
	public bool isActive
	{
		get
		{
			return m_State == State.Opening || m_State == State.Closing;
		}
	}

	public Kind kind
	{
		get
		{
			return m_Kind;
		}
	}
	
	public void OpenEntryTunnel ()
	{
		m_OriginalMaterialColour = renderer.material.GetColor ("_TintColor");
		m_OriginalLightColour = m_Light.color;
		MoveToStartPosition ();
		StartCoroutine ("OpeningEntryTunnel");
	}
	
	public void OpenExitTunnel ()
	{
		m_OriginalMaterialColour = renderer.material.GetColor ("_TintColor");
		m_OriginalLightColour = m_Light.color;
	    MoveToStartPosition ();
		StartCoroutine ("OpeningExitTunnel");
	}
	
	public void CloseTunnel ()
	{
		if (m_Kind == Kind.Entry)
		{
			StartCoroutine ("ClosingEntryTunnel");
		}
		else
		{
			StartCoroutine ("ClosingExitTunnel");
		}
	}
	
	IEnumerator OpeningEntryTunnel ()
	{
		float starttime;
		float factor;
		
		m_State = State.Opening;
		m_Kind = Kind.Entry;
		m_Light.enabled = true;
		transform.localScale = new Vector3 (transform.localScale.x, transform.localScale.y, m_TunnelLength);
		starttime = Time.time;
		
		// Fade in the tunnel
		while (true)
		{
			// With m_Duration 3, factor is 0.5 after 1.5 s; the break comes after the yield, so
			// the frame at factor 1 is fully applied before the loop ends.
			factor = Mathf.Clamp01 ((Time.time - starttime) / m_Duration);
			
			// At factor 0 the light is black and the tint clear, and both reach the recorded
			// colours at factor 1.
			FadeLight (1 - factor);
			FadeTunnelMaterial (1 - factor, m_OriginalMaterialColour);
			m_Halo.SetBrightnessFactor (factor);
			
			yield return 0;
			if (factor >= 1)
			{
				break;
			}
		}
		
		m_State = State.Open;
	}
	
	IEnumerator ClosingEntryTunnel ()
	{
		float starttime;
		float factor;
		
		m_State = State.Closing;
		m_Kind = Kind.Entry;
		starttime = Time.time;
		
		// Collapse the tunnel
		while (true)
		{
			factor = Mathf.Clamp01 ((Time.time - starttime) / m_Duration);
			
			// The light and tint fade out from white, the tunnel shrinks to zero length and the
			// leviathan slides back toward the tunnel origin.
			FadeLight (factor);
			FadeTunnelMaterial (factor, Color.white);
			FadeTunnelLength (1 - factor);
			MoveLeviathan (1 - factor);
			m_Halo.SetBrightnessFactor (1 - factor);
			
			yield return 0;
			if (factor >= 1)
			{
				break;
			}
		}
		
		m_State = State.Closed;
		m_Light.enabled = false;
		Destroy (gameObject, 1);
	}
	
	IEnumerator OpeningExitTunnel ()
	{
		float starttime;
		float factor;
		
		m_State = State.Opening;
		m_Kind = Kind.Exit;
		renderer.material.SetColor ("_TintColor", m_OriginalMaterialColour);
		m_Light.enabled = true;
		starttime = Time.time;
		
		while (true)
		{
			factor = Mathf.Clamp01 ((Time.time - starttime) / m_Duration);
			
			FadeLight (1 - factor);
			FadeTunnelLength (factor);
			MoveLeviathan (factor);
			m_Halo.SetBrightnessFactor (factor);
			
			yield return 0;
			if (factor >= 1)
			{
				break;
			}
		}
		
		m_State = State.Open;
	}
	
	IEnumerator ClosingExitTunnel ()
	{
		float starttime;
		float factor;
		
		m_State = State.Closing;
		m_Kind = Kind.Exit;
		renderer.material.SetColor ("_TintColor", m_OriginalMaterialColour);
		starttime = Time.time;
		
		while (true)
		{
			factor = Mathf.Clamp01 ((Time.time - starttime) / m_Duration);
			
			FadeLight (factor);
			FadeTunnelMaterial (factor, Color.white);
			m_Halo.SetBrightnessFactor (1 - factor);
			
			yield return 0;
			if (factor >= 1)
			{
				break;
			}
		}
		
		m_Light.enabled = false;
		m_State = State.Closed;
		Destroy (gameObject, 1);
	}
	
	void FadeLight (float factor)
	{
		Color colour;
		
		colour = Color.Lerp (m_OriginalLightColour, Color.black, factor);
		m_Light.color = colour;
	}
	
	void FadeTunnelMaterial (float factor, Color maxColour)
	{
		Color colour;

		colour = Color.Lerp (maxColour, Color.clear, factor);		
		renderer.material.SetColor ("_TintColor", colour);
	}
	
	void FadeTunnelLength (float factor)
	{
		// No change to x, y since the scaling is restricted to local +Z
		transform.localScale
			= new Vector3 (transform.localScale.x, transform.localScale.y, m_TunnelLength * factor);
	}
	
	void MoveLeviathan (float factor)
	{
		if (m_Leviathan)
		{
			// At full factor, after remapping through Mathfx.Hermite, the leviathan sits
			// m_TunnelLength - m_TunnelOverhang along the forward axis; with the defaults 10000
			// and 2000, that is 8000 units.
			factor = Mathfx.Hermite (0, 1, factor);
			m_Leviathan.position = 
				transform.position + 
				transform.rotation * Vector3.forward * 
				(m_TunnelLength - m_TunnelOverhang) * factor;
		}
	}
	
	void MoveToStartPosition ()
	{
		Vector3 origin;
		Vector3 direction;
		Vector3 intersection;
		bool didIntersect;
		
		origin = transform.position;
		// The ray runs from the current position, forward for an exit and backward otherwise,
		// against a sphere centred on the main camera whose radius is 90% of the far clip
		// distance, so the hit point lies within that distance.
		direction = transform.rotation * 
			(m_Kind == Kind.Exit ? Vector3.forward : Vector3.back);
		didIntersect =
			Intersection.RayWithSphere 
			(
				origin, direction, 
				Camera.main.transform.position, 
				Camera.main.farClipPlane * 0.9f, 
				out intersection
			);
		
		if (didIntersect)
		{
			// A hit 6000 units away gives a length of 8000. On a miss the message is logged, and
			// the position and length stay as they were.
			m_TunnelLength =
				(intersection - transform.position).magnitude + m_TunnelOverhang;
			transform.position = intersection;
			Offstage.PlaceOnstage (m_Leviathan.gameObject, intersection, transform.rotation);
		}
		else
		{
			Debug.Log 
				("Could not move LeviathanHyperspace effect to a suitable location.");
		}
	}
	
	private State m_State;
	private Kind m_Kind;
	private float m_TunnelLength = 10000;
	private float m_TunnelOverhang = 2000;
	public Color m_OriginalMaterialColour;
	public Color m_OriginalLightColour;
}
