// Stand-in for the engine's messaging (not the engine's code): a message by name reaches the
// method of that name, public or not, on each script of an active object, with or without its
// argument; one that returns IEnumerator runs as a coroutine; an exception is printed and the
// frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags kFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<string, MethodInfo[]> s_Cache = new Dictionary<string, MethodInfo[]>();

		/// <summary>The methods of that name declared nearest the script's own class.</summary>
		static MethodInfo[] Find(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo[] found;
			if (!s_Cache.TryGetValue(key, out found))
			{
				found = new MethodInfo[0];
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					List<MethodInfo> declared = new List<MethodInfo>();
					foreach (MethodInfo m in t.GetMethods(kFlags))
					{
						if (m.Name == name && !m.IsGenericMethod)
						{
							declared.Add(m);
						}
					}
					if (declared.Count > 0)
					{
						found = declared.ToArray();
						break;
					}
				}
				s_Cache[key] = found;
			}
			return found;
		}

		static bool Accepts(ParameterInfo p, object value)
		{
			return value == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(value);
		}

		static MethodInfo Pick(MethodInfo[] methods, object value, bool hasValue, out object[] args)
		{
			MethodInfo none = null;
			MethodInfo one = null;
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0 && none == null)
				{
					none = m;
				}
				else if (ps.Length == 1 && one == null && (!hasValue || Accepts(ps[0], value)))
				{
					one = m;
				}
			}
			MethodInfo chosen = hasValue ? (one ?? none) : (none ?? one);
			args = null;
			if (chosen != null && chosen == one)
			{
				Type p = one.GetParameters()[0].ParameterType;
				args = new object[] { value == null && p.IsValueType ? Activator.CreateInstance(p) : value };
			}
			return chosen;
		}

		static object Run(MonoBehaviour target, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine(e.InnerException);
				return null;
			}
		}

		/// <summary>Calls the method without starting what it returns; true if there was one.</summary>
		internal static bool Invoke(MonoBehaviour target, string name, object value, bool hasValue, out object result)
		{
			object[] args;
			MethodInfo method = Pick(Find(target.GetType(), name), value, hasValue, out args);
			result = method == null ? null : Run(target, method, args);
			return method != null;
		}

		/// <summary>Calls the method by name, starting it as a coroutine when it returns IEnumerator.</summary>
		internal static bool Call(MonoBehaviour target, string name, object value, bool hasValue)
		{
			object result;
			bool found = Invoke(target, name, value, hasValue, out result);
			if (result is IEnumerator && !target.m_Destroyed)
			{
				Engine.StartCoroutine(target, name, (IEnumerator)result);
			}
			return found;
		}

		/// <summary>Calls a method that takes exactly these arguments, if the script has one.</summary>
		internal static void Call(MonoBehaviour target, string name, object[] args)
		{
			foreach (MethodInfo m in Find(target.GetType(), name))
			{
				if (m.GetParameters().Length == args.Length)
				{
					Run(target, m, args);
					return;
				}
			}
		}

		static bool Deliver(GameObject go, string name, object value, bool hasValue)
		{
			bool found = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour m = c as MonoBehaviour;
				if (m != null && !m.m_Destroyed)
				{
					found |= Call(m, name, value, hasValue);
				}
			}
			return found;
		}

		internal static void Send(GameObject go, string name, object value, bool hasValue, bool require)
		{
			if (!go.activeInHierarchy)
			{
				return;
			}
			if (!Deliver(go, name, value, hasValue) && require)
			{
				Console.Error.WriteLine("SendMessage " + name + " has no receiver! (" + go.name + ")");
			}
		}

		internal static void Broadcast(GameObject go, string name, object value, bool hasValue, bool require)
		{
			if (!go.activeInHierarchy)
			{
				return;
			}
			List<GameObject> all = new List<GameObject>();
			Gather(go, all);
			bool found = false;
			foreach (GameObject g in all)
			{
				if (g.activeInHierarchy)
				{
					found |= Deliver(g, name, value, hasValue);
				}
			}
			if (!found && require)
			{
				Console.Error.WriteLine("BroadcastMessage " + name + " has no receiver! (" + go.name + ")");
			}
		}

		static void Gather(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.transform)
			{
				Gather(child.gameObject, all);
			}
		}
	}
}
