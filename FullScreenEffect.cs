/*
 * Starts a full-screen flash lasting m_Duration seconds when the object starts.
 */
using UnityEngine;

public class FullScreenEffect : MonoBehaviour {
	public float m_Duration = 0.2f;

	private void Start() {
		GlobalControls.statusOverlay.StartFullScreenFlash(m_Duration);
	}
}
