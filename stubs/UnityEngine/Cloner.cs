// Stand-in for the engine's Instantiate (not the engine's code): clones a hierarchy with the same
// components, copies public fields (arrays and [Serializable] class values by value, references
// into the cloned hierarchy pointed at their clones), leaves private fields to their
// initialisers, then sends Awake.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags kFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Transform TransformOf(Object o)
		{
			GameObject go = o as GameObject;
			return go != null ? go.transform : ((Component)o).transform;
		}

		internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component[]> pairs = new List<Component[]>();
			GameObject clone = CloneTree(source, map, pairs);
			clone.name = source.name + "(Clone)";
			clone.transform.localPosition = position;
			clone.transform.localRotation = rotation;
			foreach (Component[] pair in pairs)
			{
				CopyFields(pair[0], pair[1], map);
			}
			Engine.Awaken(clone);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<Component[]> pairs)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.m_Active = source.m_Active;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.m_Components)
			{
				if (!(c is Transform) && !c.m_Destroyed)
				{
					Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
					go.Attach(copy);
					map[c] = copy;
					pairs.Add(new Component[] { c, copy });
				}
			}
			foreach (Transform child in source.transform)
			{
				CloneTree(child.gameObject, map, pairs).transform.SetParentKeepingLocal(go.transform);
			}
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			Behaviour behaviour = from as Behaviour;
			if (behaviour != null)
			{
				((Behaviour)to).m_Enabled = behaviour.m_Enabled;
			}
			// The engine's own components keep all their state; scripts keep their public fields.
			bool engine = from.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(kFlags))
				{
					// Only the public fields of a script are copied here, so its private fields
					// keep their initialisers. Unity's Instantiate also copies private fields
					// marked [SerializeField].
					if ((engine || field.IsPublic) && !field.IsInitOnly && !field.IsNotSerialized)
					{
						field.SetValue(to, Map(field.GetValue(from), map));
					}
				}
			}
		}

		static object Map(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(Map(array.GetValue(i), map), i);
				}
				return copy;
			}
			if (value == null || value is string || value.GetType().IsValueType)
			{
				return value;
			}
			Type type = value.GetType();
			if (value is IList && type.IsGenericType)
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					list.Add(Map(item, map));
				}
				return list;
			}
			if (type.IsSerializable && type.Assembly != typeof(object).Assembly && !(value is Delegate))
			{
				object copy = Activator.CreateInstance(type, true);
				// A nested [Serializable] value gets only its public fields copied here; Unity
				// also copies its [SerializeField] private ones.
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
				{
					field.SetValue(copy, Map(field.GetValue(value), map));
				}
				return copy;
			}
			return value;
		}
	}
}
