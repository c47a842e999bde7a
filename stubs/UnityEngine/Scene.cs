// Stand-in for the game engine: the scene and its frame loop (messages, Start/Awake, contacts, coroutines, Instantiate, deferred Destroy). Plain, written from the game scripts' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	internal static class Scene {
		/// <summary>
		/// Every frame is one fixed step with exactly one FixedUpdate, whereas Unity runs
		/// FixedUpdate zero or more times a frame and lets deltaTime vary.
		/// </summary>
		internal const float Step = 0.02f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		// Every component but Transforms, in creation order.
		internal static readonly List<Component> components = new List<Component>();
		static readonly List<Object> pending = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static HashSet<long> touching = new HashSet<long>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static readonly List<Exception> exceptions = new List<Exception>();
		internal static double time;
		internal static long frame;

		internal static void Reset() {
			foreach (GameObject g in objects) {
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			objects.Clear();
			components.Clear();
			pending.Clear();
			coroutines.Clear();
			touching = new HashSet<long>();
			exceptions.Clear();
			time = 0;
			frame = 0;
		}

		// ---- objects and components ----

		internal static void Attach(GameObject g, Component c) {
			c.go = g;
			g.components.Add(c);
			if (!(c is Transform)) components.Add(c);
		}

		internal static Component AddComponent(GameObject g, Type type) {
			if (type == typeof(Transform)) return g.transform;
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) throw new ArgumentException("AddComponent: not a component type: " + type);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(g, c);
			if (c is MonoBehaviour mb) TryAwake(mb);
			return c;
		}

		internal static void MarkAsset(GameObject g) {
			g.asset = true;
			foreach (Transform t in g.transform.children) MarkAsset(t.go);
		}

		// Awake for scripts whose object is now active in the hierarchy (and not a prefab).
		internal static void WakeTree(GameObject g) {
			if (g.destroyed || g.asset || !g.activeInHierarchy) return;
			foreach (Component c in g.components.ToArray()) {
				if (c is MonoBehaviour mb) TryAwake(mb);
			}
			foreach (Transform t in g.transform.children.ToArray()) WakeTree(t.go);
		}

		static void TryAwake(MonoBehaviour mb) {
			if (mb.awoken || mb.destroyed || mb.go.asset || !mb.go.activeInHierarchy) return;
			mb.awoken = true;
			Send(mb, "Awake", null);
		}

		// A component that exists in the scene on an active object (enabled or not).
		internal static bool Live(Component c) {
			return !c.destroyed && !c.go.destroyed && !c.go.asset && c.go.activeInHierarchy;
		}

		static bool Runs(MonoBehaviour mb) { return Live(mb) && mb.enabled; }

		static bool DueToGo(Object o) { return o.pendingDestroy && o.destroyAt <= time + 1e-9; }

		// ---- Instantiate ----

		internal static Object Instantiate(Object original, bool pose, Vector3 position, Quaternion rotation) {
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is Material m) return new Material(m);
			GameObject src = original as GameObject;
			if (src == null && original is Component oc) src = oc.go;
			if (src == null) throw new ArgumentException("Instantiate: cannot copy a " + original.GetType().Name);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(src, null, map);
			copy.name = src.name + "(Clone)";
			copy.transform.localPosition = pose ? position : src.transform.position;
			copy.transform.localRotation = pose ? rotation : src.transform.rotation;
			foreach (KeyValuePair<Object, Object> kv in map) {
				if (kv.Key is Component sc && !(sc is Transform)) ((Component)kv.Value).CopyFrom(sc, map);
			}
			WakeTree(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map) {
			GameObject g = new GameObject(src.name);
			g.tag = src.tag;
			g.activeSelfValue = src.activeSelfValue;
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			if (parent != null) g.transform.SetParentRaw(parent);
			foreach (Component sc in src.components) {
				if (sc is Transform || sc.destroyed) continue;
				Component c = (Component)Activator.CreateInstance(sc.GetType(), true);
				Attach(g, c);
				map[sc] = c;
			}
			foreach (Transform child in src.transform.children) {
				if (!child.go.destroyed) CloneTree(child.go, g.transform, map);
			}
			return g;
		}

		internal static Object Remap(Object o, Dictionary<Object, Object> map) {
			return !ReferenceEquals(o, null) && map.TryGetValue(o, out Object c) ? c : o;
		}

		// ---- Destroy ----

		internal static void MarkDestroy(Object obj, float t) {
			if (Object.IsNull(obj)) return;
			double at = time + Math.Max(0f, t);
			if (obj.pendingDestroy) {
				obj.destroyAt = Math.Min(obj.destroyAt, at);
				return;
			}
			obj.pendingDestroy = true;
			obj.destroyAt = at;
			pending.Add(obj);
		}

		// End of a phase: everything due goes now and compares equal to null from then on.
		internal static void FlushDestroys() {
			bool any = false;
			for (int i = 0; i < pending.Count; i++) {
				Object o = pending[i];
				if (o.destroyed || DueToGo(o)) {
					pending.RemoveAt(i--);
					if (!o.destroyed) { DestroyNow(o); any = true; }
				}
			}
			if (any) {
				objects.RemoveAll(g => g.destroyed);
				components.RemoveAll(c => c.destroyed);
			}
		}

		/// <summary>
		/// Sends no OnDestroy or OnDisable to the scripts removed; Unity does.
		/// </summary>
		static void DestroyNow(Object o) {
			if (o is GameObject g) {
				foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.go);
				foreach (Component c in g.components) c.destroyed = true;
				g.transform.SetParentRaw(null);
				g.destroyed = true;
			} else if (o is Transform) {
				Debug.LogError("Destroying a Transform is not allowed; destroy its GameObject");
			} else if (o is Component c) {
				c.go.components.Remove(c);
				c.destroyed = true;
			} else {
				o.destroyed = true;
			}
		}

		// ---- messages ----

		static MethodInfo Find(Type type, string name, Type arg) {
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			Type[] args = arg == null ? Type.EmptyTypes : new[] { arg };
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
			}
			methods[(type, name)] = m;
			return m;
		}

		// Calls the message if the script has it; an exception is logged and the frame goes on.
		static void Send(MonoBehaviour mb, string name, Collider other) {
			MethodInfo m = Find(mb.GetType(), name, name == "OnTriggerEnter" ? typeof(Collider) : null);
			if (m == null) return;
			try {
				object result = m.Invoke(mb, other == null ? null : new object[] { other });
				if (result is IEnumerator routine) StartCoroutine(mb, routine);
			} catch (TargetInvocationException e) {
				Report(mb.GetType().Name + "." + name, e.InnerException ?? e);
			}
		}

		static void Report(string where, Exception e) {
			exceptions.Add(e);
			string at = "";
			foreach (string line in (e.StackTrace ?? "").Split('\n')) {
				at = line.Trim();
				if (!at.StartsWith("at System.")) break;
			}
			Debug.Write("[exception] ", where + ": " + e.GetType().Name + ": " + e.Message + " " + at);
		}

		static void EnsureStarted(MonoBehaviour mb) {
			if (mb.started || !Runs(mb) || DueToGo(mb) || DueToGo(mb.go)) return;
			mb.started = true;
			Send(mb, "Start", null);
		}

		static List<MonoBehaviour> Scripts() {
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (Component c in components) {
				if (c is MonoBehaviour mb) list.Add(mb);
			}
			return list;
		}

		// Pending Starts first, then the message to every running script of the snapshot.
		static void Phase(string message) {
			List<MonoBehaviour> scripts = Scripts();
			foreach (MonoBehaviour mb in scripts) EnsureStarted(mb);
			foreach (MonoBehaviour mb in scripts) {
				EnsureStarted(mb);
				if (mb.started && Runs(mb)) Send(mb, message, null);
			}
			FlushDestroys();
		}

		// Pairs of colliders that begin to overlap this step get OnTriggerEnter on both sides, when
		// one of the two has a Rigidbody on its object or a parent.
		static void Contacts() {
			List<Collider> cols = new List<Collider>();
			List<bool> body = new List<bool>();
			foreach (Component c in components) {
				if (c is Collider col && col.enabled && Live(col)) {
					cols.Add(col);
					body.Add(HasBody(col));
				}
			}
			HashSet<long> now = new HashSet<long>();
			List<(Collider, Collider)> begin = new List<(Collider, Collider)>();
			for (int i = 0; i < cols.Count; i++) {
				for (int j = i + 1; j < cols.Count; j++) {
					Collider a = cols[i], b = cols[j];
					if (ReferenceEquals(a.go, b.go) || !(body[i] || body[j]) || !Collider.Overlap(a, b)) continue;
					long key = ((long)Math.Min(a.id, b.id) << 32) | (uint)Math.Max(a.id, b.id);
					now.Add(key);
					if (!touching.Contains(key)) begin.Add((a, b));
				}
			}
			touching = now;
			foreach ((Collider a, Collider b) in begin) {
				Trigger(a.go, b);
				Trigger(b.go, a);
			}
			FlushDestroys();
		}

		static bool HasBody(Collider c) {
			for (Transform t = c.transform; t != null; t = t.parent) {
				if (t.go.GetComponent<Rigidbody>() != null) return true;
			}
			return false;
		}

		static void Trigger(GameObject g, Collider other) {
			if (g.destroyed || other.destroyed) return;
			foreach (Component c in g.components.ToArray()) {
				if (!(c is MonoBehaviour mb) || !Runs(mb)) continue;
				EnsureStarted(mb);
				if (mb.started) Send(mb, "OnTriggerEnter", other);
			}
		}

		// ---- coroutines ----

		// Runs at once up to the first yield, as in the engine.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			Coroutine co = new Coroutine { owner = owner, routine = routine, lastFrame = frame };
			Advance(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		static void Advance(Coroutine co) {
			try {
				if (!co.routine.MoveNext()) co.done = true;
			} catch (Exception e) {
				co.done = true;
				Report(co.owner.GetType().Name + " coroutine", e);
			}
		}

		// Each coroutine moves on once a frame: after a yielded WWW is done (waited for here),
		// after a yielded Coroutine has ended, or a frame after anything else.
		static void Coroutines() {
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.done) continue;
				if (co.owner.destroyed || co.owner.go.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
				if (co.lastFrame == frame) continue;
				// Unity would hold a yielded WaitForSeconds until its time is up, but here any
				// value other than a Coroutine or WWW resumes on the next frame.
				object current = co.routine.Current;
				if (current is Coroutine inner && !inner.done) continue;
				// Blocks the whole frame until the download ends, where Unity keeps running frames
				// while it loads.
				if (current is WWW www) www.Wait();
				co.lastFrame = frame;
				Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
			FlushDestroys();
		}

		// ---- the frame ----

		internal static void Frame() {
			frame++;
			time = frame * 0.02;
			Phase("FixedUpdate");
			Contacts();
			// No LateUpdate phase runs; Unity sends LateUpdate after Update and coroutines.
			Phase("Update");
			Coroutines();
			GUI.BeginPass();
			// OnGUI runs once a frame and draws and takes clicks in that one pass; Unity calls it
			// several times a frame, once per GUI event.
			Phase("OnGUI");
			GUI.EndPass();
			Input.EndFrame();
		}
	}
}
