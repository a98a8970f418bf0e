// Plain stand-in for the Unity engine (not Unity's code): objects, components, transforms and the
// messages the game's scripts rely on. Host.cs runs them frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		string objName;
		internal bool destroyed;

		public virtual string name {
			get { return objName; }
			set { objName = value; }
		}

		// A destroyed object compares equal to null and tests false, as in the engine.
		public static implicit operator bool(Object o) {
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b) {
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override string ToString() {
			return name + " (" + GetType().Name + ")";
		}

		public static void Destroy(Object obj) {
			if (obj) Host.pendingDestroy.Add(obj);
		}

		public static void DestroyImmediate(Object obj) {
			GameObject go = obj as GameObject;
			if (go) {
				go.DestroyNow();
			} else if (obj) {
				Component c = obj as Component;
				// A Transform is removed like any other component here, whereas Unity refuses to
				// destroy a Transform on its own and logs an error.
				if (c) c.DestroyNow();
				obj.destroyed = true;
			}
		}

		public static void DontDestroyOnLoad(Object obj) {
			GameObject go = obj as GameObject;
			if (!go && obj is Component) go = ((Component)obj).gameObject;
			// Given a child, this stub marks its root as kept; Unity honours DontDestroyOnLoad
			// only for root objects and warns for any other.
			if (go) go.transform.root.gameObject.keepOnLoad = true;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		internal List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		bool active = true;
		public Transform transform;

		public GameObject(string name, params Type[] components) {
			this.name = name;
			bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
			transform = rect ? new RectTransform() : new Transform();
			Attach(transform);
			Host.objects.Add(this);
			foreach (Type t in components) {
				if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
			}
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy {
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public void SetActive(bool value) {
			if (active == value) return;
			active = value;
			if (value && !Host.loading && activeInHierarchy) {
				// What opens shows its texts: the host hears of each as of a text change.
				if (Host.TextChanged != null) {
					foreach (UI.Text t in GetComponentsInChildren<UI.Text>(false)) if (t.text != "") Host.TextChanged(t);
				}
				Host.AwakeTree(this);
			}
		}

		void Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
		}

		public Component AddComponent(Type t) {
			foreach (RequireComponent req in t.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			}
			Component c = (Component)Activator.CreateInstance(t, true);
			Attach(c);
			if (!Host.loading && activeInHierarchy) Host.AwakeComponent(c);
			return c;
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type t) {
			foreach (Component c in components) {
				if (t.IsInstanceOfType(c) && !c.destroyed) return c;
			}
			return null;
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T && !c.destroyed) return (T)(object)c;
			}
			return default(T);
		}

		public T[] GetComponents<T>() {
			List<T> list = new List<T>();
			foreach (Component c in components) {
				if (c is T && !c.destroyed) list.Add((T)(object)c);
			}
			return list.ToArray();
		}

		internal void CollectInChildren<T>(List<T> list, bool includeInactive) {
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components) {
				if (c is T && !c.destroyed) list.Add((T)(object)c);
			}
			foreach (Transform child in transform.children) {
				child.gameObject.CollectInChildren(list, includeInactive);
			}
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			List<T> list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() {
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parent) {
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName, object value) {
			foreach (Component c in components.ToArray()) {
				// A message that no component handles passes silently here; Unity's SendMessage,
				// with its default options, logs an error when nothing receives it.
				if (c is MonoBehaviour) Host.Call(c, methodName, value);
			}
		}

		public static GameObject Find(string name) {
			foreach (GameObject go in Host.objects) {
				// Names are matched whole here, so a name with slashes finds nothing; Unity's
				// GameObject.Find treats slashes as a path through the hierarchy.
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Host.objects) {
				// Any tag string is accepted here and gives an empty array when nothing matches;
				// Unity throws for a tag that is not defined.
				if (go.tag == tag && go.activeInHierarchy) list.Add(go);
			}
			return list.ToArray();
		}

		internal void DestroyNow() {
			if (destroyed) return;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Host.Call(c, "OnDestroy", null);
				c.destroyed = true;
			}
			destroyed = true;
			if (transform.parent != null) transform.parent.children.Remove(transform);
			Host.objects.Remove(this);
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}
		public Transform transform { get { return gameObject.transform; } }
		public string tag {
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}
		public bool CompareTag(string t) { return gameObject.tag == t; }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }

		internal virtual void DestroyNow() {
			destroyed = true;
			gameObject.components.Remove(this);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class YieldInstruction {}

	public class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Coroutine : YieldInstruction {
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal float resumeAt;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public void Invoke(string methodName, float time) {
			Host.invokes.Add(new Host.PendingInvoke { target = this, method = methodName, at = Time.time + time, order = Host.invokeOrder++ });
		}

		public void CancelInvoke(string methodName) {
			Host.invokes.RemoveAll(i => i.target == (object)this && i.method == methodName);
		}

		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine co = new Coroutine { routine = routine, owner = this };
			Host.Resume(co);
			return co;
		}

		public Coroutine StartCoroutine(string methodName, object value) {
			return StartCoroutine((IEnumerator)Host.Call(this, methodName, value));
		}
	}

	public class Transform : Component {
		internal Transform parentTr;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		/// <summary>
		/// The parent is read-only in this stub, so reparenting goes only through SetParent; Unity
		/// also lets the parent property be assigned.
		/// </summary>
		public Transform parent {
			get { return parentTr; }
		}

		public void SetParent(Transform p) {
			Vector3 pos = position;
			Quaternion rot = rotation;
			if (parentTr != null) parentTr.children.Remove(this);
			parentTr = p;
			if (p != null) p.children.Add(this);
			position = pos;
			rotation = rot;
		}

		public Transform root {
			get { return parentTr == null ? this : parentTr.root; }
		}

		public Vector3 position {
			get { return parentTr == null ? localPosition : parentTr.rotation * localPosition + parentTr.position; }
			set { localPosition = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * (value - parentTr.position); }
		}

		public Quaternion rotation {
			get { return parentTr == null ? localRotation : parentTr.rotation * localRotation; }
			set { localRotation = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value; }
		}

		public Transform Find(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				Transform next = null;
				foreach (Transform child in t.children) {
					if (child.name == part) { next = child; break; }
				}
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) {
			return Find(name);
		}

		public void LookAt(Transform target) {
			LookAt(target.position);
		}

		public void LookAt(Vector3 worldPosition) {
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir);
		}
	}

	// UI layout reduced to stretched anchors: a rect is its parent's rect (the screen for a root)
	// grown by offsetMax and shrunk by offsetMin.
	public class RectTransform : Transform {
		public Vector2 offsetMin;
		public Vector2 offsetMax;

		public Rect rect {
			get {
				RectTransform p = parent as RectTransform;
				float w = p != null ? p.rect.width : Screen.width;
				float h = p != null ? p.rect.height : Screen.height;
				return new Rect(offsetMin.x, offsetMin.y, w + offsetMax.x - offsetMin.x, h + offsetMax.y - offsetMin.y);
			}
		}
	}
}
