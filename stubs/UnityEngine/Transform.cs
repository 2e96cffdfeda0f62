// Stand-in for the engine's Transform (not the engine's code): local pose under a parent, world
// pose derived from it, children in order.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Vector3 m_LocalPosition;
		Quaternion m_LocalRotation = Quaternion.identity;
		Vector3 m_LocalScale = Vector3.one;
		Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			// Multiplies the scales axis by axis and ignores rotations, so under a rotated parent
			// with uneven scale it can differ from Unity, whose lossyScale takes the rotations
			// into account.
			get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		/// <summary>Setting the parent keeps the world pose.</summary>
		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				Vector3 worldScale = lossyScale;
				SetParentKeepingLocal(value);
				position = worldPosition;
				rotation = worldRotation;
				m_LocalScale = value == null ? worldScale : Divide(worldScale, value.lossyScale);
			}
		}

		internal void SetParentKeepingLocal(Transform value)
		{
			if (m_Parent != null)
			{
				m_Parent.m_Children.Remove(this);
			}
			m_Parent = value;
			if (value != null)
			{
				value.m_Children.Add(this);
			}
		}

		public Transform root
		{
			get { return m_Parent == null ? this : m_Parent.root; }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 local = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, point);
			return m_Parent == null ? local : m_Parent.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			if (m_Parent != null)
			{
				point = m_Parent.InverseTransformPoint(point);
			}
			return Divide(Quaternion.Inverse(m_LocalRotation) * (point - m_LocalPosition), m_LocalScale);
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 direction = worldPosition - position;
			if (direction != Vector3.zero)
			{
				rotation = Quaternion.LookRotation(direction, worldUp);
			}
		}

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }

		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }

		/// <summary>Moves along the transform's own axes.</summary>
		public void Translate(Vector3 translation) { position += TransformDirection(translation); }

		/// <summary>Turns about the transform's own axes, in degrees.</summary>
		public void Rotate(Vector3 eulerAngles) { m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z); }

		public void DetachChildren()
		{
			foreach (Transform child in m_Children.ToArray())
			{
				child.parent = null;
			}
		}

		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x != 0 ? a.x / b.x : 0, b.y != 0 ? a.y / b.y : 0, b.z != 0 ? a.z / b.z : 0);
		}
	}
}
