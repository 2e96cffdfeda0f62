/*
 * Fills a cube with nebula particles, one on each grid point from -m_HalfWidth to m_HalfWidth,
 * jittered and given random size, lifetime and bluish color.
 */
using UnityEngine;

public class Nebula : MonoBehaviour
{
	public float m_HalfWidth = 100;
	public float m_Spacing = 10;
	public float m_ParticleSize = 10;
	
	void Start ()
	{
		// The defaults of 100 and 10 give 21 points per axis, which is 9261 particles.
		for (float z = -m_HalfWidth; z <= m_HalfWidth; z += m_Spacing)
		{
			for (float y = -m_HalfWidth; y <= m_HalfWidth; y += m_Spacing)
			{
				for (float x = -m_HalfWidth; x <= m_HalfWidth; x += m_Spacing)
				{
					// The jitter is at most a third of the spacing, so neighboring particles never
					// swap places.
					Vector3 position = new Vector3 (x, y, z) + (Random.insideUnitSphere * m_Spacing * 0.3333333f);
					Vector3 velocity = Vector3.zero;
					float emitterSize = m_ParticleSize * Random.Range (0.8f, 1.2f);
					float energy = Random.value;
					Color color = new Color (Random.Range (0.1f, 0.4f), Random.Range (0.4f, 0.7f), Random.Range (0.5f, 1.0f));
					particleEmitter.Emit (position, velocity, emitterSize, energy, color);
				}	
			}	
		}
	}
}
