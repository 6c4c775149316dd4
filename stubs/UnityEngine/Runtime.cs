// Stand-in for Unity's runtime services: simulated Time, Debug (to standard error), Application
// (scene loading through Host), Screen, SystemInfo, QualitySettings, Profiler and the platform's
// language, all with plain values the host can set.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		static float _deltaTime;
		static float _unscaledDeltaTime;
		static float _time;
		static float _realtime;
		static float _timeScale = 1f;
		static int _frameCount;
		internal static bool inFixedStep;

		internal static void Reset()
		{
			_deltaTime = _unscaledDeltaTime = _time = _realtime = 0f;
			_timeScale = 1f;
			_frameCount = 0;
			inFixedStep = false;
			fixedDeltaTime = 0.02f;
		}

		internal static void BeginFrame(float realDelta)
		{
			_frameCount++;
			_unscaledDeltaTime = realDelta;
			_realtime += realDelta;
			_deltaTime = realDelta * _timeScale;
			_time += _deltaTime;
		}

		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : _deltaTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time { get { return _time; } }
		public static float realtimeSinceStartup { get { return _realtime; } }
		public static int frameCount { get { return _frameCount; } }
		internal static float unscaledDeltaTime { get { return _unscaledDeltaTime; } }

		public static float timeScale
		{
			get { return _timeScale; }
			set { _timeScale = Math.Max(0f, value); }
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
			Host.LogError(Convert.ToString(message));
		}

		internal static void LogException(Exception e)
		{
			Console.Error.WriteLine("Exception: " + e);
			Host.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}
	}

	public enum SystemLanguage
	{
		Chinese = 6,
		French = 14,
		German = 15,
		Japanese = 22,
		Russian = 30,
		Spanish = 34,
		Unknown = 40,
	}

	public static class Application
	{
		static string _dataPath;

		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;

		// Host-facing: where the game's data folder is; asset bundles sit in ../assetbundles of it.
		public static string dataPath
		{
			get { return _dataPath ?? Path.Combine(AppContext.BaseDirectory, "Data"); }
			set { _dataPath = value; }
		}

		// The machine's language, from the locale environment (LC_ALL, LC_MESSAGES, LANG).
		public static SystemLanguage systemLanguage
		{
			get
			{
				string locale = Environment.GetEnvironmentVariable("LC_ALL");
				if (string.IsNullOrEmpty(locale))
					locale = Environment.GetEnvironmentVariable("LC_MESSAGES");
				if (string.IsNullOrEmpty(locale))
					locale = Environment.GetEnvironmentVariable("LANG");
				string code = string.IsNullOrEmpty(locale) || locale.Length < 2 ? string.Empty : locale.Substring(0, 2).ToLowerInvariant();
				switch (code)
				{
				case "zh": return SystemLanguage.Chinese;
				case "fr": return SystemLanguage.French;
				case "de": return SystemLanguage.German;
				case "ja": return SystemLanguage.Japanese;
				case "ru": return SystemLanguage.Russian;
				case "es": return SystemLanguage.Spanish;
				default: return SystemLanguage.Unknown;
				}
			}
		}

		public static void LoadLevel(string name) { Host.RequestLoad(Host.SceneIndex(name), null); }
		public static void LoadLevel(int index) { Host.RequestLoad(index, null); }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			Host.RequestLoad(Host.SceneIndex(name), op);
			return op;
		}

		public static void Quit()
		{
			PlayerPrefs.Save();
			Host.quitRequested = true;
		}
	}

	// The device's screen: fixed values of the host (a 1280x720 phone at 320 dpi).
	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static float dpi { get { return 320f; } }
	}

	// Host-facing: the device's memory sizes, in megabytes; the start may set a low-memory device.
	public static class SystemInfo
	{
		public static int graphicsMemorySize { get; set; } = 512;
		public static int systemMemorySize { get; set; } = 2048;
	}

	public static class QualitySettings
	{
		// The quality level only changes what is drawn, and nothing is drawn.
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
	}

	public static class Profiler
	{
		public static uint usedHeapSize { get { return (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false)); } }
	}
}
