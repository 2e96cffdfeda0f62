/*
 * Loads the named level on a button press unless the name is empty.
 */
using UnityEngine;

public class LoadLevelItem : MonoBehaviour
{
	public string m_LevelToLoad = "";
	
	void OnButtonPress()
	{
		if (m_LevelToLoad != "")
		{
			Application.LoadLevel (m_LevelToLoad);
		}
	}
}
