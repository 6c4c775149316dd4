// Stand-in for Unity's rendering, camera, particle and audio components. Nothing is drawn and no
// sound device is used: renderers are never visible, reading Renderer.material gives the
// renderer's own copy named "<name> (Instance)" as Unity does, cameras do the plain projection
// math, particle systems keep their emission rate and audio sources their state.
using System;

namespace UnityEngine
{
	public class Material : Object
	{
		// Host-facing: a material is made with a name (no shaders here).
		public Material(string name) { this.name = name; }

		public Material(Material source) { name = source.name; }
	}

	public class Texture : Object
	{
		// Host-facing: a blank placeholder texture.
		public Texture(string name) { this.name = name; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) : base("Texture2D") { }
	}

	public class Renderer : Component
	{
		[SerializeField] Material m_Material;
		readonly System.Collections.Generic.HashSet<Material> _instances = new System.Collections.Generic.HashSet<Material>();

		public bool isVisible { get { return false; } }

		// Host-facing: the material the renderer was built with.
		public Material sharedMaterial
		{
			get { return m_Material; }
			set { m_Material = value; }
		}

		public Material material
		{
			get
			{
				if (m_Material == null)
					return null;
				if (!_instances.Contains(m_Material))
				{
					Material instance = new Material(m_Material);
					instance.name = m_Material.name + " (Instance)";
					_instances.Add(instance);
					m_Material = instance;
				}
				return m_Material;
			}
			set { m_Material = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		public float emissionRate = 10f;

		// Nothing is drawn, so there are no particles to start, stop or clear.
		public void Play() { }
		public void Stop() { }
		public void Clear() { }
	}

	public class Camera : Behaviour
	{
		const float fieldOfView = 60f;
		[SerializeField] float m_OrthographicSize = 5f;
		[SerializeField] Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public Rect rect { get { return m_Rect; } set { m_Rect = value; } }

		// The first enabled camera of an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Host.sceneObjects)
				{
					if (!go.activeInHierarchy || !go.CompareTag("MainCamera"))
						continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled)
						return c;
				}
				return null;
			}
		}

		float Aspect { get { return Screen.width * m_Rect.width / Math.Max(1f, Screen.height * m_Rect.height); } }
		float HalfHeight(float depth) { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depth; }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(v.z), w = h * Aspect;
			float nx = Math.Abs(w) < 1e-6f ? 0f : v.x / w, ny = Math.Abs(h) < 1e-6f ? 0f : v.y / h;
			return new Vector3((m_Rect.x + (nx + 1f) * 0.5f * m_Rect.width) * Screen.width, (m_Rect.y + (ny + 1f) * 0.5f * m_Rect.height) * Screen.height, v.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float nx = (position.x / Screen.width - m_Rect.x) / m_Rect.width * 2f - 1f;
			float ny = (position.y / Screen.height - m_Rect.y) / m_Rect.height * 2f - 1f;
			float h = HalfHeight(1f), w = h * Aspect;
			return new Ray(transform.position, transform.rotation * new Vector3(nx * w, ny * h, 1f));
		}
	}

	public class AudioClip : Object
	{
		// Host-facing: a silent placeholder clip of a length in seconds.
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; private set; }
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f;
		[SerializeField] bool m_Loop;
		[SerializeField] bool m_PlayOnAwake = true;
		[SerializeField] bool m_IgnoreListenerVolume;
		[SerializeField] float m_Pitch = 1f;
		bool _playing;
		float _clipEnds;
		float _oneShotEnds;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public bool ignoreListenerVolume { get { return m_IgnoreListenerVolume; } set { m_IgnoreListenerVolume = value; } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }

		readonly System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<AudioClip, float>> _oneShots = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<AudioClip, float>>();

		// Host-facing: the clips played once that are still sounding.
		public System.Collections.Generic.IEnumerable<AudioClip> oneShotsPlaying
		{
			get
			{
				_oneShots.RemoveAll(s => s.Value <= Time.realtimeSinceStartup);
				foreach (System.Collections.Generic.KeyValuePair<AudioClip, float> s in _oneShots)
					yield return s.Key;
			}
		}

		public bool isPlaying
		{
			get
			{
				float now = Time.realtimeSinceStartup;
				return (_playing && (m_Loop || now < _clipEnds)) || now < _oneShotEnds;
			}
		}

		public void Play()
		{
			if (m_Clip == null)
				return;
			_playing = true;
			_clipEnds = Time.realtimeSinceStartup + m_Clip.length / Math.Max(0.01f, Math.Abs(m_Pitch));
		}

		public void Stop() { _playing = false; }

		public void PlayOneShot(AudioClip clip)
		{
			if (clip == null)
				return;
			float ends = Time.realtimeSinceStartup + clip.length / Math.Max(0.01f, Math.Abs(m_Pitch));
			_oneShots.Add(new System.Collections.Generic.KeyValuePair<AudioClip, float>(clip, ends));
			_oneShotEnds = Math.Max(_oneShotEnds, ends);
		}

		// The loudness the player hears, after the listener's volume unless the source ignores it.
		public float audibleVolume { get { return m_IgnoreListenerVolume ? m_Volume : m_Volume * AudioListener.volume; } }
	}

	public static class AudioListener
	{
		static float _volume = 1f;

		public static float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }
	}
}
