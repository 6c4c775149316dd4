// Stand-in for Unity's storage and asset loading: PlayerPrefs kept in one plain file outside the
// repository, Resources and asset bundles served from the assets the host registered (the engine's
// asset database stands in for the files Unity would read), and WWW reading local files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	// Values live in memory and are written to the file on Save (and when the app pauses or quits).
	// The file is ~/.local/share/unity-stand-in/playerprefs.txt unless PLAYERPREFS_FILE names another.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> _values;

		static string FilePath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
				if (!string.IsNullOrEmpty(path))
					return path;
				string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
				return Path.Combine(home, ".local", "share", "unity-stand-in", "playerprefs.txt");
			}
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (_values == null)
					Reload();
				return _values;
			}
		}

		internal static void Reload()
		{
			_values = new Dictionary<string, object>();
			string path = FilePath;
			if (!File.Exists(path))
				return;
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				string key = Unescape(parts[1]), value = Unescape(parts[2]);
				switch (parts[0])
				{
				case "i": _values[key] = int.Parse(value, CultureInfo.InvariantCulture); break;
				case "f": _values[key] = float.Parse(value, CultureInfo.InvariantCulture); break;
				case "s": _values[key] = value; break;
				}
			}
		}

		public static void Save()
		{
			string path = FilePath;
			string dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir))
				Directory.CreateDirectory(dir);
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Values)
			{
				string type = kv.Value is int ? "i" : (kv.Value is float ? "f" : "s");
				string value = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(path, sb.ToString(), Encoding.UTF8);
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : (c == 'n' ? '\n' : c));
				}
				else
					sb.Append(s[i]);
			}
			return sb.ToString();
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }

		public static int GetInt(string key)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : 0;
		}

		public static float GetFloat(string key)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : 0f;
		}

		public static string GetString(string key)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : string.Empty;
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object[]> _bundles = new Dictionary<string, Object[]>();

		internal static void Reset()
		{
			_assets.Clear();
			_bundles.Clear();
		}

		// Host-facing: an asset at a path under Resources/, without extension.
		public static void Register(string path, Object asset) { _assets[path] = asset; }

		// Host-facing: the assets that the bundle file of that name holds.
		public static void RegisterBundle(string bundleName, params Object[] assets) { _bundles[bundleName] = assets; }

		internal static Object[] Bundle(string bundleName)
		{
			Object[] assets;
			return _bundles.TryGetValue(bundleName, out assets) ? assets : null;
		}

		public static Object Load(string path)
		{
			Object asset;
			return _assets.TryGetValue(path, out asset) ? asset : null;
		}

		// Nothing is cached beside the registered assets, so there is nothing to free.
		public static AsyncOperation UnloadUnusedAssets()
		{
			GC.Collect();
			AsyncOperation op = new AsyncOperation();
			op.done = true;
			return op;
		}
	}

	// A bundle file names its assets, one per line; the assets come from the host's registry.
	public sealed class AssetBundle : Object
	{
		Object[] _assets;

		internal AssetBundle(string bundleName, string[] assetNames)
		{
			name = bundleName;
			Object[] registered = Resources.Bundle(bundleName) ?? new Object[0];
			List<Object> found = new List<Object>();
			foreach (string assetName in assetNames)
				foreach (Object o in registered)
					if (o.name == assetName.Trim())
						found.Add(o);
			_assets = found.ToArray();
		}

		public Object Load(string name, Type type)
		{
			if (_assets == null)
				return null;
			foreach (Object o in _assets)
				if (o.name == name && type.IsInstanceOfType(o))
					return o;
			return null;
		}

		public Object[] LoadAll() { return _assets == null ? new Object[0] : (Object[])_assets.Clone(); }

		// The loaded assets stay alive when false is passed; true destroys them too.
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects && _assets != null)
				foreach (Object o in _assets)
					o.destroyed = true;
			_assets = null;
		}
	}

	public sealed class AssetBundleRequest : AsyncOperation { }

	// Reads file:// addresses only; the content is there from the frame after it was asked for.
	public sealed class WWW
	{
		readonly string _path;
		readonly int _askedAt;
		AssetBundle _bundle;

		public WWW(string url)
		{
			_path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
			_askedAt = Time.frameCount;
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public bool isDone { get { return Time.frameCount > _askedAt; } }

		// Lets go of what was read; a bundle already taken stays loaded.
		public void Dispose() { _bundle = null; }

		public AssetBundle assetBundle
		{
			get
			{
				if (_bundle == null && isDone && File.Exists(_path))
					_bundle = new AssetBundle(Path.GetFileNameWithoutExtension(_path), File.ReadAllLines(_path));
				return _bundle;
			}
		}
	}
}
