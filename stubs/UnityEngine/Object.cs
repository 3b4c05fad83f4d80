// Stand-in for Unity 4's UnityEngine.Object: name, "destroyed equals null", Instantiate, Destroy, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		string objName = "";
		internal bool destroyed;

		public virtual string name { get { return objName; } set { objName = value; } }

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) {
			bool an = Dead(a), bn = Dead(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public override bool Equals(object o) { return (o == null || o is Object) && this == (Object)o; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj) { if (!Dead(obj)) Engine.destroyQueue.Add(obj); }
		public static void DestroyObject(Object obj) { Destroy(obj); }
		public static void DestroyImmediate(Object obj) { if (!Dead(obj)) Engine.Kill(obj); }
		public static void DontDestroyOnLoad(Object obj) {
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		// Components (or GameObjects) of active scene objects.
		public static T[] FindObjectsOfType<T>() where T : Object {
			var l = new List<T>();
			foreach (GameObject go in Engine.gos)
				if (go.activeInHierarchy && go.InScene) {
					if (go is T g) l.Add(g);
					foreach (Component c in go.comps) if (c is T t) l.Add(t);
				}
			return l.ToArray();
		}

		public static Object Instantiate(Object original) {
			Transform t = Source(original).transform;
			return Copy(original, t.position, t.rotation);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Copy(original, position, rotation); }

		static GameObject Source(Object original) {
			if (Dead(original)) throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null) throw new ArgumentException("Instantiate: not a GameObject or Component: " + original);
			return go;
		}

		// Copies the GameObject tree with every component; references into the tree point at the copies.
		static Object Copy(Object original, Vector3 position, Quaternion rotation) {
			GameObject src = Source(original);
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<Component>();
			Engine.deferring++;
			GameObject root;
			try {
				root = CopyTree(src, null, map, pairs);
				root.name = src.name + "(Clone)";
				for (int i = 0; i < pairs.Count; i += 2) CopyFields(pairs[i], pairs[i + 1], map);
				root.transform.position = position;
				root.transform.rotation = rotation;
			} finally {
				Engine.deferring--;
			}
			Engine.Refresh(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> pairs) {
			var go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeSelf = src.activeSelf;
			map[src] = go;
			Transform st = src.transform, t = go.transform;
			map[st] = t;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			if (parent != null) { t.parentT = parent; parent.children.Add(t); }
			foreach (Component c in src.comps) {
				if (c is Transform) continue;
				Component n = go.Attach(c.GetType());
				n.en = c.en;
				map[c] = n;
				pairs.Add(c);
				pairs.Add(n);
			}
			foreach (Transform ch in st.children) CopyTree(ch.gameObject, t, map, pairs);
			return go;
		}

		/// <summary>
		/// This stub copies every instance field, including private and non-serialized ones,
		/// whereas Unity's Instantiate copies only serialized fields and leaves the rest at their
		/// defaults.
		/// </summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
			for (Type k = from.GetType(); k != typeof(Component) && k != typeof(Transform); k = k.BaseType)
				foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(to, Remap(f.GetValue(from), map));
		}

		/// <summary>
		/// Dictionaries and plain class instances come back unchanged, so the original and the copy
		/// share them, whereas Unity deep-copies serializable classes.
		/// </summary>
		static object Remap(object v, Dictionary<Object, Object> map) {
			if (v is Object o) return map.TryGetValue(o, out Object n) ? n : o;
			if (v is Array a) {
				var b = (Array)a.Clone();
				if (a.Rank == 1 && !a.GetType().GetElementType().IsValueType)
					for (int i = 0; i < a.Length; i++) b.SetValue(Remap(a.GetValue(i), map), i);
				return b;
			}
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
				var n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object x in l) n.Add(Remap(x, map));
				return n;
			}
			return v;
		}
	}
}
