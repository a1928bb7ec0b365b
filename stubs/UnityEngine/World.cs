// Stand-in for the Unity engine (UnityEngine): the object world, life cycle, cloning, destruction and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class World
	{
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<Component> Components = new List<Component>();
		internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		internal static readonly List<string> SceneOrder = new List<string>();
		static readonly List<(Object obj, float at)> _toDestroy = new List<(Object, float)>();
		static readonly List<(string name, bool additive)> _pendingLoads = new List<(string, bool)>();

		internal static bool Building, InFrame, Loading;
		internal static int Tick, FrameCount;
		internal static string LoadedLevelName = "";
		internal static int LoadedLevel = -1;

		internal static MonoBehaviour[] LiveScripts()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (Component c in Components)
			{
				if (c is MonoBehaviour mb && mb._go.IsLive) list.Add(mb);
			}
			return list.ToArray();
		}

		internal static void Awake(MonoBehaviour mb)
		{
			if (mb._awakeSent || mb._dead) return;
			mb._awakeSent = true;
			Messages.Send(mb, "Awake");
		}

		static void AwakeAll(IEnumerable<Component> components)
		{
			foreach (Component c in components)
			{
				if (c is MonoBehaviour mb && !mb._awakeSent && mb._go.IsLive) Awake(mb);
			}
		}

		// Applies an activation change and sends what follows from it: Awake on first activation,
		// coroutines stopped and trigger pairs dropped on deactivation.
		internal static void ChangeActive(GameObject go, Action change)
		{
			List<GameObject> tree = new List<GameObject>();
			foreach (Transform t in go._tr.SelfAndDescendants()) tree.Add(t._go);
			bool[] was = tree.ConvertAll(g => g.activeInHierarchy).ToArray();
			// This method sends only Awake when an object becomes active, and only stops
			// coroutines and drops trigger pairs when it goes inactive; Unity also sends OnEnable
			// to enabled scripts on activation and OnDisable on deactivation.
			change();
			for (int i = 0; i < tree.Count; i++)
			{
				GameObject g = tree[i];
				bool now = g.activeInHierarchy;
				if (was[i] && !now) Deactivated(g);
				else if (!was[i] && now && !Building) AwakeAll(g._components.ToArray());
			}
		}

		static void Deactivated(GameObject g)
		{
			foreach (Component c in g._components)
			{
				if (c is MonoBehaviour mb) Coroutines.Stop(mb, null);
				else if (c is Collider col) col._generation++;
			}
		}

		internal static void MakePrefab(GameObject go)
		{
			foreach (Transform t in go._tr.SelfAndDescendants())
			{
				t._go._prefab = true;
				Deactivated(t._go);
			}
		}

		internal static void MarkDestroy(Object obj, float delay)
		{
			if (obj) _toDestroy.Add((obj, Time.time + delay));
		}

		static void ProcessDestroys()
		{
			foreach ((Object obj, float at) in _toDestroy.ToArray())
			{
				if (at > Time.time + 1e-4f) continue;
				_toDestroy.Remove((obj, at));
				DestroyNow(obj, true);
			}
		}

		internal static void DestroyNow(Object obj, bool notify)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				List<GameObject> tree = new List<GameObject>();
				foreach (Transform t in go._tr.SelfAndDescendants()) tree.Add(t._go);
				if (notify)
				{
					foreach (GameObject g in tree)
					{
						foreach (Component c in g._components.ToArray())
						{
							// No OnDisable comes before OnDestroy here; Unity first sends
							// OnDisable to enabled scripts on active objects.
							if (c is MonoBehaviour mb && mb._awakeSent && !mb._dead) Messages.Send(mb, "OnDestroy");
						}
					}
				}
				go._tr.SetParentRaw(null);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g._components.ToArray()) Remove(c);
					g._dead = true;
					Objects.Remove(g);
				}
			}
			else if (obj is Component c && !(c is Transform))
			{
				if (notify && c is MonoBehaviour mb && mb._awakeSent) Messages.Send(mb, "OnDestroy");
				c._go._components.Remove(c);
				Remove(c);
			}
			else if (!(obj is Component)) obj._dead = true;
		}

		static void Remove(Component c)
		{
			if (c is MonoBehaviour mb) Coroutines.Stop(mb, null);
			if (c is Collider col) col._generation++;
			c._dead = true;
			Components.Remove(c);
		}

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				// Other objects get a shallow member copy that keeps the original's name; Unity
				// copies their serialized state and adds "(Clone)" to the name.
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneTree(source, null, map);
			clone.name = source.name + "(Clone)";
			clone._tr.localPosition = position ?? source._tr.position;
			clone._tr.localRotation = rotation ?? source._tr.rotation;
			foreach (KeyValuePair<object, object> pair in map)
			{
				if (pair.Key is Component c && !(c is Transform)) CopyComponent(c, (Component)pair.Value, map);
			}
			if (!Building)
			{
				foreach (Transform t in clone._tr.SelfAndDescendants()) AwakeAll(t._go._components.ToArray());
			}
			return original is GameObject ? clone : (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			g._activeSelf = source._activeSelf;
			map[source] = g;
			map[source._tr] = g._tr;
			Transform st = source._tr, gt = g._tr;
			gt.localPosition = st.localPosition;
			gt.localRotation = st.localRotation;
			gt.localScale = st.localScale;
			gt.SetParentRaw(parent);
			for (int i = 1; i < source._components.Count; i++)
			{
				Component c = (Component)Activator.CreateInstance(source._components[i].GetType(), true);
				g.Attach(c);
				map[source._components[i]] = c;
			}
			foreach (Transform child in st._children) CloneTree(child._go, gt, map);
			return g;
		}

		static void CopyComponent(Component from, Component to, Dictionary<object, object> map)
		{
			if (from is Behaviour b) ((Behaviour)to)._isEnabled = b._isEnabled;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				CopyFields(t, from, to, map, 0, t.Assembly == typeof(Object).Assembly && t.Namespace == "UnityEngine");
			}
		}

		// Engine components copy all their state; scripts copy their public and [SerializeField] fields.
		static void CopyFields(Type t, object from, object to, Dictionary<object, object> map, int depth, bool all)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly) continue;
				if (!all && (f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))) continue;
				f.SetValue(to, CopyValue(f.GetValue(from), map, depth + 1));
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || depth > 10) return v;
			if (v is Array a)
			{
				Array copy = (Array)a.Clone();
				if (a.Rank == 1 && !t.GetElementType().IsPrimitive)
				{
					for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v) list.Add(CopyValue(item, map, depth + 1));
				return list;
			}
			// A field of a System or UnityEngine type other than a list or array, such as a
			// Dictionary, ends up sharing the original's value; Unity does not serialize a
			// Dictionary, so the clone keeps its own initial value.
			if ((t.Namespace ?? "").StartsWith("System") || t.Namespace == "UnityEngine") return v;
			if (t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false))
			{
				object copy = t.IsValueType ? v : RuntimeHelpers.GetUninitializedObject(t);
				for (Type b = t; b != null && b != typeof(object) && b != typeof(ValueType); b = b.BaseType) CopyFields(b, v, copy, map, depth, false);
				return copy;
			}
			return v;
		}

		internal static void RequestLoad(string name, bool additive)
		{
			if (InFrame || Loading) _pendingLoads.Add((name, additive));
			else Load(name, additive);
		}

		static void ApplyPendingLoads()
		{
			while (_pendingLoads.Count > 0)
			{
				(string name, bool additive) = _pendingLoads[0];
				_pendingLoads.RemoveAt(0);
				Load(name, additive);
			}
		}

		static void Load(string name, bool additive)
		{
			if (!Scenes.TryGetValue(name, out Action build))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered");
				return;
			}
			Loading = true;
			try
			{
				if (!additive)
				{
					foreach (GameObject go in Objects.ToArray())
					{
						if (!go._dead && go._tr._parent == null && !go._keep && !go._prefab) DestroyNow(go, true);
					}
					_toDestroy.RemoveAll(d => !d.obj);
					LoadedLevelName = name;
					LoadedLevel = SceneOrder.IndexOf(name);
				}
				Building = true;
				try
				{
					build();
				}
				finally
				{
					Building = false;
				}
				AwakeAll(Components.ToArray());
				if (!additive)
				{
					foreach (MonoBehaviour mb in LiveScripts()) Messages.Send(mb, "OnLevelWasLoaded", LoadedLevel);
				}
			}
			finally
			{
				Loading = false;
			}
			Host.Print("scene: " + name);
		}

		internal static void Step()
		{
			InFrame = true;
			try
			{
				ApplyPendingLoads();
				Input.BeginFrame();
				Tick++;
				foreach (MonoBehaviour mb in LiveScripts())
				{
					if (mb._startSent || !mb._isEnabled || !mb._go.IsLive || mb._dead) continue;
					Awake(mb);
					mb._startSent = true;
					Messages.Send(mb, "Start");
				}
				Tick++;
				// Exactly one physics step runs per frame, and no FixedUpdate message is sent;
				// Unity may run zero or several fixed steps in a frame and calls FixedUpdate on
				// each one.
				Physics.Step();
				Coroutines.RunPhase(Coroutine.Wait.Fixed);
				Tick++;
				SendToStarted("Update");
				Tick++;
				Coroutines.RunPhase(Coroutine.Wait.Null);
				Tick++;
				SendToStarted("LateUpdate");
				Tick++;
				Coroutines.RunPhase(Coroutine.Wait.EndOfFrame);
				ProcessDestroys();
				ApplyPendingLoads();
				Input.EndFrame();
			}
			finally
			{
				InFrame = false;
			}
			FrameCount++;
		}

		static void SendToStarted(string message)
		{
			foreach (MonoBehaviour mb in LiveScripts())
			{
				if (mb._startSent && mb._isEnabled && mb._go.IsLive && !mb._dead) Messages.Send(mb, message);
			}
		}

		internal static void Clear()
		{
			foreach (Component c in Components.ToArray()) if (c is MonoBehaviour mb && mb._awakeSent && !mb._dead) Messages.Send(mb, "OnDestroy");
			foreach (GameObject go in Objects) go._dead = true;
			foreach (Component c in Components) c._dead = true;
			Objects.Clear();
			Components.Clear();
			Coroutines.Running.Clear();
			Scenes.Clear();
			SceneOrder.Clear();
			_toDestroy.Clear();
			_pendingLoads.Clear();
			Physics.Clear();
			Building = InFrame = Loading = false;
			FrameCount = 0;
			LoadedLevelName = "";
			LoadedLevel = -1;
		}
	}
}
