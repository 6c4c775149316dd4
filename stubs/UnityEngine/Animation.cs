// Stand-in for Unity's legacy animation: an Animation component holds clips (name, length, wrap
// mode, events at times, and float curves on components below it). Playing a clip that already
// plays does not restart it; clips advance with scaled time each frame; an event sends its function
// to the animation's object once its time is passed; a clip that does not loop stops at its end,
// one that clamps stays on its last frame.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		ClampForever = 8,
	}

	public enum PlayMode
	{
		StopAll = 4,
	}

	public enum AnimationPlayMode
	{
		Stop = 0,
	}

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public sealed class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
		internal readonly List<KeyValuePair<string[], AnimationCurve>> curves = new List<KeyValuePair<string[], AnimationCurve>>();
		internal readonly List<Type> curveTypes = new List<Type>();

		public AnimationClip(string name, float length, WrapMode wrapMode = WrapMode.Once)
		{
			this.name = name;
			this.length = length;
			this.wrapMode = wrapMode;
		}

		public float length { get; private set; }
		public WrapMode wrapMode { get; set; }

		public void AddEvent(AnimationEvent evt) { events.Add(evt); }

		// A float property or field of the component of that type at the path below the animation.
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			curves.Add(new KeyValuePair<string[], AnimationCurve>(new[] { relativePath, propertyName }, curve));
			curveTypes.Add(type);
		}
	}

	public sealed class AnimationState
	{
		internal readonly AnimationClip clip;
		internal bool enabled;
		// Set while NGUI's ActiveAnimation drives the state with real time.
		internal bool driven;
		float _time;

		internal AnimationState(AnimationClip clip)
		{
			this.clip = clip;
			speed = 1f;
		}

		public string name { get { return clip.name; } }
		public float length { get { return clip.length; } }
		public float speed { get; set; }

		public float time
		{
			get { return _time; }
			set { _time = value; }
		}
	}

	public class Animation : Behaviour
	{
		[SerializeField] List<AnimationClip> m_Clips = new List<AnimationClip>();
		Dictionary<string, AnimationState> _states;

		Dictionary<string, AnimationState> States
		{
			get
			{
				if (_states == null)
				{
					_states = new Dictionary<string, AnimationState>();
					foreach (AnimationClip c in m_Clips)
						_states[c.name] = new AnimationState(c);
				}
				return _states;
			}
		}

		// Host-facing: the clips are given when the scene is built.
		public void AddClip(AnimationClip clip, string newName)
		{
			m_Clips.Add(clip);
			States[newName] = new AnimationState(clip);
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				return States.TryGetValue(name, out state) ? state : null;
			}
		}

		// The names of the clips that play, for the screen print.
		public IEnumerable<string> playing
		{
			get
			{
				foreach (AnimationState s in States.Values)
					if (s.enabled)
						yield return s.name;
			}
		}

		public bool Play()
		{
			return m_Clips.Count > 0 && Play(m_Clips[0].name);
		}

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState s in States.Values)
			{
				if (s != state && s.enabled)
				{
					s.enabled = false;
					s.time = 0f;
				}
			}
			state.driven = false;
			if (!state.enabled)
			{
				state.enabled = true;
				state.time = 0f;
			}
			return true;
		}

		public bool Play(string animation, PlayMode mode) { return Play(animation); }
		public bool Play(string animation, AnimationPlayMode mode) { return Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }

		public void Rewind()
		{
			foreach (AnimationState s in States.Values)
				s.time = 0f;
		}

		public void Rewind(string name)
		{
			AnimationState s = this[name];
			if (s != null)
				s.time = 0f;
		}

		public void Stop()
		{
			foreach (AnimationState s in States.Values)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s != null)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		// Puts the curves of the playing clips at their current times.
		public void Sample()
		{
			foreach (AnimationState s in States.Values)
				if (s.enabled)
					ApplyCurves(s);
		}

		internal void Tick(float deltaTime)
		{
			foreach (AnimationState s in new List<AnimationState>(States.Values))
				if (s.enabled && !s.driven)
					Advance(s, deltaTime * s.speed);
		}

		// Moves a state on, sending the events passed; returns false once a clip that does not
		// loop has stopped.
		internal bool Advance(AnimationState s, float delta)
		{
			AnimationClip clip = s.clip;
			float from = s.time, to = from + delta;
			float length = Math.Max(clip.length, 0.0001f);
			if (clip.wrapMode == WrapMode.Loop)
			{
				while (to >= length && s.enabled)
				{
					Fire(s, from, length);
					from = 0f;
					to -= length;
				}
				s.time = to;
				Fire(s, from, to);
			}
			else if (to >= length)
			{
				s.time = length;
				ApplyCurves(s);
				Fire(s, from, length);
				if (clip.wrapMode != WrapMode.ClampForever && s.enabled && s.time >= length)
				{
					s.enabled = false;
					s.time = 0f;
					return false;
				}
				return s.enabled;
			}
			else
			{
				s.time = to;
				Fire(s, from, to);
			}
			if (s.enabled)
				ApplyCurves(s);
			return s.enabled;
		}

		void Fire(AnimationState s, float from, float to)
		{
			foreach (AnimationEvent e in s.clip.events.ToArray())
			{
				bool passed = e.time > from && e.time <= to || (from == 0f && e.time == 0f && to > 0f);
				if (passed && s.enabled && !destroyed && gameObject.activeInHierarchy)
					gameObject.SendMessage(e.functionName);
			}
		}

		void ApplyCurves(AnimationState s)
		{
			AnimationClip clip = s.clip;
			for (int i = 0; i < clip.curves.Count; i++)
			{
				string path = clip.curves[i].Key[0], property = clip.curves[i].Key[1];
				Transform t = string.IsNullOrEmpty(path) ? transform : transform.FindChild(path);
				Component target = t != null ? t.GetComponent(clip.curveTypes[i]) : null;
				if (target == null)
					continue;
				float value = clip.curves[i].Value.Evaluate(s.time);
				PropertyInfo p = target.GetType().GetProperty(property);
				if (p != null)
					p.SetValue(target, value);
				else
				{
					FieldInfo f = target.GetType().GetField(property);
					if (f != null)
						f.SetValue(target, value);
				}
			}
		}
	}
}
