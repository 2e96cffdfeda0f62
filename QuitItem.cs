/*
 * Quits the application when a button press reaches this object.
 */
using UnityEngine;

public class QuitItem : MonoBehaviour
{
	void OnButtonPress()
	{
		Application.Quit ();
	}
}
