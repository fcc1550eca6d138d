// Plain stand-in for the Unity engine (not Unity's code): objects, hierarchy, components and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		internal bool destroyed;
		string objName;
		public virtual string name { get { return objName; } set { objName = value; } }

		static bool alive(Object o) { return (object)o != null && !o.destroyed; }
		public static implicit operator bool(Object o) { return alive(o); }
		public static bool operator ==(Object a, Object b) {
			if (!alive(a) || !alive(b)) return !alive(a) && !alive(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		// removed at the end of the frame, as Unity does
		public static void Destroy(Object obj) {
			if ((object)obj != null) Host.toDestroy.Add(obj);
		}

		public static T Instantiate<T>(T original) where T : Object {
			if (original is GameObject) return (T)(Object)GameObject.Clone((GameObject)(Object)original);
			if (original is Component) {
				Component c = (Component)(Object)original;
				GameObject copy = GameObject.Clone(c.gameObject);
				return (T)(Object)copy.components[c.gameObject.components.IndexOf(c)];
			}
			T shallow = (T)original.MemberwiseClone();
			return shallow;
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			T copy = Instantiate(original);
			Transform t = copy is GameObject ? ((GameObject)(Object)copy).transform : ((Component)(Object)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool isAsset;
		bool active = true;
		public string tag = "Untagged";
		public Transform transform;
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") {}
		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Host.scene.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public void SetActive(bool value) { active = value; }

		public T GetComponent<T>() where T : class {
			foreach (Component c in components) {
				if (c is T && !c.destroyed) return c as T;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour) Host.pending.Add((MonoBehaviour)c);
			return c;
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			foreach (GameObject g in Host.scene) {
				if (g.tag == tag && g.activeInHierarchy && !g.destroyed) return g;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Host.scene.FindAll(g => g.tag == tag && g.activeInHierarchy && !g.destroyed).ToArray();
		}

		// copies the hierarchy and its components' fields; references inside it point at the copies
		internal static GameObject Clone(GameObject original) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(original, null, map);
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (!(pair.Key is Component) || pair.Key is Transform) continue;
				for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (f.Name == "gameObject") continue;
						f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
					}
				}
			}
			return copy;
		}

		static GameObject CloneTree(GameObject g, Transform parent, Dictionary<Object, Object> map) {
			GameObject c = new GameObject(parent == null ? g.name + "(Clone)" : g.name);
			c.tag = g.tag;
			c.active = g.active;
			map[g] = c;
			map[g.transform] = c.transform;
			c.transform.parentTo(parent);
			c.transform.localPosition = g.transform.localPosition;
			c.transform.localRotation = g.transform.localRotation;
			c.transform.localScale = g.transform.localScale;
			foreach (Component comp in g.components) {
				if (comp is Transform) continue;
				map[comp] = c.AddComponent(comp.GetType());
			}
			foreach (Transform child in g.transform.children) CloneTree(child.gameObject, c.transform, map);
			return c;
		}

		static object Remap(object value, Dictionary<Object, Object> map) {
			if (value is Object && map.ContainsKey((Object)value)) return map[(Object)value];
			if (value is Array) {
				Array a = (Array)((Array)value).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
				return a;
			}
			if (value is IList && value.GetType().IsGenericType) {
				IList l = (IList)Activator.CreateInstance(value.GetType());
				foreach (object o in (IList)value) l.Add(Remap(o, map));
				return l;
			}
			return value;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public sealed class Coroutine : YieldInstruction {
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitingOn;
		internal float resumeAt;
		internal int resumeFrame;
		internal bool done;
	}

	public class YieldInstruction {}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine co = new Coroutine();
			co.owner = this;
			co.routine = routine;
			co.stack.Push(routine);
			Host.coroutines.Add(co);
			Host.Step(co); // runs to its first yield at once
			return co;
		}

		public void StopCoroutine(IEnumerator routine) {
			foreach (Coroutine co in Host.coroutines) {
				if (co.owner == this && co.routine == routine) co.done = true;
			}
		}

		public void StopCoroutine(Coroutine co) { if (co != null) co.done = true; }

		public void StopAllCoroutines() {
			foreach (Coroutine co in Host.coroutines) {
				if (co.owner == this) co.done = true;
			}
		}
	}

	public class Transform : Component, IEnumerable {
		internal List<Transform> children = new List<Transform>();
		Transform parentT;
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return parentT; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p, bool worldPositionStays = true) {
			Vector3 pos = position; Quaternion rot = rotation;
			parentTo(p);
			if (worldPositionStays) { position = pos; rotation = rot; }
		}

		internal void parentTo(Transform p) {
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
		}

		public Vector3 lossyScale {
			get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); }
		}

		public Vector3 position {
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Transform GetChild(int i) { return children[i]; }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
		}

		// a child by name, or a path "a/b"
		public Transform Find(string path) {
			Transform at = this;
			foreach (string part in path.Split('/')) {
				at = at.children.Find(c => c.gameObject.name == part && !c.destroyed);
				if (at == null) return null;
			}
			return at;
		}

		public void Rotate(Vector3 euler) { localRotation = localRotation * Quaternion.Euler(euler); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition) {
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(dir, Vector3.up);
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
