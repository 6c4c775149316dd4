// Small helpers the scene code uses to put objects together, as the editor would.
using System;
using UnityEngine;

namespace Start
{
	static class Layers
	{
		public const int Default = 0;
		public const int UI = 5;
		public const int TerrainTrigger = 8;
		public const int ForkTrigger = 9;
		public const int Ground = 10;
		public const int Coins = 11;

		/// <summary>
		/// ORs one bit per layer index: Mask(UI, Ground) is (1 &lt;&lt; 5) | (1 &lt;&lt; 10) =
		/// 1056. With no arguments it returns 0, and a repeated index only sets the same bit again.
		/// </summary>
		public static LayerMask Mask(params int[] layers)
		{
			int mask = 0;
			foreach (int l in layers)
				mask |= 1 << l;
			return mask;
		}
	}

	static class Build
	{
		/// <summary>
		/// Parents with worldPositionStays false, so x, y and z become the offset from the parent.
		/// With no parent they are a world position.
		/// </summary>
		public static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f)
		{
			GameObject go = new GameObject(name);
			if (parent != null)
				go.transform.SetParent(parent, false);
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		/// <summary>
		/// The parent is dereferenced, so it must not be null. Callers with no parent cast null to
		/// Transform, because a bare null fits both overloads.
		/// </summary>
		public static GameObject Obj(string name, GameObject parent, float x = 0f, float y = 0f, float z = 0f)
		{
			return Obj(name, parent.transform, x, y, z);
		}

		// A prefab: an asset that never wakes; Instantiate copies it into the scene.
		public static GameObject Prefab(string name) { return Host.MakeAsset(new GameObject(name)); }

		public static T Add<T>(this GameObject go) where T : Component { return go.AddComponent<T>(); }

		/// <summary>
		/// Deactivates the component's whole GameObject, not just the component, and returns the
		/// component for chaining.
		/// </summary>
		public static T Inactive<T>(this T component) where T : Component
		{
			component.gameObject.SetActive(false);
			return component;
		}

		public static GameObject Inactive(this GameObject go)
		{
			go.SetActive(false);
			return go;
		}

		public static AnimationClip Clip(string name, float length, WrapMode wrap = WrapMode.Once, params object[] events)
		{
			AnimationClip clip = new AnimationClip(name, length, wrap);
			// Events come in (time, function name) pairs, and a leftover odd item is skipped.
			// Convert.ToSingle takes ints or floats, so (1f, "OnStartAnimationEnd") gives one
			// event at 1 s.
			for (int i = 0; i + 1 < events.Length; i += 2)
				clip.AddEvent(new AnimationEvent { time = Convert.ToSingle(events[i]), functionName = (string)events[i + 1] });
			return clip;
		}

		public static Animation Animated(GameObject go, params AnimationClip[] clips)
		{
			// Reuses an Animation already on the object, so repeated calls gather their clips on
			// one component, each under its own name.
			Animation a = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
			foreach (AnimationClip c in clips)
				a.AddClip(c, c.name);
			return a;
		}

		// The open and close clips every screen plays (UIState and UIManager wait for their ends).
		public static Animation ScreenClips(GameObject go, string open = "Open", string close = "Close")
		{
			return Animated(go, Clip(open, 0.25f), Clip(close, 0.25f));
		}

		/// <summary>
		/// Also sets the object's layer, which every collider on that object then shares; a null
		/// material leaves the shared material unset.
		/// </summary>
		public static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger, int layer, PhysicMaterial material = null)
		{
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.center = center;
			box.size = size;
			box.isTrigger = trigger;
			box.sharedMaterial = material;
			go.layer = layer;
			return box;
		}
	}
}
