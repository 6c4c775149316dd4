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
		}

		// Starts (again) from a scene and runs until the main menu is up, the store's licence refusal
		// acknowledged.
		public Game Start(string scene = "GameScene", bool lowMemory = false, bool cheats = false)
		{
			player = new Player(new StartOptions { scene = scene, lowMemory = lowMemory, cheats = cheats, dataPath = Path.Combine(folder, "Data") });
			return this;
		}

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
