// Stand-in for the engine's physics (not the engine's code, and no solver): rigidbodies integrated
// in fixed steps, sphere and box colliders, rays, overlap queries, and the trigger and collision
// messages of overlapping colliders. No collision response.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force,
		Acceleration,
		Impulse,
		VelocityChange
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1;
		public float drag;
		public float angularDrag = 0.05f;
		public bool isKinematic;
		public bool detectCollisions = true;

		[NonSerialized] Vector3 m_Acceleration;
		[NonSerialized] Vector3 m_VelocityChange;
		[NonSerialized] Vector3 m_AngularAcceleration;
		[NonSerialized] Vector3 m_AngularVelocityChange;

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
			case ForceMode.Force: m_Acceleration += force / mass; break;
			case ForceMode.Acceleration: m_Acceleration += force; break;
			case ForceMode.Impulse: m_VelocityChange += force / mass; break;
			case ForceMode.VelocityChange: m_VelocityChange += force; break;
			}
		}

		public void AddRelativeForce(Vector3 force) { AddForce(transform.rotation * force); }
		public void AddRelativeForce(float x, float y, float z) { AddRelativeForce(new Vector3(x, y, z)); }

		/// <summary>Unit inertia: torque turns straight into angular acceleration.</summary>
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z)); }

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration)
			{
				m_AngularAcceleration += torque;
			}
			else
			{
				m_AngularVelocityChange += torque;
			}
		}

		public void AddRelativeTorque(Vector3 torque) { AddTorque(transform.rotation * torque); }
		public void AddRelativeTorque(float x, float y, float z) { AddRelativeTorque(new Vector3(x, y, z)); }

		public void AddForceAtPosition(Vector3 force, Vector3 position)
		{
			AddForce(force);
			AddTorque(Vector3.Cross(position - transform.position, force));
		}

		/// <summary>
		/// Only the queued forces move the body. Unlike Unity, where a body with useGravity (on by
		/// default) falls, no gravity is added, and no contact pushes the body back.
		/// </summary>
		internal void Integrate(float dt)
		{
			if (!isKinematic)
			{
				velocity = (velocity + m_Acceleration * dt + m_VelocityChange) * Mathf.Clamp01(1 - drag * dt);
				angularVelocity = (angularVelocity + m_AngularAcceleration * dt + m_AngularVelocityChange) * Mathf.Clamp01(1 - angularDrag * dt);
				transform.position += velocity * dt;
				float turn = angularVelocity.magnitude * dt;
				if (turn > 0)
				{
					transform.rotation = Quaternion.AxisAngle(angularVelocity, turn) * transform.rotation;
				}
			}
			m_Acceleration = m_VelocityChange = m_AngularAcceleration = m_AngularVelocityChange = Vector3.zero;
		}
	}

	/// <summary>
	/// Only SphereCollider and BoxCollider derive from it in this stub; Unity also has capsule,
	/// mesh, terrain and wheel colliders.
	/// </summary>
	public abstract class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;

		/// <summary>The rigidbody on this object or its nearest ancestor.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null)
					{
						return body;
					}
				}
				return null;
			}
		}

		internal abstract Bounds WorldBounds();
		internal abstract bool Raycast(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal);
		internal abstract Vector3 ClosestPoint(Vector3 point);
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal Vector3 worldCenter { get { return transform.TransformPoint(center); } }

		internal float worldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}

		internal override Bounds WorldBounds() { return new Bounds(worldCenter, Vector3.one * worldRadius * 2); }

		internal override Vector3 ClosestPoint(Vector3 point)
		{
			Vector3 offset = point - worldCenter;
			return offset.magnitude <= worldRadius ? point : worldCenter + offset.normalized * worldRadius;
		}

		internal override bool Raycast(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			distance = 0;
			normal = Vector3.zero;
			Vector3 offset = origin - worldCenter;
			float r = worldRadius;
			float b = Vector3.Dot(offset, direction);
			float c = offset.sqrMagnitude - r * r;
			float discriminant = b * b - c;
			if (c <= 0 || discriminant < 0 || b > 0)
			{
				return false;
			}
			distance = -b - Mathf.Sqrt(discriminant);
			normal = (origin + direction * distance - worldCenter).normalized;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal Vector3 halfExtents
		{
			get
			{
				Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
				return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
			}
		}

		internal Vector3 worldCenter { get { return transform.TransformPoint(center); } }

		internal Vector3 Axis(int i)
		{
			return transform.rotation * (i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward);
		}

		internal override Bounds WorldBounds()
		{
			Vector3 h = halfExtents;
			Vector3 extent = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				Vector3 a = Axis(i) * (i == 0 ? h.x : i == 1 ? h.y : h.z);
				extent += new Vector3(Mathf.Abs(a.x), Mathf.Abs(a.y), Mathf.Abs(a.z));
			}
			return new Bounds(worldCenter, extent * 2);
		}

		static float Get(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }

		internal override Vector3 ClosestPoint(Vector3 point)
		{
			Vector3 offset = point - worldCenter;
			Vector3 h = halfExtents;
			Vector3 result = worldCenter;
			for (int i = 0; i < 3; i++)
			{
				result += Axis(i) * Mathf.Clamp(Vector3.Dot(offset, Axis(i)), -Get(h, i), Get(h, i));
			}
			return result;
		}

		internal override bool Raycast(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			distance = 0;
			normal = Vector3.zero;
			Vector3 offset = origin - worldCenter;
			Vector3 h = halfExtents;
			float near = float.NegativeInfinity;
			float far = float.PositiveInfinity;
			int nearAxis = 0;
			float nearSign = 1;
			for (int i = 0; i < 3; i++)
			{
				float o = Vector3.Dot(offset, Axis(i));
				float d = Vector3.Dot(direction, Axis(i));
				float e = Get(h, i);
				if (Mathf.Abs(d) < 1e-8f)
				{
					if (o < -e || o > e)
					{
						return false;
					}
					continue;
				}
				float t1 = (-e - o) / d;
				float t2 = (e - o) / d;
				float sign = -1;
				if (t1 > t2)
				{
					float swap = t1;
					t1 = t2;
					t2 = swap;
					sign = 1;
				}
				if (t1 > near)
				{
					near = t1;
					nearAxis = i;
					nearSign = sign;
				}
				far = Mathf.Min(far, t2);
			}
			if (near > far || near < 0)
			{
				return false;
			}
			distance = near;
			normal = Axis(nearAxis) * nearSign;
			return true;
		}

		internal bool Overlaps(BoxCollider other)
		{
			Vector3 t = other.worldCenter - worldCenter;
			Vector3 ha = halfExtents;
			Vector3 hb = other.halfExtents;
			List<Vector3> axes = new List<Vector3>();
			for (int i = 0; i < 3; i++)
			{
				axes.Add(Axis(i));
				axes.Add(other.Axis(i));
				for (int j = 0; j < 3; j++)
				{
					Vector3 cross = Vector3.Cross(Axis(i), other.Axis(j));
					if (cross.sqrMagnitude > 1e-6f)
					{
						axes.Add(cross.normalized);
					}
				}
			}
			foreach (Vector3 axis in axes)
			{
				float ra = 0;
				float rb = 0;
				for (int i = 0; i < 3; i++)
				{
					ra += Get(ha, i) * Mathf.Abs(Vector3.Dot(Axis(i), axis));
					rb += Get(hb, i) * Mathf.Abs(Vector3.Dot(other.Axis(i), axis));
				}
				if (Mathf.Abs(Vector3.Dot(t, axis)) > ra + rb)
				{
					return false;
				}
			}
			return true;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
	}

	/// <summary>What OnCollisionEnter and OnCollisionStay receive.</summary>
	public class Collision
	{
		/// <summary>
		/// Carries only the other collider; Unity's Collision also gives contacts,
		/// relativeVelocity, the rigidbody and the other gameObject.
		/// </summary>
		public Collider collider;
	}

	public class Joint : Component
	{
	}

	public struct JointSpring
	{
		public float targetPosition;
	}

	public class HingeJoint : Joint
	{
		/// <summary>
		/// The spring is only stored and no joint holds or drives any body here, unlike Unity,
		/// where a HingeJoint with useSpring turns its body toward targetPosition.
		/// </summary>
		public JointSpring spring;
	}

	public static class Physics
	{
		static HashSet<long> s_Overlapping = new HashSet<long>();
		static readonly Dictionary<int, Collider> s_ByID = new Dictionary<int, Collider>();

		internal static void Reset()
		{
			s_Overlapping.Clear();
			s_ByID.Clear();
		}

		static List<Collider> Colliders()
		{
			List<Collider> found = new List<Collider>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.activeInHierarchy)
				{
					foreach (Component c in go.m_Components)
					{
						Collider collider = c as Collider;
						if (collider != null && collider.enabled && !collider.m_Destroyed)
						{
							found.Add(collider);
						}
					}
				}
			}
			return found;
		}

		/// <summary>
		/// Only this overload exists; Unity also has forms without hit info, distance or mask, and
		/// RaycastAll.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			bool found = false;
			float best = maxDistance;
			foreach (Collider c in Colliders())
			{
				float distance;
				Vector3 normal;
				if (((1 << c.gameObject.layer) & layerMask) != 0 && c.Raycast(origin, dir, out distance, out normal) && distance <= best)
				{
					best = distance;
					found = true;
					hitInfo.collider = c;
					hitInfo.distance = distance;
					hitInfo.normal = normal;
					hitInfo.point = origin + dir * distance;
				}
			}
			return found;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Colliders())
			{
				if ((c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius)
				{
					found.Add(c);
				}
			}
			return found.ToArray();
		}

		static bool Overlap(Collider a, Collider b)
		{
			BoxCollider boxA = a as BoxCollider;
			BoxCollider boxB = b as BoxCollider;
			if (boxA != null && boxB != null)
			{
				return boxA.Overlaps(boxB);
			}
			SphereCollider sphere = (a as SphereCollider) ?? (SphereCollider)b;
			Collider other = ReferenceEquals(sphere, a) ? b : a;
			Vector3 centre = sphere.worldCenter;
			float r = sphere.worldRadius;
			return (other.ClosestPoint(centre) - centre).sqrMagnitude <= r * r;
		}

		static bool Touch(Bounds a, Bounds b)
		{
			Vector3 d = a.center - b.center;
			Vector3 e = a.extents + b.extents;
			return Mathf.Abs(d.x) <= e.x && Mathf.Abs(d.y) <= e.y && Mathf.Abs(d.z) <= e.z;
		}

		static void Tell(Collider self, Collider other, string message, object argument)
		{
			self.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject)
			{
				body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
			}
		}

		static Collision Contact(Collider other)
		{
			Collision collision = new Collision();
			collision.collider = other;
			return collision;
		}

		/// <summary>One fixed step: integrate the bodies, then message the overlapping pairs.</summary>
		internal static void Step(float dt)
		{
			foreach (GameObject go in Engine.SceneObjects())
			{
				Rigidbody body = go.GetComponent<Rigidbody>();
				if (body != null && go.activeInHierarchy)
				{
					body.Integrate(dt);
				}
			}

			List<Collider> colliders = Colliders();
			Bounds[] bounds = new Bounds[colliders.Count];
			Rigidbody[] bodies = new Rigidbody[colliders.Count];
			for (int i = 0; i < colliders.Count; i++)
			{
				bounds[i] = colliders[i].WorldBounds();
				bodies[i] = colliders[i].attachedRigidbody;
				s_ByID[colliders[i].m_InstanceID] = colliders[i];
			}
			HashSet<long> now = new HashSet<long>();
			List<Collider[]> events = new List<Collider[]>();
			// Pairs are not filtered by layer, unlike Unity, whose layer collision matrix can keep
			// objects on two layers from ever touching.
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Rigidbody ra = bodies[i];
					Rigidbody rb = bodies[j];
					if (ra == rb || (ra != null && !ra.detectCollisions) || (rb != null && !rb.detectCollisions))
					{
						continue;
					}
					Collider a = colliders[i];
					Collider b = colliders[j];
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && !((ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic)))
					{
						continue;
					}
					if (Touch(bounds[i], bounds[j]) && Overlap(a, b))
					{
						int low = Math.Min(a.m_InstanceID, b.m_InstanceID);
						int high = Math.Max(a.m_InstanceID, b.m_InstanceID);
						long key = ((long)low << 32) | (uint)high;
						now.Add(key);
						events.Add(new Collider[] { a, b, s_Overlapping.Contains(key) ? b : null });
					}
				}
			}
			foreach (Collider[] e in events)
			{
				Collider a = e[0];
				Collider b = e[1];
				bool stay = e[2] != null;
				if (a == null || b == null)
				{
					continue;
				}
				if (a.isTrigger || b.isTrigger)
				{
					string message = stay ? "OnTriggerStay" : "OnTriggerEnter";
					Tell(a, b, message, b);
					Tell(b, a, message, a);
				}
				else
				{
					string message = stay ? "OnCollisionStay" : "OnCollisionEnter";
					Tell(a, b, message, Contact(b));
					Tell(b, a, message, Contact(a));
				}
			}
			// Only trigger pairs get an exit message; OnCollisionExit is never sent, unlike Unity,
			// which sends it when two colliding objects separate.
			foreach (long key in s_Overlapping)
			{
				if (!now.Contains(key))
				{
					Collider a;
					Collider b;
					s_ByID.TryGetValue((int)(key >> 32), out a);
					s_ByID.TryGetValue((int)(uint)key, out b);
					if (a != null && b != null && (a.isTrigger || b.isTrigger) && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
					{
						Tell(a, b, "OnTriggerExit", b);
						Tell(b, a, "OnTriggerExit", a);
					}
				}
			}
			s_Overlapping = now;
		}
	}
}
