/*
 * Makes a keyboard-driven menu entry: the selected item passes the selection to its previous or
 * next neighbour on up or down, and presses on space or return unless disabled. A press plays a
 * short sideways nudge and then sends OnButtonPress to the same object, where components such as
 * level loading or quitting act on it. Selection is shown only through the material's alpha.
 */
using UnityEngine;
using System.Collections;

public class MenuItem : MonoBehaviour
{
	void Start ()
	{
		Screen.showCursor = false;
		UpdateMaterial ();
	}
	
	void Update ()
	{
		// An item selected in this frame waits for the next, so the press that selected it does
		// not move the selection on again.
		if (m_Selected && m_SelectionFrame != Time.frameCount)
		{
			if (m_PreviousItem != null && Input.GetKeyDown ("up"))
			{
				m_Selected = false;
				UpdateMaterial ();
				m_PreviousItem.Select ();
			}
			
			if (m_NextItem != null && Input.GetKeyDown ("down"))
			{
				m_Selected = false;
				UpdateMaterial ();
				m_NextItem.Select ();			
			}
			
			if (!m_Disabled)
			{
				if (Input.GetKeyDown ("space") ||
				    Input.GetKeyDown ("return") ||
				    Input.GetKeyDown ("enter"))
				{
					Press ();
				}
			}
		}
	}

	public void Select ()
	{
		m_Selected = true;
		m_SelectionFrame = Time.frameCount;
		UpdateMaterial ();
	}

	public void Press ()
	{
		// A press that comes while the animation is running is ignored, so each animation ends in
		// exactly one OnButtonPress.
		if (!m_IsAnimating)
		{
			StartCoroutine ("PressButtonAnimation");
		}
	}
	
	IEnumerator PressButtonAnimation ()
	{
		Vector3 homePoint;
		float time;
		
		m_IsAnimating = true;
		homePoint = transform.position;
		time = 0;
		
		do
		{
			// At 3 per second, time passes 0.25 after about 0.083 s, pushing the item left by up
			// to sin(0.25), about 0.25 units; the second loop then brings it back.
			time += 3 * Time.deltaTime;
			transform.position = homePoint - Vector3.right * Mathf.Sin (time);
			yield return 0;
		}
		while (time <= 0.25f);
		
		do
		{
			time -= 3 * Time.deltaTime;
			transform.position = homePoint - Vector3.right * Mathf.Sin (time);
			yield return 0;
		}
		while (time > 0);
		
		// Resetting to homePoint removes any overshoot left by the last frame's step.
		transform.position = homePoint;
		SendMessage ("OnButtonPress", null, SendMessageOptions.DontRequireReceiver);
		m_IsAnimating = false;
	}
	
	void UpdateMaterial ()
	{
		Color colour;
		
		colour = renderer.material.GetColor ("_Color");
		colour.a = m_Selected ? 1 : 0.5f;
		renderer.material.SetColor ("_Color", colour);
	}

	public MenuItem m_PreviousItem;
	public MenuItem m_NextItem;
	public bool m_Selected;
	public bool m_Disabled;
	public Material m_NormalMaterial;
	public Material m_SelectedMaterial;
	public Material m_DisabledMaterial;
	public Material m_SelectedDisabledMaterial;
		
	private bool m_IsAnimating;
	private int m_SelectionFrame;
}
