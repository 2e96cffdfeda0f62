// Stand-in for the engine's player loop (not the engine's code): the scene's objects, Awake and
// Start, the frame with its fixed steps, coroutines, Invoke, Destroy, level loads and quitting.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Engine
	{
		internal const float kFrameTime = 1f / 60f;

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<MonoBehaviour, string>> s_InvokeCalls = new List<KeyValuePair<MonoBehaviour, string>>();
		static readonly List<double> s_InvokeTimes = new List<double>();
		static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
		internal static readonly Dictionary<string, Action> s_Levels = new Dictionary<string, Action>();

		internal static bool s_Loading;
		internal static string s_PendingLevel;
		internal static string s_LoadedLevel = "";
		internal static bool s_QuitRequested;
		internal static bool s_Quit;
		internal static double s_Time;
		internal static double s_FixedTime;
		internal static double s_Unscaled;
		static int s_FixedStep;
		static RenderTexture s_Source = new RenderTexture();
		static RenderTexture s_Destination = new RenderTexture();

		internal static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components)
				{
					c.m_Destroyed = true;
				}
			}
			s_Objects.Clear();
			s_Coroutines.Clear();
			s_InvokeCalls.Clear();
			s_InvokeTimes.Clear();
			s_Destroys.Clear();
			s_Levels.Clear();
			s_Loading = false;
			s_PendingLevel = null;
			s_LoadedLevel = "";
			s_QuitRequested = false;
			s_Quit = false;
			s_Time = s_FixedTime = s_Unscaled = 0;
			Time.Reset();
			Physics.Reset();
		}

		internal static void Register(GameObject go) { s_Objects.Add(go); }

		internal static void MakePrefab(GameObject go)
		{
			go.m_IsPrefab = true;
			s_Objects.Remove(go);
			foreach (Transform child in go.transform)
			{
				MakePrefab(child.gameObject);
			}
		}

		internal static GameObject[] SceneObjects() { return s_Objects.ToArray(); }

		/// <summary>The scripts of every active object in the scene.</summary>
		internal static List<MonoBehaviour> Scripts()
		{
			List<MonoBehaviour> scripts = new List<MonoBehaviour>();
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.activeInHierarchy)
				{
					foreach (Component c in go.m_Components.ToArray())
					{
						MonoBehaviour m = c as MonoBehaviour;
						if (m != null)
						{
							scripts.Add(m);
						}
					}
				}
			}
			return scripts;
		}

		static void Each(GameObject go, Action<GameObject> action)
		{
			action(go);
			foreach (Transform child in go.transform)
			{
				Each(child.gameObject, action);
			}
		}

		/// <summary>Each script of the active objects of a hierarchy.</summary>
		static void EachActiveScript(GameObject go, Action<MonoBehaviour> action)
		{
			Each(go, delegate(GameObject g)
			{
				if (g.activeInHierarchy)
				{
					foreach (Component c in g.m_Components.ToArray())
					{
						MonoBehaviour m = c as MonoBehaviour;
						if (m != null)
						{
							action(m);
						}
					}
				}
			});
		}

		/// <summary>Awake, then Main, for scripts of an active scene hierarchy not yet awake.</summary>
		internal static void Awaken(GameObject go)
		{
			if (s_Loading || go.m_IsPrefab || !go.activeInHierarchy)
			{
				return;
			}
			EachActiveScript(go, delegate(MonoBehaviour m)
			{
				if (!m.m_Awoken && !m.m_Destroyed)
				{
					// Awake and Main are sent but no OnEnable, unlike Unity, which sends OnEnable
					// right after Awake to each enabled script.
					m.m_Awoken = true;
					Messages.Call(m, "Awake", null, false);
					Messages.Call(m, "Main", null, false);
				}
			});
		}

		/// <summary>OnDisable for the enabled scripts of an active hierarchy; its coroutines end.</summary>
		internal static void Disable(GameObject go)
		{
			EachActiveScript(go, delegate(MonoBehaviour m)
			{
				if (m.m_Enabled && m.m_Awoken)
				{
					Messages.Call(m, "OnDisable", null, false);
				}
				StopCoroutines(m, null);
			});
		}

		internal static void Load(Action builder)
		{
			s_Loading = true;
			try
			{
				builder();
			}
			finally
			{
				s_Loading = false;
			}
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.transform.parent == null)
				{
					Awaken(go);
				}
			}
		}

		static void LoadNow(string name)
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.transform.parent == null)
				{
					DestroyNow(go);
				}
			}
			s_Coroutines.Clear();
			s_InvokeCalls.Clear();
			s_InvokeTimes.Clear();
			s_Destroys.Clear();
			Physics.Reset();
			s_LoadedLevel = name;
			Load(s_Levels[name]);
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_Destroys.Add(new KeyValuePair<Object, double>(obj, s_Time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null)
			{
				Disable(go);
				go.transform.SetParentKeepingLocal(null);
				Each(go, delegate(GameObject g)
				{
					// No OnDestroy is sent to the scripts of a destroyed object, nor below to a
					// single destroyed script. Unity sends OnDestroy to each such script that had
					// awoken.
					g.m_Destroyed = true;
					foreach (Component c in g.m_Components)
					{
						c.m_Destroyed = true;
					}
					s_Objects.Remove(g);
				});
				return;
			}
			if (obj is Transform)
			{
				Console.Error.WriteLine("Destroying the transform component is not allowed.");
				return;
			}
			Component component = obj as Component;
			if (component != null)
			{
				MonoBehaviour m = component as MonoBehaviour;
				if (m != null && m.m_Enabled && m.m_Awoken && m.gameObject.activeInHierarchy)
				{
					Messages.Call(m, "OnDisable", null, false);
				}
				component.gameObject.m_Components.Remove(component);
			}
			obj.m_Destroyed = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, string name, IEnumerator routine)
		{
			Coroutine c = new Coroutine();
			c.m_Owner = owner;
			c.m_Name = name;
			c.m_Routine = routine;
			s_Coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c.m_LastFrame = Time.frameCount;
			c.m_WaitFixed = false;
			c.m_ResumeTime = 0;
			try
			{
				if (!c.m_Routine.MoveNext())
				{
					c.m_Done = true;
					return;
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				c.m_Done = true;
				return;
			}
			object current = c.m_Routine.Current;
			if (current is WaitForSeconds)
			{
				c.m_ResumeTime = Time.time + ((WaitForSeconds)current).m_Seconds;
			}
			else if (current is WaitForFixedUpdate)
			{
				c.m_WaitFixed = true;
				c.m_LastFrame = -s_FixedStep - 2;
			}
		}

		static bool Resumable(Coroutine c)
		{
			return !c.m_Done && c.m_Owner != null && c.m_Owner.gameObject.activeInHierarchy;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine c in s_Coroutines)
			{
				if (ReferenceEquals(c.m_Owner, owner) && (name == null || c.m_Name == name))
				{
					c.m_Done = true;
				}
			}
		}

		internal static void Invoke(MonoBehaviour owner, string name, float delay)
		{
			s_InvokeCalls.Add(new KeyValuePair<MonoBehaviour, string>(owner, name));
			s_InvokeTimes.Add(s_Time + delay);
		}

		static void RunInvokes()
		{
			for (int i = 0; i < s_InvokeCalls.Count; )
			{
				if (s_InvokeTimes[i] <= s_Time + 1e-9)
				{
					KeyValuePair<MonoBehaviour, string> call = s_InvokeCalls[i];
					s_InvokeCalls.RemoveAt(i);
					s_InvokeTimes.RemoveAt(i);
					if (call.Key != null)
					{
						Messages.Call(call.Key, call.Value, null, false);
					}
				}
				else
				{
					i++;
				}
			}
		}

		static void StartScripts()
		{
			foreach (MonoBehaviour m in Scripts())
			{
				if (!m.m_Started && m.m_Awoken && m.m_Enabled && !m.m_Destroyed)
				{
					m.m_Started = true;
					Messages.Call(m, "Start", null, false);
				}
			}
		}

		static void CallEnabled(string method)
		{
			foreach (MonoBehaviour m in Scripts())
			{
				if (m.m_Started && m.m_Enabled && !m.m_Destroyed && m.gameObject.activeInHierarchy)
				{
					Messages.Call(m, method, null, false);
				}
			}
		}

		/// <summary>One frame of realDelta seconds, scaled by Time.timeScale.</summary>
		internal static void Frame(double realDelta)
		{
			Time.BeginFrame((float)(realDelta * Time.timeScale));
			GL.BeginFrame();
			double target = s_Time + realDelta * Time.timeScale;
			s_Unscaled += realDelta;

			StartScripts();
			while (s_FixedTime + Time.fixedDeltaTime <= target + 1e-7)
			{
				s_FixedTime += Time.fixedDeltaTime;
				s_Time = s_FixedTime;
				Time.SetStep((float)s_FixedTime, Time.fixedDeltaTime);
				s_FixedStep++;
				CallEnabled("FixedUpdate");
				foreach (Coroutine c in s_Coroutines.ToArray())
				{
					if (c.m_WaitFixed && c.m_LastFrame != -s_FixedStep - 2 && Resumable(c))
					{
						Step(c);
					}
				}
				Physics.Step(Time.fixedDeltaTime);
			}
			s_Time = target;
			Time.SetStep((float)target, (float)(realDelta * Time.timeScale));

			StartScripts();
			CallEnabled("Update");
			RunInvokes();
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (!c.m_WaitFixed && c.m_LastFrame != Time.frameCount && c.m_ResumeTime <= s_Time + 1e-7 && Resumable(c))
				{
					Step(c);
				}
			}
			s_Coroutines.RemoveAll(delegate(Coroutine c) { return c.m_Done || c.m_Owner == null; });

			foreach (GameObject go in s_Objects.ToArray())
			{
				Camera camera = go.GetComponent<Camera>();
				if (camera != null && camera.enabled && go.activeInHierarchy)
				{
					foreach (Component c in go.m_Components.ToArray())
					{
						MonoBehaviour m = c as MonoBehaviour;
						if (m != null && m.m_Enabled && !m.m_Destroyed)
						{
							Messages.Call(m, "OnPostRender", null, false);
							// The same two RenderTexture objects, made once, are passed every
							// frame. In Unity the source holds the image the camera has just
							// rendered.
							Messages.Call(m, "OnRenderImage", new object[] { s_Source, s_Destination });
						}
					}
				}
			}
			foreach (MonoBehaviour m in Scripts())
			{
				// Both gizmo messages go to every script of an active object each frame, enabled
				// or not. Unity calls them only while the editor draws its Scene view, and calls
				// OnDrawGizmosSelected only for selected objects.
				Messages.Call(m, "OnDrawGizmos", null, false);
				Messages.Call(m, "OnDrawGizmosSelected", null, false);
			}

			foreach (KeyValuePair<Object, double> d in s_Destroys.ToArray())
			{
				if (d.Value <= s_Time + 1e-7)
				{
					s_Destroys.Remove(d);
					DestroyNow(d.Key);
				}
			}

			if (s_PendingLevel != null)
			{
				string level = s_PendingLevel;
				s_PendingLevel = null;
				LoadNow(level);
			}
			if (s_QuitRequested && !s_Quit)
			{
				foreach (MonoBehaviour m in Scripts())
				{
					Messages.Call(m, "OnApplicationQuit", null, false);
				}
				s_Quit = true;
			}
		}
	}
}
