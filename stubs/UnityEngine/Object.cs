// Stand-in for the scene graph of the Unity 4 engine (UnityEngine.dll), which can't be had here:
// Object, Component, GameObject and Transform with only the members the scripts and the player call.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		/// <summary>As in Unity, an Object tests false when it is null or destroyed.</summary>
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b) { return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return base.Equals(o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>
		/// A deep copy of the original's hierarchy and component fields, named "&lt;name&gt;(Clone)";
		/// references inside the copied hierarchy point at the copies.
		/// </summary>
		public static Object Instantiate(Object original) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Copy(source, map);
			copy.name = source.name + "(Clone)";
			foreach (Object o in map.Values)
				if (o is Component)
					for (Type t = o.GetType(); t != typeof(Object); t = t.BaseType)
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
							Object value = f.GetValue(o) as Object;
							if (!ReferenceEquals(value, null) && map.ContainsKey(value)) f.SetValue(o, map[value]);
						}
			if (copy.activeInHierarchy) Engine.Enable(copy);
			return map[original];
		}

		static GameObject Copy(GameObject source, Dictionary<Object, Object> map) {
			GameObject go = new GameObject(source.name);
			go.activeSelf = source.activeSelf;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (!(c is Transform)) {
					// MemberwiseClone copies every field, while Unity's Instantiate copies only
					// serialized ones.
					Component clone = (Component)c.MemberwiseClone();
					clone.gameObject = go;
					if (clone is MonoBehaviour) ((MonoBehaviour)clone).started = false;
					go.components.Add(clone);
					map[c] = clone;
				}
			foreach (Transform child in source.transform.children) Copy(child.gameObject, map).transform.parent = go.transform;
			return go;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponentInChildren(Type type) { return gameObject.GetComponentInChildren(type); }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
	}

	public class Behaviour : Component {
		/// <summary>
		/// A plain field here: setting it calls no OnEnable or OnDisable, which Unity's enabled
		/// property does.
		/// </summary>
		public bool enabled = true;
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool isPrefab;
		public Transform transform { get; private set; }
		public bool activeSelf { get; internal set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") {}

		/// <summary>A new object is part of the scene being played.</summary>
		public GameObject(string name) {
			this.name = name;
			activeSelf = true;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>Activating calls OnEnable on the behaviours that become active.</summary>
		public void SetActive(bool value) {
			if (activeSelf == value) return;
			bool was = activeInHierarchy;
			// Going inactive calls nothing here; Unity calls OnDisable on the behaviours that go
			// inactive.
			activeSelf = value;
			if (!was && activeInHierarchy) Engine.Enable(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour && activeInHierarchy) Engine.Enable(this, (MonoBehaviour)c);
			return c;
		}

		public Component GetComponent(Type type) { return components.Find(type.IsInstanceOfType); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type) { return components.FindAll(type.IsInstanceOfType).ToArray(); }

		/// <summary>The first active component of the type on this object or below it.</summary>
		public Component GetComponentInChildren(Type type) {
			if (!activeInHierarchy) return null;
			Component c = GetComponent(type);
			foreach (Transform child in transform.children)
				if (c == null) c = child.gameObject.GetComponentInChildren(type);
			return c;
		}

		/// <summary>An active object of the scene whose path ends with "a/b/c".</summary>
		public static GameObject Find(string path) {
			string[] names = path.Trim('/').Split('/');
			foreach (GameObject go in Engine.objects.ToArray()) {
				if (!go || !go.activeInHierarchy) continue;
				Transform t = go.transform;
				int i = names.Length - 1;
				while (i >= 0 && t != null && t.name == names[i]) { t = t.parent; i--; }
				if (i < 0) return go;
			}
			return null;
		}
	}

	public enum Space { World, Self }

	public sealed class Transform : Component {
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return parentTransform; }
			set {
				if (parentTransform != null) parentTransform.children.Remove(this);
				// Local values are kept, so the object moves with its new parent; Unity's setter
				// keeps the world pose instead.
				parentTransform = value;
				if (value != null) value.children.Add(this);
			}
		}

		public Transform root { get { return parent == null ? this : parent.root; } }

		public Vector3 lossyScale { get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); } }

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition); }
			set {
				if (parent == null) { localPosition = value; return; }
				Vector3 p = Quaternion.Inverse(parent.rotation) * (value - parent.position), s = parent.lossyScale;
				localPosition = new Vector3(s.x == 0 ? 0 : p.x / s.x, s.y == 0 ? 0 : p.y / s.y, s.z == 0 ? 0 : p.z / s.z);
			}
		}

		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public void Rotate(Vector3 eulers, Space relativeTo) {
			if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.Euler(eulers);
			else rotation = Quaternion.Euler(eulers) * rotation;
		}

		/// <summary>The child at a path such as "a/b", inactive ones included.</summary>
		public Transform FindChild(string path) {
			Transform t = this;
			foreach (string n in path.Split('/')) {
				t = t.children.Find(c => c.name == n);
				if (t == null) return null;
			}
			return t;
		}
	}
}
