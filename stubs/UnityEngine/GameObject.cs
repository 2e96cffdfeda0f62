// Stand-in for the engine's GameObject (not the engine's code): components, tag, layer, active,
// messages by name and the shortcut properties the scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_Active = true;
		internal bool m_IsPrefab;
		readonly Transform m_Transform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			Attach(m_Transform);
			Engine.Register(this);
		}

		public Transform transform { get { return m_Transform; } }

		/// <summary>Inactive: no messages to it or its children. Setting it false sends OnDisable.</summary>
		public bool active
		{
			get { return m_Active; }
			set
			{
				if (value == m_Active)
				{
					return;
				}
				if (!value)
				{
					Engine.Disable(this);
					m_Active = false;
				}
				else
				{
					// Activating sends Awake only to scripts not yet awake and never sends
					// OnEnable. Unity sends OnEnable to the enabled scripts of an object that
					// becomes active.
					m_Active = true;
					Engine.Awaken(this);
				}
			}
		}

		internal bool activeInHierarchy
		{
			get
			{
				Transform parent = m_Transform.parent;
				return m_Active && !m_Destroyed && (ReferenceEquals(parent, null) || parent.gameObject.activeInHierarchy);
			}
		}

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Engine.Awaken(this);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c) && !c.m_Destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		/// <summary>This object's and its active descendants' components of the type, depth first.</summary>
		public Component[] GetComponentsInChildren(Type type)
		{
			List<Component> found = new List<Component>();
			Collect(this, type, found);
			return found.ToArray();
		}

		static void Collect(GameObject go, Type type, List<Component> found)
		{
			if (!go.m_Active)
			{
				return;
			}
			foreach (Component c in go.m_Components)
			{
				if (type.IsInstanceOfType(c) && !c.m_Destroyed)
				{
					found.Add(c);
				}
			}
			foreach (Transform child in go.transform)
			{
				Collect(child.gameObject, type, found);
			}
		}

		public void SendMessage(string methodName) { Messages.Send(this, methodName, null, false, true); }
		public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value, true, true); }
		public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, false, options == SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, true, options == SendMessageOptions.RequireReceiver); }

		public void BroadcastMessage(string methodName) { Messages.Broadcast(this, methodName, null, false, true); }
		public void BroadcastMessage(string methodName, object value) { Messages.Broadcast(this, methodName, value, true, true); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Messages.Broadcast(this, methodName, null, false, options == SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { Messages.Broadcast(this, methodName, value, true, options == SendMessageOptions.RequireReceiver); }

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			// A tag that is not defined gives an empty array here, and null from
			// FindGameObjectWithTag, unlike Unity, which throws for an undefined tag.
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.tag == tag && go.activeInHierarchy)
				{
					found.Add(go);
				}
			}
			return found.ToArray();
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}
