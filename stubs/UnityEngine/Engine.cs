// Stand-in for the Unity engine (UnityEngine): the frame loop that the host steps, coroutines, Invoke and deferred destruction.
// Engine.Step and Engine.Reset are the stand-in's own calls for the host's part (the example or a test); the rest is internal.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal bool done;
		internal string methodName;
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal int waitFrame;
		internal float waitUntil, repeat;
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Coroutine> invocations = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static int frame;

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static void Unregister(GameObject go) { objects.Remove(go); }
		internal static List<GameObject> Objects() { return new List<GameObject>(objects); }

		/// <summary>Keeps prefab (built inactive by the host, with the parts the scripts look up) outside the scene, as what Resources.Load gives for path; Instantiate clones it active into the scene.</summary>
		public static void RegisterPrefab(string path, GameObject prefab)
		{
			foreach (Transform t in prefab.GetComponentsInChildren<Transform>(true)) objects.Remove(t.gameObject);
			prefab.active = true;
			prefabs[path] = prefab;
		}
		/// <summary>The prefab registered under path, else a blank placeholder named after it (missing art).</summary>
		internal static GameObject Prefab(string path)
		{
			GameObject prefab = Registered(path);
			if (prefab == null) RegisterPrefab(path, prefab = new GameObject(path));
			return prefab;
		}
		/// <summary>The prefab registered under path, else null.</summary>
		internal static GameObject Registered(string path)
		{
			GameObject prefab;
			prefabs.TryGetValue(path, out prefab);
			return prefab;
		}

		/// <summary>Runs one frame of deltaTime seconds (scaled by Time.timeScale): Start, FixedUpdate, Update, coroutines, Invoke, LateUpdate, then the frame's destructions.</summary>
		public static void Step(float deltaTime = 1f / 60f)
		{
			frame++;
			Time.Advance(deltaTime);
			for (int pass = 0; pass < 8; pass++)
			{
				List<MonoBehaviour> pending = Behaviours(mb => !mb.started);
				if (pending.Count == 0) break;
				foreach (MonoBehaviour mb in pending)
					if (!mb.started && Live(mb)) { mb.started = true; mb.Call("Start"); }
			}
			// Called exactly once per Step, whatever deltaTime is. Unity instead runs FixedUpdate
			// on its own fixed timestep, zero or more times per frame.
			Each("FixedUpdate");
			Each("Update");
			foreach (Coroutine c in routines.ToArray())
				if (!c.done && Ready(c)) Advance(c);
			routines.RemoveAll(c => c.done);
			foreach (Coroutine c in invocations.ToArray())
			{
				if (c.done || Time.time < c.waitUntil) continue;
				if (c.owner.destroyed) { c.done = true; continue; }
				if (c.repeat > 0) c.waitUntil += c.repeat; else c.done = true;
				Messages.Call(c.owner, c.methodName, null, false);
			}
			invocations.RemoveAll(c => c.done);
			Each("LateUpdate");
			foreach (KeyValuePair<Object, float> d in doomed.ToArray())
				if (d.Value <= Time.time) { doomed.Remove(d); if (!d.Key.destroyed) d.Key.DestroyNow(); }
			Input.EndFrame();
		}

		/// <summary>Clears the whole scene, the prefabs, the clock, the input and the log, for a fresh start (tests).</summary>
		public static void Reset()
		{
			foreach (GameObject go in Objects()) if (!go.destroyed && go.transform.parent == null) go.DestroyNow();
			routines.Clear();
			invocations.Clear();
			doomed.Clear();
			prefabs.Clear();
			frame = 0;
			Time.Reset();
			Input.Reset();
			Application.loadedLevelName = "";
			Debug.logs.Clear();
			AndroidJavaObject.calls.Clear();
		}

		static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.awoken && mb.gameObject.activeInHierarchy; }
		static List<MonoBehaviour> Behaviours(Predicate<MonoBehaviour> filter)
		{
			List<MonoBehaviour> found = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
				foreach (Component c in go.components)
					if (c is MonoBehaviour && Live((MonoBehaviour)c) && filter((MonoBehaviour)c)) found.Add((MonoBehaviour)c);
			return found;
		}
		static void Each(string message)
		{
			foreach (MonoBehaviour mb in Behaviours(mb => mb.started))
				if (Live(mb)) mb.Call(message);
		}

		internal static void ScheduleDestroy(Object obj, float at) { doomed.Add(new KeyValuePair<Object, float>(obj, at)); }
		internal static void DestroyScene()
		{
			foreach (GameObject go in objects)
				if (go.transform.parent == null && !go.keepOnLoad) ScheduleDestroy(go, float.MinValue);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			Advance(c);
			if (!c.done) routines.Add(c);
			return c;
		}
		static bool Ready(Coroutine c)
		{
			object w = c.wait;
			if (w is WaitForSeconds) return Time.time >= c.waitUntil;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return frame > c.waitFrame;
		}
		static void Advance(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext()) { c.done = true; return; }
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				c.done = true;
				return;
			}
			c.wait = c.routine.Current;
			c.waitFrame = frame;
			if (c.wait is WaitForSeconds) c.waitUntil = Time.time + ((WaitForSeconds)c.wait).seconds;
			if (c.wait is IEnumerator) c.wait = StartCoroutine(c.owner, (IEnumerator)c.wait) ?? new Coroutine { done = true };
		}
		internal static void StopCoroutines(MonoBehaviour owner, string methodName = null)
		{
			foreach (Coroutine c in routines)
				if (c.owner == owner && (methodName == null || c.methodName == methodName)) c.done = true;
		}

		internal static void Invoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
		{
			invocations.Add(new Coroutine { owner = owner, methodName = methodName, waitUntil = Time.time + time, repeat = repeatRate });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine c in invocations)
				if (c.owner == owner && (methodName == null || c.methodName == methodName)) c.done = true;
		}
	}
}
