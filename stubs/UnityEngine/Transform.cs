// Stand-in for Unity's Transform: a real hierarchy with local position, rotation and scale, and
// world values composed through the parents.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Vector3 _localPosition = Vector3.zero;
		Quaternion _localRotation = Quaternion.identity;
		Vector3 _localScale = Vector3.one;
		Transform _parent;
		readonly List<Transform> _children = new List<Transform>();

		internal List<Transform> ChildList() { return new List<Transform>(_children); }

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t._parent != null)
					t = t._parent;
				return t;
			}
		}

		// Reparenting keeps the world pose, as Unity's parent setter does.
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == _parent)
				return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if (_parent != null)
				_parent._children.Remove(this);
			// Nothing stops a transform from becoming a child of itself or of its own descendant,
			// which Unity refuses; such a loop would make root and position run forever.
			_parent = newParent;
			if (_parent != null)
				_parent._children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = _parent != null ? _parent.lossyScale : Vector3.one;
				_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Host.ParentChanged(gameObject, newParent);
		}

		internal void DetachFromParent()
		{
			if (_parent != null)
				_parent._children.Remove(this);
			_parent = null;
		}

		static float Div(float a, float b) { return Math.Abs(b) < 1e-8f ? a : a / b; }

		public Vector3 lossyScale
		{
			get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
		}

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }

		/// <summary>
		/// Scale is applied per axis from lossyScale before the rotation, so under a rotated parent
		/// with uneven scale the result differs from Unity's full matrix, which can shear.
		/// </summary>
		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			if (relativeTo == Space.World)
				position += translation;
			else
				position += rotation * translation;
		}

		// Unity 4's RotateAroundLocal takes the angle in radians.
		public void RotateAroundLocal(Vector3 axis, float angle)
		{
			_localRotation = _localRotation * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis);
		}

		public int childCount { get { return _children.Count; } }
		public int GetChildCount() { return _children.Count; }
		/// <summary>
		/// An index out of range throws ArgumentOutOfRangeException from the list, where Unity
		/// throws a UnityException.
		/// </summary>
		public Transform GetChild(int index) { return _children[index]; }

		// A name, or a path of names separated by '/', below this transform.
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t._children)
				{
					if (c.name == part && !c.destroyed)
					{
						found = c;
						break;
					}
				}
				if (found == null)
					return null;
				t = found;
			}
			return t;
		}

		public IEnumerator GetEnumerator() { return ChildList().GetEnumerator(); }

		internal T FindInChildren<T>(bool includeInactive)
		{
			if (!includeInactive && !gameObject.activeInHierarchy)
				return default(T);
			foreach (Component c in gameObject.components)
				if (c is T && !c.destroyed)
					return (T)(object)c;
			foreach (Transform child in _children)
			{
				T found = child.FindInChildren<T>(includeInactive);
				if (found != null)
					return found;
			}
			return default(T);
		}

		internal void CollectInChildren<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !gameObject.activeInHierarchy)
				return;
			foreach (Component c in gameObject.components)
				if (c is T && !c.destroyed)
					list.Add((T)(object)c);
			foreach (Transform child in _children)
				child.CollectInChildren(list, includeInactive);
		}

		// For UIGrid: children in order of their names (a stable sort).
		internal void OrderChildrenByName()
		{
			List<Transform> sorted = new List<Transform>(_children);
			sorted.Sort((a, b) => { int c = string.CompareOrdinal(a.name, b.name); return c != 0 ? c : _children.IndexOf(a) - _children.IndexOf(b); });
			_children.Clear();
			_children.AddRange(sorted);
		}
	}
}
