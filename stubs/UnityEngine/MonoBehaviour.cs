// Stand-in for MonoBehaviour and the frame loop of the Unity 4 engine, which can't be had here.
// Engine is not Unity API: it is what the host (player/) calls to load levels and run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		internal bool started;

		public static void print(object message) { Debug.Log(message); }

		/// <summary>Runs the routine to its first yield at once; the frame loop resumes it.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine c = new Coroutine { owner = this };
			c.stack.Push(routine);
			c.Step();
			if (!c.done) Engine.coroutines.Add(c);
			return c;
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });
		}

		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
		public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == this); }

		/// <summary>Calls a message method such as "Update" by name, if the script has one.</summary>
		internal object Send(string methodName) {
			MethodInfo m;
			if (!messages.TryGetValue((GetType(), methodName), out m)) {
				for (Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				messages[(GetType(), methodName)] = m;
			}
			if (m == null) return null;
			try { return m.Invoke(this, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		/// <summary>Each script type's message methods, looked up once.</summary>
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
	}

	public class YieldInstruction {}

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		int resumeFrame;
		float resumeTime;
		Coroutine waitCoroutine;
		WWW waitWww;

		internal bool Ready {
			get { return Time.frameCount >= resumeFrame && Time.time >= resumeTime && (waitCoroutine == null || waitCoroutine.done) && (waitWww == null || waitWww.isDone); }
		}

		/// <summary>Runs to the next yield and notes what it waits for: a frame, game time, a WWW or a coroutine.</summary>
		internal void Step() {
			waitCoroutine = null; waitWww = null;
			while (stack.Count > 0) {
				IEnumerator e = stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); more = false; stack.Clear(); }
				if (!more) { if (stack.Count > 0) stack.Pop(); continue; }
				object current = e.Current;
				if (current is IEnumerator) { stack.Push((IEnumerator)current); continue; }
				resumeFrame = Time.frameCount + 1;
				if (current is WaitForSeconds) resumeTime = Time.time + ((WaitForSeconds)current).seconds;
				waitCoroutine = current as Coroutine;
				waitWww = current as WWW;
				return;
			}
			done = true;
		}
	}

	public static class Engine {
		internal class Invocation {
			internal MonoBehaviour owner;
			internal string method;
			internal float next, rate;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
		static bool loading;
		static string pendingLevel;
		static float fixedTime;

		/// <summary>Set by Application.Quit: the host stops running frames.</summary>
		public static bool quit;
		public static string loadedLevel;

		/// <summary>The game objects of the scene being played, prefabs left out.</summary>
		public static IEnumerable<GameObject> sceneObjects { get { return objects.Where(o => o); } }

		public static void RegisterLevel(string name, Action build) { levels[name] = build; }

		/// <summary>Takes an object and its children out of the scene, to be instantiated later.</summary>
		public static T Prefab<T>(T obj) where T : Object {
			GameObject go = obj as GameObject ?? ((Component)(Object)obj).gameObject;
			go.isPrefab = true;
			objects.Remove(go);
			foreach (Transform child in go.transform.children) Prefab(child.gameObject);
			return obj;
		}

		internal static void RequestLevel(string name) { pendingLevel = name; }

		/// <summary>Destroys the scene's objects and builds the named level (static fields survive).</summary>
		public static void LoadLevel(string name) {
			pendingLevel = null;
			if (!levels.ContainsKey(name)) { Debug.Log("Level '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
			foreach (GameObject go in objects) {
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear(); coroutines.Clear(); invokes.Clear();
			loadedLevel = name;
			loading = true;
			try { levels[name](); }
			finally { loading = false; }
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && go.activeInHierarchy) Enable(go);
		}

		internal static void Enable(GameObject go, MonoBehaviour only = null) {
			if (loading || go.isPrefab) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && (only == null || c == only) && ((MonoBehaviour)c).enabled) ((MonoBehaviour)c).Send("OnEnable");
			if (only == null)
				foreach (Transform child in go.transform.children.ToArray())
					if (child.gameObject.activeSelf) Enable(child.gameObject);
		}

		static MonoBehaviour[] Active() {
			return objects.Where(o => o && o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.enabled).ToArray();
		}

		static void Call(string method) {
			foreach (MonoBehaviour b in Active())
				if (b && b.started && b.enabled && b.gameObject.activeInHierarchy) b.Send(method);
		}

		/// <summary>
		/// One frame in Unity's order: Start, FixedUpdate steps, Update, coroutines, invokes, OnGUI,
		/// then a level load that was asked for.
		/// </summary>
		public static void Frame() {
			Time.frameCount++;
			Time.deltaTime = Time.step * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour b in Active())
				if (!b.started && b) {
					b.started = true;
					IEnumerator routine = b.Send("Start") as IEnumerator;
					if (routine != null) b.StartCoroutine(routine);
				}
			for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0; fixedTime -= Time.fixedDeltaTime) Call("FixedUpdate");
			Call("Update");
			foreach (Coroutine c in coroutines.ToArray()) {
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
				else if (c.Ready) {
					c.Step();
					if (c.done) coroutines.Remove(c);
				}
			}
			foreach (Invocation i in invokes.ToArray())
				if (i.owner && i.owner.gameObject.activeInHierarchy && Time.time >= i.next) {
					if (i.rate > 0) i.next += i.rate; else invokes.Remove(i);
					i.owner.Send(i.method);
				}
			Call("OnGUI");
			if (pendingLevel != null) LoadLevel(pendingLevel);
		}
	}
}
