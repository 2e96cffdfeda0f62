/*
 * Labels every listed text mesh with the prefix and one random zero-padded number, e.g. 7 becomes
 * 007.
 */
using UnityEngine;

public class Designation : MonoBehaviour
{
	public TextMesh[] m_TextMeshes;
		
	public string m_Prefix = "";
	
	
	void Start()
	{
		string text = m_Prefix + Random.Range(0, 999).ToString("000");
		
		foreach (TextMesh textMesh in m_TextMeshes)
		{
			textMesh.text = text;
		}
	}
}
