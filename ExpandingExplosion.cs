/*
 * Grows the object uniformly at the given speed while darkening its tint toward black, then
 * destroys it once its scale passes the maximum size.
 */
using UnityEngine;

public class ExpandingExplosion : MonoBehaviour
{
	public float m_Speed = 1f;
	public float m_MaximumSize = 1f;
	private float m_Time = 0f;
	private Color m_OriginalColour;
	
	void Start ()
	{
		m_OriginalColour = renderer.material.GetColor ("_TintColor");
	}
	
	void Update ()
	{
		m_Time += m_Speed * Time.deltaTime;
		
		// Grow it
		transform.localScale = new Vector3 (m_Time, m_Time, m_Time);
		
		// Update colour
		float factor = 1f - m_Time / m_MaximumSize;
		// Factor falls from 1 toward 0 as the scale nears the maximum; with a maximum of 1 and a
		// scale of 0.25, 75% of the colour remains.
		renderer.material.SetColor ("_TintColor", new Color (m_OriginalColour.r * factor,
			m_OriginalColour.g * factor, m_OriginalColour.b * factor, 0.5f));
			
		
		// Once it's faded then get rid of it
		if (m_Time > m_MaximumSize)
		{
			Destroy (gameObject);
		}
	}
}
