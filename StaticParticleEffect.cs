using UnityEngine;

/// <summary>
/// A halo whose brightness is set as a fraction of the tint it had when loaded.
/// </summary>
public class StaticParticleEffect : MonoBehaviour
{
	private Color m_OriginalColour;
	
	/// <summary>
	/// Taken in Awake, because the tunnel sets the brightness in the frame it is created, before
	/// Start.
	/// </summary>
	private void Awake()
	{
		m_OriginalColour = renderer.material.GetColor("_TintColor");
	}
	
	public void SetBrightnessFactor(float factor)
	{
		renderer.material.SetColor("_TintColor", new Color(m_OriginalColour.r * factor,
			m_OriginalColour.g * factor, m_OriginalColour.b * factor, m_OriginalColour.a));
	}
}
