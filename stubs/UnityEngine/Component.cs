// Stand-in for the engine's Component, Behaviour and MonoBehaviour (not the engine's code):
// what scripts reach from a component, enabled, coroutines by name and Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		public override string name
		{
			get { return m_GameObject.name; }
			set { m_GameObject.name = value; }
		}

		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return m_GameObject.GetComponent<T>(); }
		public Component[] GetComponentsInChildren(Type type) { return m_GameObject.GetComponentsInChildren(type); }

		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { m_GameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object value) { m_GameObject.BroadcastMessage(methodName, value); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, value, options); }

		public Rigidbody rigidbody { get { return m_GameObject.rigidbody; } }
		public Renderer renderer { get { return m_GameObject.renderer; } }
		public Camera camera { get { return m_GameObject.camera; } }
		public GUIText guiText { get { return m_GameObject.guiText; } }
		public ParticleEmitter particleEmitter { get { return m_GameObject.particleEmitter; } }
		public AudioSource audio { get { return m_GameObject.audio; } }
		public Collider collider { get { return m_GameObject.collider; } }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		/// <summary>False: no Update or FixedUpdate, and OnDisable.</summary>
		public bool enabled
		{
			get { return m_Enabled; }
			// Setting true sends nothing in this stub. Unity sends OnEnable when an awake script
			// on an active object is enabled.
			set
			{
				if (value == m_Enabled)
				{
					return;
				}
				m_Enabled = value;
				MonoBehaviour script = this as MonoBehaviour;
				if (!value && script != null && script.m_Awoken && gameObject.activeInHierarchy)
				{
					Messages.Call(script, "OnDisable", null, false);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			object result;
			Messages.Invoke(this, methodName, value, value != null, out result);
			IEnumerator routine = result as IEnumerator;
			return routine == null ? null : Engine.StartCoroutine(this, methodName, routine);
		}

		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }

		public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }

		public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
	}

	/// <summary>A running coroutine as the engine keeps it.</summary>
	public sealed class Coroutine
	{
		internal MonoBehaviour m_Owner;
		internal string m_Name;
		internal IEnumerator m_Routine;
		internal double m_ResumeTime;
		internal bool m_WaitFixed;
		internal bool m_Done;
		internal int m_LastFrame = -1;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		/// <summary>
		/// The menu name is ignored here; in Unity it places the script in the editor's component
		/// menu.
		/// </summary>
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ContextMenu : Attribute
	{
		public readonly string menuItem;

		public ContextMenu(string itemName) { menuItem = itemName; }
	}
}
