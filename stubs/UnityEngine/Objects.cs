// Stand-in for the game engine: Object, GameObject, Component, Behaviour, MonoBehaviour and Coroutine. Plain, written from the game scripts' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public class Object {
		static int lastId;
		internal readonly int id = ++lastId;
		internal bool destroyed;
		internal bool pendingDestroy;
		internal double destroyAt;
		string objName = "";

		public virtual string name { get { return objName; } set { objName = value; } }

		public static Object Instantiate(Object original) { return Scene.Instantiate(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Scene.Instantiate(original, true, position, rotation);
		}

		// Removed at the end of the current phase of the frame (or the first one t seconds later).
		public static void Destroy(Object obj) { Scene.MarkDestroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Scene.MarkDestroy(obj, t); }
		public static void DestroyObject(Object obj) { Scene.MarkDestroy(obj, 0f); }
		public static void DestroyObject(Object obj, float t) { Scene.MarkDestroy(obj, t); }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) {
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool asset;
		internal bool activeSelfValue = true;
		readonly Transform tr;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			Scene.objects.Add(this);
			tr = new Transform();
			Scene.Attach(this, tr);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return tr; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy {
			get { return activeSelfValue && (ReferenceEquals(tr.parentT, null) || tr.parentT.go.activeInHierarchy); }
		}

		/// <summary>
		/// Setting false sends nothing, and setting true sends only Awake to scripts not yet
		/// awoken; Unity also sends OnEnable and OnDisable.
		/// </summary>
		public void SetActive(bool value) {
			activeSelfValue = value;
			if (value) Scene.WakeTree(this);
		}

		public Component GetComponent(Type type) {
			foreach (Component c in components) {
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() where T : Component {
			List<T> found = new List<T>();
			foreach (Component c in components) {
				if (!c.destroyed && c is T t) found.Add(t);
			}
			return found.ToArray();
		}

		public Component AddComponent(Type type) { return Scene.AddComponent(this, type); }
		public T AddComponent<T>() where T : Component { return (T)Scene.AddComponent(this, typeof(T)); }

		// Active scene objects only (not prefabs), as in the engine.
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject g in Scene.objects) {
				if (!g.destroyed && !g.asset && g.tag == tag && g.activeInHierarchy) found.Add(g);
			}
			return found.ToArray();
		}
	}

	public class Component : Object {
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public Renderer renderer { get { return go.renderer; } }
		public Collider collider { get { return go.collider; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }

		// Instantiate: copy the state of src (a component of the original) into this fresh copy;
		// map turns references into the original hierarchy into references to the copy.
		internal virtual void CopyFrom(Component src, Dictionary<Object, Object> map) { }
	}

	public class Behaviour : Component {
		/// <summary>
		/// A plain flag here: changing it sends no OnEnable or OnDisable, as Unity does.
		/// </summary>
		public bool enabled { get; set; } = true;

		internal override void CopyFrom(Component src, Dictionary<Object, Object> map) {
			enabled = ((Behaviour)src).enabled;
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Scene.StartCoroutine(this, routine); }

		// Public fields of plain kinds are copied (as the engine serializes them); others keep the
		// copy's own initial value.
		internal override void CopyFrom(Component src, Dictionary<Object, Object> map) {
			base.CopyFrom(src, map);
			// Only public fields are read, so private fields marked SerializeField are not copied,
			// and Copyable turns away List<T> and nested serializable classes, all of which
			// Unity's Instantiate does copy.
			foreach (var f in GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)) {
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !Copyable(f.FieldType)) continue;
				f.SetValue(this, CopyValue(f.GetValue(src), map));
			}
		}

		static bool Plain(Type t) { return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t); }
		static bool Copyable(Type t) { return t.IsArray ? t.GetArrayRank() == 1 && Plain(t.GetElementType()) : Plain(t); }

		static object CopyValue(object v, Dictionary<Object, Object> map) {
			if (v is Object o) return Scene.Remap(o, map);
			if (v is Array a) {
				Array b = (Array)a.Clone();
				if (typeof(Object).IsAssignableFrom(a.GetType().GetElementType())) {
					for (int i = 0; i < b.Length; i++) b.SetValue(Scene.Remap((Object)a.GetValue(i), map), i);
				}
				return b;
			}
			return v;
		}
	}

	public sealed class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal long lastFrame;
	}
}
