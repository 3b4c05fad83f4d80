// Stand-in for Unity 4's GameObject, Component, Transform, Behaviour and MonoBehaviour (coroutines run in Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> comps = new List<Component>();
		internal bool prefab, keep;
		Transform tr;
		[ThreadStatic] internal static GameObject building;

		public GameObject(string name) {
			this.name = name;
			tr = (Transform)Attach(typeof(Transform));
			Engine.gos.Add(this);
		}

		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; internal set; } = true;
		public bool activeInHierarchy { get { return activeSelf && (tr.parentT == null || tr.parentT.gameObject.activeInHierarchy); } }
		// Part of the scene: no GameObject up the tree is a prefab.
		internal bool InScene { get { for (Transform t = tr; t != null; t = t.parentT) if (t.gameObject.prefab) return false; return !destroyed; } }

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }

		public void SetActive(bool value) {
			if (activeSelf == value) return;
			activeSelf = value;
			Engine.Refresh(this);
		}

		internal Component Attach(Type type) {
			building = this;
			try {
				var c = (Component)Activator.CreateInstance(type, true);
				c.gameObject = this;
				comps.Add(c);
				return c;
			} finally {
				building = null;
			}
		}

		// Adds the [RequireComponent] types first; Awake and OnEnable come at once when the object is active.
		public Component AddComponent(Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = Attach(type);
			Engine.Refresh(this, c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) {
			foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() where T : Component {
			var l = new List<T>();
			foreach (Component c in comps) if (c is T t) l.Add(t);
			return l.ToArray();
		}
		// Unity's default: components on inactive GameObjects are left out.
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component {
			var l = new List<T>();
			Collect(this, l, includeInactive);
			return l.ToArray();
		}
		static void Collect<T>(GameObject go, List<T> l, bool all) where T : Component {
			if (!all && !go.activeInHierarchy) return;
			foreach (Component c in go.comps) if (c is T t) l.Add(t);
			foreach (Transform ch in go.tr.children) Collect(ch.gameObject, l, all);
		}
		public T GetComponentInChildren<T>() where T : Component {
			T[] a = GetComponentsInChildren<T>();
			return a.Length > 0 ? a[0] : null;
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			// A tag that is not defined gives null here, unlike Unity, which throws; any tag
			// string is accepted.
			foreach (GameObject go in Engine.gos) if (go.tag == tag && go.activeInHierarchy && go.InScene) return go;
			return null;
		}
		/// <summary>
		/// An undefined tag gives an empty array here, where Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			var l = new List<GameObject>();
			foreach (GameObject go in Engine.gos) if (go.tag == tag && go.activeInHierarchy && go.InScene) l.Add(go);
			return l.ToArray();
		}
	}

	public class Component : Object {
		internal GameObject go = GameObject.building;
		internal bool en = true, awoken, live, started;

		public GameObject gameObject { get { return go; } internal set { go = value; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public bool CompareTag(string t) { return go.tag == t; }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return go.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component {
		public bool enabled {
			get { return en; }
			set { if (en == value) return; en = value; Engine.Refresh(go, this); }
		}
	}

	/// <summary>
	/// Only the IEnumerator form of StartCoroutine and StopAllCoroutines exist here; Unity's string
	/// overloads, StopCoroutine and Invoke do not.
	/// </summary>
	public class MonoBehaviour : Behaviour {
		// Runs to the first yield now; refused (null) when the GameObject is inactive, as in Unity.
		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!go.activeInHierarchy || !go.InScene) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine);
			Engine.coroutines.Add(c);
			Engine.Step(c);
			return c;
		}
		public void StopAllCoroutines() { Engine.StopAll(this); }
	}

	public class YieldInstruction {}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction {
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal object wait;
		internal double until;
		internal int stepped;
		internal bool done;
		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
	}

	/// <summary>
	/// Unlike Unity's Transform, this one can't be enumerated in a foreach and has no childCount;
	/// GetChild is the only public way to reach its children.
	/// </summary>
	public class Transform : Component {
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, rather than
		/// Unity's own exception.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		// Unity 4: setting the parent keeps the world position, rotation and scale.
		public Transform parent {
			get { return parentT; }
			set {
				if (value == parentT) return;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				parentT?.children.Remove(this);
				parentT = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
				Vector3 ps = value != null ? value.lossyScale : Vector3.one;
				localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
				Engine.Refresh(gameObject);
			}
		}

		public Vector3 position {
			get { return parentT != null ? parentT.TransformPoint(localPosition) : localPosition; }
			set { localPosition = parentT != null ? parentT.InverseTransformPoint(value) : value; }
		}
		public Quaternion rotation {
			get { return parentT != null ? parentT.rotation * localRotation : localRotation; }
			set { localRotation = parentT != null ? Quaternion.Inverse(parentT.rotation) * value : value; }
		}
		public Vector3 lossyScale {
			get { return parentT != null ? Vector3.Scale(parentT.lossyScale, localScale) : localScale; }
		}

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 q = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentT != null ? parentT.TransformPoint(q) : q;
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 q = (parentT != null ? parentT.InverseTransformPoint(p) : p) - localPosition;
			q = Quaternion.Inverse(localRotation) * q;
			return new Vector3(Div(q.x, localScale.x), Div(q.y, localScale.y), Div(q.z, localScale.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
	}
}
