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
			// The last test's world goes first, saving into its own file.
			Host.Reset();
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

		// Started from the game scene, with progress saved before (the tutorial done unless said),
		// and at the main menu.
		public static Game AtMenu(int seed = 1, bool cheats = false, params string[] saved)
		{
			Game game = new Game().Saved("tutorialDone", 2);
			for (int i = 0; i + 1 < saved.Length; i += 2)
				game.Saved(saved[i], int.Parse(saved[i + 1]));
			return game.Start(seed: seed, cheats: cheats).ToMenu();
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

		// Runs until the results screen is up (the runner has fallen and the screens changed).
		public Game UntilResults(float seconds = 30f)
		{
			for (float t = 0f; t < seconds && State != "Results"; t += 0.1f)
				Host.Run(0.1f);
			Assert.Equal("Results", State);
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

		int _steerWait;

		// Runs that long playing as a careful player: jumps logs and holes, slides under bars, leaves
		// walled lanes, takes the left branch at forks, swings on lianas, answers the tutorial and
		// moves to the lane of a power-up ahead.
		public void Autopilot(float seconds)
		{
			for (int frame = 0; frame < seconds * 30f; frame++)
			{
				KeyCode key = Decide();
				if (key != KeyCode.B)
					Input.QueueKey(key);
				Host.Step();
			}
		}

		KeyCode Decide()
		{
			GameObject tutorial = UIManager.instance.tutorialUI.gameObject;
			if (tutorial.activeSelf)
			{
				string asked = UIManager.instance.tutorialUI.textLabel.text;
				return asked.Contains("up") ? KeyCode.UpArrow : asked.Contains("down") ? KeyCode.DownArrow : asked.Contains("left") ? KeyCode.LeftArrow : KeyCode.RightArrow;
			}
			MainCharacterController c = GameDirector.instance.mainCharacterController;
			MegaMovePlayer motor = GameDirector.instance.megaMovePlayer;
			MegaShape spline = c.GetComponent<MegaShapeFollow>().Targets[0].shape;
			if (UIManager.instance.currentState != UIManager.instance.inGameUIState || !c.isAlive || c.inputLocked || spline == null)
				return KeyCode.B;
			string segment = spline.transform.parent.name;
			float d = motor.distance;
			int lane = Mathf.RoundToInt(motor.sideOffset / 2f) + 1;
			bool hanging = new System.Collections.Generic.List<string>(c.gfx.animation.playing).Contains("Hang");
			if (--_steerWait > 0)
				return KeyCode.B;
			if ((segment.EndsWith("Log") || segment.EndsWith("Hole")) && d > 8.5f && d < 10f && motor.isGounded)
				return KeyCode.UpArrow;
			if (segment.EndsWith("Bar") && d > 8f && d < 10f && !c.crouching)
				return KeyCode.DownArrow;
			if (segment.EndsWith("Liana") && (d > 2f && d < 4f && motor.isGounded || hanging && d > 11.5f))
				return KeyCode.UpArrow;
			if ((segment.EndsWith("Wall") && d < 12f || segment.EndsWith("Fork") && d < 6f) && lane > 0)
				return Steer(KeyCode.LeftArrow);
			if (segment.EndsWith("Straight") || segment.EndsWith("AfterCorner") || segment.EndsWith("First"))
			{
				foreach (GameObject go in Host.sceneObjects)
				{
					Coin pickup = go.GetComponent<Coin>();
					if (pickup == null || pickup.type < CoinTypes.PowerUpBurst || !go.activeInHierarchy || !pickup.gfx[0].gameObject.activeSelf)
						continue;
					Vector3 ahead = go.transform.position - c.transform.position;
					float along = Vector3.Dot(ahead, c.transform.forward);
					int target = Mathf.RoundToInt((motor.sideOffset + Vector3.Dot(ahead, c.transform.right)) / 2f) + 1;
					if (along > 0f && along < 30f - d && target != lane)
						return Steer(target < lane ? KeyCode.LeftArrow : KeyCode.RightArrow);
				}
			}
			return KeyCode.B;
		}

		KeyCode Steer(KeyCode key)
		{
			_steerWait = 10;
			return key;
		}
	}
}
