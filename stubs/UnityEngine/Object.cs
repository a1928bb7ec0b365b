// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour and attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int _nextId;
		readonly int _id = ++_nextId;
		string _name = "";
		internal bool _dead;

		public virtual string name { get { return _name; } set { _name = value; } }
		public int GetInstanceID() { return _id; }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o._dead; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static Object Instantiate(Object original) { return World.Instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return World.Instantiate(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)World.Instantiate(original, null, null); }
		public static void Destroy(Object obj) { World.MarkDestroy(obj, 0); }
		public static void Destroy(Object obj, float t) { World.MarkDestroy(obj, t); }

		/// <summary>
		/// Unity accepts only a root object (or a component on one) and warns otherwise; here the
		/// root of the target's hierarchy is kept instead, and with it the whole tree.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject._keep = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in World.Objects.ToArray())
			{
				if (!go.IsLive) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go._components)
				{
					if (type.IsInstanceOfType(c)) found.Add(c);
				}
			}
			return found.ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal readonly Transform _tr;
		internal bool _activeSelf = true, _prefab, _keep;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			World.Objects.Add(this);
			_tr = new Transform();
			Attach(_tr);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return _tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy { get { return _activeSelf && (_tr._parent == null || _tr._parent._go.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		internal bool IsLive { get { return !_dead && !_prefab && activeInHierarchy; } }

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public void SetActive(bool value) { World.ChangeActive(this, () => _activeSelf = value); }

		public void SetActiveRecursively(bool value)
		{
			World.ChangeActive(this, () =>
			{
				foreach (Transform t in _tr.SelfAndDescendants()) t._go._activeSelf = value;
			});
		}

		public bool CompareTag(string t) { return tag == t; }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour mb && !World.Building && IsLive) World.Awake(mb);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal void Attach(Component c)
		{
			c._go = this;
			_components.Add(c);
			World.Components.Add(c);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components)
			{
				if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T GetComponent<T>() where T : Component { return GetComponent(typeof(T)) as T; }

		public Component[] GetComponents(Type type) { return _components.FindAll(type.IsInstanceOfType).ToArray(); }
		public T[] GetComponents<T>() where T : Component { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)c); }

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> found = new List<T>();
			foreach (Transform t in _tr.SelfAndDescendants())
			{
				if (!includeInactive && !t._go.activeInHierarchy) continue;
				foreach (Component c in t._go._components)
				{
					if (c is T tc) found.Add(tc);
				}
			}
			return found.ToArray();
		}

		/// <summary>
		/// Unity also accepts a slash-separated path through the hierarchy; here the name must
		/// match a live object's whole name.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in World.Objects)
			{
				if (go.IsLive && go.name == name) return go;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject _go;

		public GameObject gameObject { get { return _go; } }
		public Transform transform { get { return _go._tr; } }
		public override string name { get { return _go.name; } set { _go.name = value; } }
		public string tag { get { return _go.tag; } set { _go.tag = value; } }

		public Collider collider { get { return _go.collider; } }
		public Camera camera { get { return _go.camera; } }
		public Renderer renderer { get { return _go.renderer; } }
		public ParticleSystem particleSystem { get { return _go.particleSystem; } }
		public AudioSource audio { get { return _go.audio; } }

		public bool CompareTag(string t) { return _go.tag == t; }
		public Component GetComponent(Type type) { return _go.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return _go.GetComponent<T>(); }
		public Component[] GetComponents(Type type) { return _go.GetComponents(type); }
		public T[] GetComponents<T>() where T : Component { return _go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return _go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return _go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return _go.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		internal bool _isEnabled = true;

		/// <summary>
		/// Unity sends OnEnable or OnDisable when a script's enabled state changes; this setter
		/// only flips the flag.
		/// </summary>
		public bool enabled { get { return _isEnabled; } set { _isEnabled = value; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awakeSent, _startSent;

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			object result = Messages.Invoke(this, methodName, value == null ? new object[0] : new[] { value }, false);
			return result is IEnumerator e ? Coroutines.Start(this, e, methodName) : null;
		}

		public void StopCoroutine(string methodName) { Coroutines.Stop(this, methodName); }
		public void StopAllCoroutines() { Coroutines.Stop(this, null); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ContextMenu : Attribute
	{
		public ContextMenu(string name) { }
	}
}
