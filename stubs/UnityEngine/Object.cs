// Stand-in for the engine's Object (not the engine's code): a destroyed object compares equal to
// null; Instantiate clones a hierarchy, Destroy takes effect at the end of the frame.
using System;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextID;
		/// <summary>
		/// IDs here start at 1 and count up, whereas Unity gives objects made at run time negative
		/// instance IDs.
		/// </summary>
		internal readonly int m_InstanceID = ++s_NextID;
		internal bool m_Destroyed;
		string m_Name = "";

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static Object Instantiate(Object original)
		{
			Transform t = Cloner.TransformOf(original);
			return Cloner.Instantiate(original, t.position, t.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, position, rotation);
		}

		public static void Destroy(Object obj) { Destroy(obj, 0); }

		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
			{
				Engine.ScheduleDestroy(obj, t);
			}
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.activeInHierarchy)
				{
					Component c = go.GetComponent(type);
					if (c != null)
					{
						return c;
					}
				}
			}
			return null;
		}

		public override string ToString() { return name + " (" + GetType().Name + ")"; }
	}
}
