// Stand-in for Unity's Input and immediate-mode GUI: the host feeds touches, keys and GUI taps in,
// frame by frame, and reads back what the debug screens drew.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		B = 98,
		H = 104,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		V = 118,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		RightControl = 305,
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Ended = 3,
		Canceled = 4,
	}

	public struct Touch
	{
		internal int m_FingerId;
		internal Vector2 m_Position;
		internal Vector2 m_PositionDelta;
		internal TouchPhase m_Phase;

		public int fingerId { get { return m_FingerId; } }
		public Vector2 position { get { return m_Position; } }
		public Vector2 deltaPosition { get { return m_PositionDelta; } }
		public TouchPhase phase { get { return m_Phase; } }
	}

	public static class Input
	{
		static readonly Queue<Touch[]> _touchFrames = new Queue<Touch[]>();
		static readonly Queue<KeyCode> _keyQueue = new Queue<KeyCode>();
		static Touch[] _touches = new Touch[0];
		static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();

		internal static void Reset()
		{
			_touchFrames.Clear();
			_keyQueue.Clear();
			_touches = new Touch[0];
			_keys.Clear();
		}

		internal static void BeginFrame()
		{
			_touches = _touchFrames.Count > 0 ? _touchFrames.Dequeue() : new Touch[0];
			_keys.Clear();
			if (_keyQueue.Count > 0)
				_keys.Add(_keyQueue.Dequeue());
		}

		// Host-facing: a finger put down at from, moved by delta in the next frame, lifted in the
		// frame after; the platform numbers it fingerId.
		public static void QueueSwipe(Vector2 from, Vector2 delta, int fingerId = 0)
		{
			Vector2 to = from + delta;
			_touchFrames.Enqueue(new[] { new Touch { m_FingerId = fingerId, m_Position = from, m_PositionDelta = new Vector2(0f, 0f), m_Phase = TouchPhase.Began } });
			_touchFrames.Enqueue(new[] { new Touch { m_FingerId = fingerId, m_Position = to, m_PositionDelta = delta, m_Phase = TouchPhase.Moved } });
			_touchFrames.Enqueue(new[] { new Touch { m_FingerId = fingerId, m_Position = to, m_PositionDelta = new Vector2(0f, 0f), m_Phase = TouchPhase.Ended } });
		}

		// Host-facing: a key held down for one frame.
		public static void QueueKey(KeyCode key) { _keyQueue.Enqueue(key); }

		public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }
		public static int touchCount { get { return _touches.Length; } }
		public static bool GetKey(KeyCode key) { return _keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return _keys.Contains(key); }
	}

	public static class GUI
	{
		static List<string> _drawing = new List<string>();
		static List<string> _drawn = new List<string>();
		static string _tap;
		static string _pendingTap;

		internal static void Reset()
		{
			_drawing.Clear();
			_drawn.Clear();
			_tap = _pendingTap = null;
		}

		internal static void BeginFrame()
		{
			_drawing = new List<string>();
			_tap = _pendingTap;
			_pendingTap = null;
		}

		internal static void EndFrame()
		{
			_drawn = _drawing;
			_tap = null;
		}

		// Host-facing: what the last frame's OnGUI drew, as "label: text" and "button: text".
		public static IList<string> drawn { get { return _drawn.AsReadOnly(); } }

		// Host-facing: the button with this text is tapped in the next frame.
		public static void QueueTap(string buttonText) { _pendingTap = buttonText; }

		public static void Label(Rect position, string text) { _drawing.Add("label: " + text); }

		public static bool Button(Rect position, string text)
		{
			_drawing.Add("button: " + text);
			if (_tap != null && _tap == text)
			{
				_tap = null;
				return true;
			}
			return false;
		}
	}

	// Editor drawing: nothing is drawn in a player, so only the colour is kept.
	public static class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawSphere(Vector3 center, float radius) { }
	}
}
