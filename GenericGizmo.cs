/*
 * Draws the Generic.psd icon at the object's position in the Scene view.
 */
using UnityEngine;

public class GenericGizmo : MonoBehaviour {
	private void OnDrawGizmos() {
		Gizmos.DrawIcon(transform.position, "Generic.psd");
	}
}
