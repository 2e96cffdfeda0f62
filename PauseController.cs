/*
 * Handles the Pause button. Shift+Alt breaks into the editor, Shift gives slow motion, and a plain
 * press toggles pause.
 */
using UnityEngine;

public class PauseController : MonoBehaviour
{
	public GUIText m_PauseText;
	public string m_PauseKey = "Pause";

	void Update ()
	{
		if (Input.GetButtonDown(m_PauseKey))
		{
			if (Input.GetKey("left shift") || Input.GetKey("right shift"))
			{
				if (Input.GetKey("left alt") || Input.GetKey("right alt"))
				{
					Debug.Break();
				}
				else
				{
					Time.timeScale = 0.2f;
				}
			}
			else 
			{
				// Only an exact scale of 1 pauses. Pressing it from slow motion restores normal
				// speed instead.
				if (Time.timeScale == 1)
				{
					Time.timeScale = 0;
					AudioListener.pause = true;
					// Holding Cmd pauses without showing the pause text.
					if (! (Input.GetKey("left cmd") || Input.GetKey("right cmd")))
					{
						m_PauseText.enabled = true;
					}
				}
				else
				{
					Time.timeScale = 1;
					AudioListener.pause = false;
					m_PauseText.enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// Leaving the scene paused must not leave the next one frozen.
	/// </summary>
	void OnDisable ()
	{
		Time.timeScale = 1;
		AudioListener.pause = false;
	}
}
