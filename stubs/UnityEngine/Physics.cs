// Stand-in for the Unity engine (UnityEngine): box colliders, raycasts against their world boxes, trigger messages.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		bool _isEnabled = true;
		internal int _generation;

		public bool isTrigger;

		public bool enabled
		{
			get { return _isEnabled; }
			set
			{
				if (_isEnabled && !value) _generation++;
				_isEnabled = value;
			}
		}

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		internal bool IsLive { get { return _isEnabled && !_dead && _go.IsLive; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// The axis-aligned world box around the scaled, rotated box.
		public override Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 s = t.lossyScale;
				Quaternion r = t.rotation;
				Vector3 e = Vector3.Scale(s, size) * 0.5f;
				Vector3 ax = r * new Vector3(e.x, 0, 0), ay = r * new Vector3(0, e.y, 0), az = r * new Vector3(0, 0, e.z);
				Vector3 extents = new Vector3(
					Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
					Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
					Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
				return new Bounds(t.position + r * Vector3.Scale(s, center), extents * 2);
			}
		}
	}

	public struct RaycastHit
	{
		internal Collider _collider;
		internal Vector3 _point, _normal;
		internal float _distance;

		public Collider collider { get { return _collider; } }
		public Transform transform { get { return _collider == null ? null : _collider.transform; } }
		public Vector3 point { get { return _point; } }
		public Vector3 normal { get { return _normal; } }
		public float distance { get { return _distance; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = -1;

		static Dictionary<(Collider, Collider), (int, int)> _pairs = new Dictionary<(Collider, Collider), (int, int)>();

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(origin, direction, out RaycastHit hit, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(origin, direction, distance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
			return hits.Length > 0;
		}

		public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, distance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return RaycastAll(ray.origin, ray.direction, distance, layerMask);
		}

		// Hits, nearest first, on the boxes of live colliders in the mask; a ray starting inside a box misses it.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero) return hits.ToArray();
			foreach (Component c in World.Components)
			{
				if (!(c is Collider col) || !col.IsLive || (layerMask & (1 << col._go.layer)) == 0) continue;
				// The hit test uses the world axis-aligned bounds, not the box itself, so a
				// rotated BoxCollider is hit anywhere in its larger bounding box; Unity tests the
				// collider's true shape.
				Bounds b = col.bounds;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				int axis = -1;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					float o = origin[i], d = dir[i], lo = b.min[i], hi = b.max[i];
					if (Mathf.Abs(d) < 1e-8f)
					{
						miss = o < lo || o > hi;
						continue;
					}
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					if (t1 > t2) (t1, t2) = (t2, t1);
					if (t1 > near)
					{
						near = t1;
						axis = i;
					}
					if (t2 < far) far = t2;
					miss = near > far;
				}
				if (miss || axis < 0 || near < 0 || near > distance) continue;
				Vector3 normal = Vector3.zero;
				normal[axis] = dir[axis] > 0 ? -1 : 1;
				hits.Add(new RaycastHit { _collider = col, _distance = near, _point = origin + dir * near, _normal = normal });
			}
			// Sorting nearest first is this stub's own order; Unity's RaycastAll returns its hits
			// in no set order.
			hits.Sort((a, b) => a._distance.CompareTo(b._distance));
			return hits.ToArray();
		}

		// One physics step: Enter for new overlapping pairs (one of them a trigger), Stay for kept ones,
		// Exit for pairs that parted; pairs broken by deactivation or disabling are dropped silently.
		internal static void Step()
		{
			List<Collider> cols = new List<Collider>();
			foreach (Component c in World.Components)
			{
				if (c is Collider col && col.IsLive) cols.Add(col);
			}
			Bounds[] boxes = cols.ConvertAll(c => c.bounds).ToArray();
			Dictionary<(Collider, Collider), (int, int)> now = new Dictionary<(Collider, Collider), (int, int)>();
			List<(Collider, Collider)> enter = new List<(Collider, Collider)>(), stay = new List<(Collider, Collider)>(), exit = new List<(Collider, Collider)>();
			for (int i = 0; i < cols.Count; i++)
			{
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider a = cols[i], b = cols[j];
					// Overlap is judged on the axis-aligned bounds, and no Rigidbody is needed;
					// Unity tests the true shapes and sends trigger messages only when at least
					// one of the two objects has a Rigidbody.
					if ((!a.isTrigger && !b.isTrigger) || !boxes[i].Intersects(boxes[j])) continue;
					(int, int) gens = (a._generation, b._generation);
					now[(a, b)] = gens;
					if (_pairs.TryGetValue((a, b), out (int, int) before) && before == gens) stay.Add((a, b));
					else enter.Add((a, b));
				}
			}
			foreach (KeyValuePair<(Collider, Collider), (int, int)> p in _pairs)
			{
				(Collider a, Collider b) = p.Key;
				if (!now.ContainsKey(p.Key) && Unbroken(a, b, p.Value)) exit.Add(p.Key);
			}
			Dictionary<(Collider, Collider), (int, int)> old = _pairs;
			_pairs = now;
			Send(enter, now, "OnTriggerEnter");
			Send(stay, now, "OnTriggerStay");
			Send(exit, old, "OnTriggerExit");
		}

		static bool Unbroken(Collider a, Collider b, (int, int) gens)
		{
			return a.IsLive && b.IsLive && (a._generation, b._generation) == gens;
		}

		static void Send(List<(Collider, Collider)> pairs, Dictionary<(Collider, Collider), (int, int)> gens, string message)
		{
			foreach ((Collider a, Collider b) in pairs)
			{
				(int, int) g = gens[(a, b)];
				SendTo(a, b, () => Unbroken(a, b, g), message);
				SendTo(b, a, () => Unbroken(a, b, g), message);
			}
		}

		// Sent to every script of the collider's object, disabled ones too, while the pair is unbroken.
		static void SendTo(Collider self, Collider other, System.Func<bool> unbroken, string message)
		{
			foreach (Component c in self._go._components.ToArray())
			{
				if (!unbroken()) return;
				if (c is MonoBehaviour mb && !mb._dead) Messages.Send(mb, message, other);
			}
		}

		internal static void Clear() { _pairs.Clear(); }
	}
}
