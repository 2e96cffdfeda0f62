/*
 * Shows a stack of on-screen text lines. Each new line is spawned one spacing below the previous
 * one. The oldest line is kept for m_Duration seconds, then fades while every line scrolls up one
 * slot over m_ScrollDuration, after which it is destroyed and dequeued. Start posts two opening
 * lines three seconds apart.
 */
using System;
using System.Collections;
using UnityEngine;

public class Narrator : MonoBehaviour
{
	private class Message
	{
		public Transform transform;
		public float time;

		public Message (Transform messageTransform)
		{
			transform = messageTransform;
			time = Time.time;
		}
	}

	public enum Style
	{
		Status = 0,
		Dialogue,
		Command,
		Miscellaneous
	};

	private ArrayList m_Messages = new ArrayList();
	public GameObject m_MessagePrefab = null;
	public int m_MaxLines = 5;
	public float m_Spacing = 1.0f;
	public float m_Duration = 5.0f;
	public float m_ScrollDuration = 0.5f;
	public Material[] m_FontMaterials;
	private float m_ScrollStartTime;

	public IEnumerator Start ()
	{
		yield return new WaitForSeconds (3.0f);
		GlobalControls.narrator.AddMessage ("Incoming leviathan fleet detected.", Style.Dialogue);
		yield return new WaitForSeconds (3.0f);
		GlobalControls.narrator.AddMessage ("Service platform requesting assistance from all allied units.", Style.Dialogue);
	}


	public void Update ()
	{
		if (m_Messages.Count > 0)
		{
			Message m = (Message)(m_Messages[0]);
			float age = Time.time - m.time;
			if (age > m_Duration)
			{
				// Zero marks that no scroll is running, so the first frame past the duration
				// starts the timer.
				if (m_ScrollStartTime == 0)
				{
					m_ScrollStartTime = Time.time;
				}
				// Runs from 1 down to 0 as the scroll proceeds; it sets both the fade alpha and
				// the upward shift.
				float scrollPosition = 1 - Mathf.Clamp01 ((Time.time - m_ScrollStartTime) / m_ScrollDuration);
				foreach (GUIText text in m.transform.GetComponentsInChildren(typeof (GUIText)))
				{
					Color c = text.material.color;
					c.a = scrollPosition;
					text.material.color = c;
				}
				for (int i = 0; i < m_Messages.Count; i++)
				{
					m = (Message)(m_Messages[i]);
					m.transform.position = transform.position + Vector3.up * (-m_Spacing * i - (m_Spacing * (scrollPosition - 1)));
				}
				if (scrollPosition <= 0)
				{
					Destroy (((Message)m_Messages[0]).transform.gameObject);
					m_Messages.RemoveAt (0);
					m_ScrollStartTime = 0;
				}
			}
		}

	}

	public void AddMessage (string text)
	{
		AddMessage (text, Style.Status);
	}

	public void AddMessage (string text, Style style)
	{
		// The new line is placed in the slot after the lines already queued, at -m_Spacing times
		// the current count.
		GameObject go = (GameObject)Instantiate (m_MessagePrefab, transform.position + Vector3.up * -m_Spacing * m_Messages.Count, Quaternion.identity);
		go.transform.parent = transform;
		foreach (GUIText messageText in go.GetComponentsInChildren(typeof (GUIText)))
		{
			messageText.text = text;
		}
		// The style's integer value indexes m_FontMaterials, so the array needs an entry for each
		// style used. The copy gives this message its own material, so its fade does not change
		// the shared asset.
		go.guiText.material = new Material (m_FontMaterials[(int)style]);
		m_Messages.Add (new Message (go.transform));
		audio.Play ();
		
		if (Application.isEditor)
		{
		  Console.WriteLine ("*** Phoenix Final - " + text);
		}
	}
}
