using UnityEngine;

// If camera is too "wooden", you can use this
// script to make camera move, as if it's picked on
// a stick.
// Quite neat actually!
[System.Serializable]
public class CameraWobble : MonoBehaviour
{
	public Matrix4x4 originalProjection;
	
	public void Awake() {
		originalProjection = camera.projectionMatrix;
	}
	
	public void Update() {
		// Start from the stored matrix each frame, so offsets stay within ±0.1 and never
		// accumulate.
		var m = originalProjection;
		
		m.m01 += Mathf.Sin (Time.time * 1.2f) * 0.1f;
		m.m10 += Mathf.Sin (Time.time * 1.5f) * 0.1f;
		
		camera.projectionMatrix = m;
	}
}
