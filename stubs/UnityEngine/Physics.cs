// Stand-in for Unity's physics, limited to what the game uses: box colliders (centre, size, trigger
// flag, material) on layers, ray and line casts against the enabled colliders of active objects in a
// layer mask (triggers included, a ray starting inside a box does not hit it, as in Unity), and
// OnTriggerEnter sent to both objects when two boxes start to overlap and one is a trigger (and, as
// in Unity, one of them moves with a Rigidbody).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class PhysicMaterial : Object
	{
		public PhysicMaterial(string name) { this.name = name; }
	}

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] PhysicMaterial m_Material;
		PhysicMaterial _instance;

		public bool isTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		// Host-facing: the material the collider was built with.
		public PhysicMaterial sharedMaterial
		{
			get { return m_Material; }
			set { m_Material = value; _instance = null; }
		}

		// The collider's own copy, named "<name> (Instance)", as Unity hands it out.
		public PhysicMaterial material
		{
			get
			{
				if (_instance == null && m_Material != null)
					_instance = new PhysicMaterial(m_Material.name + " (Instance)");
				return _instance;
			}
		}

		internal bool Live { get { return m_Enabled && !destroyed && owner != null && owner.lifecycleActive && !owner.destroyed; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		[SerializeField] Vector3 m_Size = Vector3.one;

		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

		internal Vector3 HalfExtents
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Vector3(Math.Abs(m_Size.x * s.x) * 0.5f, Math.Abs(m_Size.y * s.y) * 0.5f, Math.Abs(m_Size.z * s.z) * 0.5f);
			}
		}

		// Distance along a unit direction to where the ray enters the box; false when it starts
		// inside or misses.
		internal bool Intersect(Vector3 origin, Vector3 direction, out float distance)
		{
			distance = 0f;
			Quaternion inv = Quaternion.Inverse(transform.rotation);
			Vector3 o = inv * (origin - WorldCenter);
			Vector3 d = inv * direction;
			Vector3 h = HalfExtents;
			float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, hh = { h.x, h.y, h.z };
			if (Math.Abs(o.x) < h.x && Math.Abs(o.y) < h.y && Math.Abs(o.z) < h.z)
				return false;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(dd[i]) < 1e-9f)
				{
					if (oo[i] < -hh[i] || oo[i] > hh[i])
						return false;
					continue;
				}
				float t1 = (-hh[i] - oo[i]) / dd[i], t2 = (hh[i] - oo[i]) / dd[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
				if (tmin > tmax)
					return false;
			}
			if (tmin < 0f)
				return false;
			distance = tmin;
			return true;
		}

		internal void Bounds(out Vector3 min, out Vector3 max)
		{
			Vector3 c = WorldCenter, h = HalfExtents;
			Quaternion r = transform.rotation;
			Vector3 ax = r * new Vector3(h.x, 0f, 0f), ay = r * new Vector3(0f, h.y, 0f), az = r * new Vector3(0f, 0f, h.z);
			Vector3 e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			min = c - e;
			max = c + e;
		}

		// Separating-axis test between two oriented boxes.
		internal bool Overlaps(BoxCollider other)
		{
			Quaternion ra = transform.rotation, rb = other.transform.rotation;
			Vector3[] a = { ra * Vector3.right, ra * Vector3.up, ra * Vector3.forward };
			Vector3[] b = { rb * Vector3.right, rb * Vector3.up, rb * Vector3.forward };
			Vector3 ha = HalfExtents, hb = other.HalfExtents;
			float[] ea = { ha.x, ha.y, ha.z }, eb = { hb.x, hb.y, hb.z };
			Vector3 t = other.WorldCenter - WorldCenter;
			List<Vector3> axes = new List<Vector3>(a);
			axes.AddRange(b);
			foreach (Vector3 u in a)
				foreach (Vector3 v in b)
				{
					Vector3 c = Vector3.Cross(u, v);
					if (c.sqrMagnitude > 1e-8f)
						axes.Add(c.normalized);
				}
			foreach (Vector3 axis in axes)
			{
				float ra0 = 0f, rb0 = 0f;
				for (int i = 0; i < 3; i++)
				{
					ra0 += ea[i] * Math.Abs(Vector3.Dot(a[i], axis));
					rb0 += eb[i] * Math.Abs(Vector3.Dot(b[i], axis));
				}
				if (Math.Abs(Vector3.Dot(t, axis)) > ra0 + rb0)
					return false;
			}
			return true;
		}
	}

	// Host-facing: colliders on an object with a rigidbody, or below it, move with it and meet
	// triggers; Unity sends trigger events only where one of the two has one.
	public class Rigidbody : Component
	{
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal float m_Distance;
		internal Vector3 m_Point;

		public Collider collider { get { return m_Collider; } }
		public float distance { get { return m_Distance; } }
		public Vector3 point { get { return m_Point; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
	}

	public static class Physics
	{
		static readonly List<Collider> _colliders = new List<Collider>();
		static HashSet<long> _contacts = new HashSet<long>();

		internal static void Add(Collider c) { _colliders.Add(c); }
		internal static void Remove(Collider c) { _colliders.Remove(c); }

		internal static void Reset()
		{
			_colliders.Clear();
			_contacts.Clear();
		}

		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 dir = direction.normalized;
			if (dir.sqrMagnitude < 0.5f)
				return hits;
			foreach (Collider c in _colliders)
			{
				BoxCollider box = c as BoxCollider;
				if (box == null || !c.Live || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				float distance;
				if (box.Intersect(origin, dir, out distance) && distance <= maxDistance)
					hits.Add(new RaycastHit { m_Collider = c, m_Distance = distance, m_Point = origin + dir * distance });
			}
			return hits;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			List<RaycastHit> hits = Cast(origin, direction, maxDistance, layerMask);
			if (hits.Count == 0)
				return false;
			hitInfo = hits[0];
			foreach (RaycastHit h in hits)
				if (h.distance < hitInfo.distance)
					hitInfo = h;
			return true;
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			return Cast(origin, direction, maxDistance, layerMask).ToArray();
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);
		}

		// The rigidbody a collider moves with: on its own object or on a parent.
		static Rigidbody Body(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
			{
				Rigidbody rb = t.GetComponent<Rigidbody>();
				if (rb != null)
					return rb;
			}
			return null;
		}

		// One physics step: trigger enters where a collider that moves with a rigidbody began to
		// overlap another collider since the last step, one of the two being a trigger.
		internal static void Simulate()
		{
			List<BoxCollider> live = new List<BoxCollider>();
			foreach (Collider c in _colliders)
				if (c is BoxCollider && c.Live)
					live.Add((BoxCollider)c);
			HashSet<long> now = new HashSet<long>();
			List<KeyValuePair<BoxCollider, BoxCollider>> entered = new List<KeyValuePair<BoxCollider, BoxCollider>>();
			foreach (BoxCollider a in live)
			{
				Rigidbody body = Body(a);
				if (body == null)
					continue;
				Vector3 amin, amax;
				a.Bounds(out amin, out amax);
				foreach (BoxCollider b in live)
				{
					if (b == a || !(a.isTrigger || b.isTrigger))
						continue;
					Rigidbody other = Body(b);
					if (other == body || (other != null && b.instanceId < a.instanceId))
						continue;
					Vector3 bmin, bmax;
					b.Bounds(out bmin, out bmax);
					if (bmin.x > amax.x || amin.x > bmax.x || bmin.y > amax.y || amin.y > bmax.y || bmin.z > amax.z || amin.z > bmax.z)
						continue;
					if (!a.Overlaps(b))
						continue;
					long key = a.instanceId < b.instanceId ? ((long)a.instanceId << 32) | (uint)b.instanceId : ((long)b.instanceId << 32) | (uint)a.instanceId;
					now.Add(key);
					if (!_contacts.Contains(key))
						entered.Add(new KeyValuePair<BoxCollider, BoxCollider>(a, b));
				}
			}
			_contacts = now;
			foreach (KeyValuePair<BoxCollider, BoxCollider> pair in entered)
			{
				Host.SendTrigger(pair.Key.gameObject, pair.Value);
				Host.SendTrigger(pair.Value.gameObject, pair.Key);
			}
		}
	}
}
