// Starts the game as the start does, in a fresh world with its own PlayerPrefs file and expansion
// folder, and plays commands; the engine stand-in is one world, so tests run one at a time.
using System;
using System.IO;
using Start;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	sealed class Game
	{
		public readonly string folder;
		public Player player;

		public Game(string folder = null)
		{
			this.folder = folder ?? Path.Combine(Path.GetTempPath(), "runner-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(this.folder);
			System.Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(this.folder, "prefs.txt"));
			System.Environment.SetEnvironmentVariable("OBB_DIR", Path.Combine(this.folder, "obb"));
			Host.Reset();
		}

		// Progress saved before the game starts, as an earlier session would have left it.
		public Game Saved(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
			PlayerPrefs.Save();
			return this;
		}

		// Starts (again) from a scene and runs until the main menu is up, the store's licence refusal
		// acknowledged.
		public Game Start(string scene = "GameScene", bool lowMemory = false, bool cheats = false, int seed = 1)
		{
			player = new Player(new StartOptions { scene = scene, lowMemory = lowMemory, cheats = cheats, seed = seed, dataPath = Path.Combine(folder, "Data") });
			return this;
		}

		// From the main menu through the start comic into the run.
		public Game Play()
		{
			Do("tap Play");
			Do("tap Next");
			Do("tap Next");
			Do("tap Next");
			Assert.Equal("InGame", UIManager.instance.currentState.name);
			return this;
		}

		// The text of a visible label, by the end of its path ("Top/Distance"), or null.
		public string Label(string path)
		{
			foreach (string line in Screen.Split('\n'))
			{
				string l = line.Trim();
				int colon = l.IndexOf(": ");
				if (colon > 0 && (l.Substring(0, colon) == path || l.Substring(0, colon).EndsWith("/" + path)))
					return l.Substring(colon + 2);
			}
			return null;
		}

		// A number shown by a label, grouping commas and units left out.
		public int Number(string path)
		{
			string text = Label(path);
			Assert.True(text != null, "no label " + path + " on\n" + Screen);
			string digits = string.Empty;
			foreach (char c in text)
				if (char.IsDigit(c))
					digits += c;
				else if (c != ',' && digits.Length > 0)
					break;
			return int.Parse(digits);
		}

		public string Runner
		{
			get
			{
				foreach (string line in Screen.Split('\n'))
					if (line.StartsWith("runner: "))
						return line;
				return null;
			}
		}

		public string State { get { return UIManager.instance.currentState.name; } }

		public Game ToMenu()
		{
			Host.Run(2f);
			Do("tap OK");
			Assert.Equal("MainMenu", UIManager.instance.currentState.name);
			return this;
		}

		public string Do(string command)
		{
			string said = player.Do(command);
			Assert.True(said == null, command + ": " + said);
			return Screen;
		}

		public string Screen { get { return player.Screen(); } }

		public void NoErrors() { Assert.Empty(Host.errors); }
	}
}
