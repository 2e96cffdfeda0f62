/*
 * Moves the object in a straight line from m_StartPosition to m_EndPosition over m_Duration
 * seconds. The first move starts two seconds after Start, and Animate starts a move at any time;
 * Update then carries each move out frame by frame.
 */
using UnityEngine;
using System.Collections;

public class Interpolation: MonoBehaviour
{
	public float m_Duration = 1;
	
	public Vector3 m_StartPosition;
	public Vector3 m_EndPosition;
	
	public Vector3 startPosition { get { return m_StartPosition; } set { m_StartPosition = value; } }
	public Vector3 endPosition { get { return m_EndPosition; } set { m_EndPosition = value; } }
	
	private bool m_IsAnimating;
	private float m_Factor = 0;

	IEnumerator Start()
	{
		yield return new WaitForSeconds( 2 );
		Animate();
	}
	
	void Update()
	{
		if (m_IsAnimating) {
			transform.position = Vector3.Lerp( m_StartPosition, m_EndPosition, m_Factor );
			// With a duration of 1 at 60 frames per second, progress grows by about 1/60 per
			// frame.
			m_Factor += Time.deltaTime / m_Duration;
			if (m_Factor>=1) {
				transform.position = m_EndPosition;
				m_IsAnimating = false;
			}
		}
	}
	
	public void Animate()
	{
		m_IsAnimating = true;
		// Resetting to zero restarts from the start position even if a move is under way.
		m_Factor = 0;
	}
}
