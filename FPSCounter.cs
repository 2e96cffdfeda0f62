/*
 * Shows the smoothed frame rate in the GUI text, except while time is paused.
 */
using UnityEngine;

// Article: http://wiki.unity3d.com/index.php/FramesPerSecond
[System.Serializable]
public class FPSCounter : MonoBehaviour
{
	public void Update () {
		if (Time.timeScale > 0) {
			// For example, a smoothed frame time of 0.02 s gives 50.0 fps.
			float fps = 1/Time.smoothDeltaTime;
			guiText.text = fps.ToString("#,##0.0 fps");
		}
	}
	
	public void Main () {}
}
