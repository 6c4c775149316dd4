// The player's part: starts the game from a scene, turns commands into touches, keys and clicks,
// runs the frames and reads back the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// Player keeps only the quit flag. The game it drives lives in the static Host, Input and GUI
	/// classes, which the constructor resets before it loads a scene, so each new Player begins
	/// from a fresh host.
	/// </summary>
	public class Player
	{
		// Seconds the game runs after a tap, swipe, key, slider or check box, so its effect shows.
		public const float Settle = 0.5f;
		// A swipe moves the finger this many pixels (0.375 inch on the 320 dpi screen).
		public const float SwipePixels = 120f;

		public Player(StartOptions options)
		{
			// Jukebox objects left from an earlier game are destroyed before Host.Reset, so a new
			// Player starts without their music.
			if (Jukebox.initialized)
				Jukebox.DestroyAll();
			Host.Reset();
			// The seed (1 unless --seed says otherwise) is set before any scene code runs, so
			// UnityEngine.Random gives the same sequence for the same seed and commands.
			UnityEngine.Random.InitState(options.seed);
			// Register has to run before LoadScene because it sets the data path, memory sizes and
			// store catalogue, and gives Host each scene's builder.
			Scenes.Register(options);
			// Scenes.Names is in build order, so this index is the build index LoadScene takes. An
			// unknown name gives -1, and the exception lists the valid names.
			int index = Array.IndexOf(Scenes.Names, options.scene);
			if (index < 0)
				throw new ArgumentException("No scene " + options.scene + "; the scenes are " + string.Join(", ", Scenes.Names));
			Host.LoadScene(index);
			Host.Step();
		}

		/// <summary>
		/// This is set by the quit command, or when Host.quitRequested is seen after a command.
		/// Program stops reading input once it is true.
		/// </summary>
		public bool quit { get; private set; }

		public string Screen() { return ScreenPrint.Print(); }

		// Carries out one command; returns what to tell the player beside the screen, if anything.
		public string Do(string line)
		{
			// Splitting into at most two parts keeps the rest of the line as one argument. For
			// example, "set Volume 0.5" gives the command "set" and the argument "Volume 0.5". A
			// blank line gives no words and returns null.
			string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return null;
			string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
			// The error count is taken before the command, so afterwards only the errors logged
			// during its frames are reported.
			int errors = Host.errors.Count;
			string said = null;
			switch (words[0].ToLowerInvariant())
			{
			case "tap":
				said = Tap(arg);
				break;
			case "swipe":
				said = Swipe(arg);
				break;
			case "key":
				KeyCode key;
				// Key names are matched against KeyCode without regard to case, so "key escape"
				// gives KeyCode.Escape. An unknown name returns before any frame runs.
				if (!Enum.TryParse(arg, true, out key))
					return "no key " + arg;
				Input.QueueKey(key);
				Host.Run(Settle);
				break;
			case "set":
				said = Set(arg);
				break;
			case "toggle":
				said = Toggle(arg);
				break;
			case "wait":
				float seconds;
				// The invariant culture makes "0.5" parse the same in every locale.
				if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
					return "wait takes seconds";
				// Host.Run is still called while paused; this note only tells the player why the
				// screen did not change.
				if (Host.paused)
					said = "the game is in the background: nothing runs";
				Host.Run(seconds);
				break;
			case "pause":
				Host.SetPaused(true);
				break;
			case "resume":
				Host.SetPaused(false);
				// Resume runs Settle seconds so the effects show on the next screen; pause runs no
				// frames.
				Host.Run(Settle);
				break;
			case "screen":
				break;
			case "quit":
				// Quit returns at once, so the quit-request and error checks below are skipped.
				PlayerPrefs.Save();
				quit = true;
				return null;
			default:
				return "commands: tap NAME, swipe left|right|up|down, key KEY, set NAME VALUE, toggle NAME, wait SECONDS, pause, resume, screen, quit";
			}
			if (Host.quitRequested)
				quit = true;
			if (Host.errors.Count > errors)
				said = (said == null ? string.Empty : said + "\n") + (Host.errors.Count - errors) + " error(s) logged: " + Host.errors[Host.errors.Count - 1].Split('\n')[0];
			return said;
		}

		// A visible control by path, by name, or by the end of its path.
		static GameObject Find(string name, Func<GameObject, bool> kind, out string problem)
		{
			problem = null;
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in ScreenPrint.Controls())
			{
				string path = ScreenPrint.Path(go);
				// A control matches by exact name, by full path, or by a path ending in "/" plus
				// the name. So "Play" matches "Menu/Play" but not "Menu/AutoPlay", and kind limits
				// which components count.
				if (kind(go) && (go.name == name || path == name || path.EndsWith("/" + name)))
					found.Add(go);
			}
			// With no match, problem stays null, so each caller words its own not-found message.
			// With several matches, problem lists every path and null is returned.
			if (found.Count == 1)
				return found[0];
			if (found.Count > 1)
			{
				List<string> paths = found.ConvertAll(ScreenPrint.Path);
				problem = name + " is ambiguous: " + string.Join(", ", paths);
			}
			return null;
		}

		string Tap(string name)
		{
			string problem;
			// Check boxes count as buttons here, so tap NAME also clicks a toggle. An ambiguous
			// name returns before anything is clicked.
			GameObject button = Find(name, go => go.GetComponent<UIButtonMessage>() != null || go.GetComponent<UIToggle>() != null, out problem);
			if (problem != null)
				return problem;
			// SendMessage with DontRequireReceiver calls OnClick on each component that has it and
			// does not fail when none does. When no NGUI control matches, the name is tried
			// against GUI.drawn entries of the form "button: NAME".
			if (button != null)
				button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			else if (GUI.drawn.Contains("button: " + name))
				GUI.QueueTap(name);
			else
				return "no visible button " + name;
			Host.Run(Settle);
			return null;
		}

		string Swipe(string direction)
		{
			Vector2 delta;
			switch (direction.ToLowerInvariant())
			{
			case "left": delta = new Vector2(-SwipePixels, 0f); break;
			case "right": delta = new Vector2(SwipePixels, 0f); break;
			case "up": delta = new Vector2(0f, SwipePixels); break;
			case "down": delta = new Vector2(0f, -SwipePixels); break;
			default: return "swipe left, right, up or down";
			}
			// A swipe starts at the screen centre. On a 1280x720 screen, a left swipe goes from
			// (640, 360) to (520, 360); up is +y.
			Input.QueueSwipe(new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f), delta);
			Host.Run(Settle);
			return null;
		}

		string Set(string arg)
		{
			// The argument is split on single spaces. A doubled space or a name with a space gives
			// more than two parts, and so the usage message.
			string[] parts = arg.Split(' ');
			float value;
			if (parts.Length != 2 || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				return "set NAME VALUE";
			string problem;
			GameObject slider = Find(parts[0], go => go.GetComponent<UISlider>() != null, out problem);
			if (slider == null)
				return problem ?? "no visible slider " + parts[0];
			// The value goes through UISlider.value; any range limit is the slider's own.
			slider.GetComponent<UISlider>().value = value;
			Host.Run(Settle);
			return null;
		}

		string Toggle(string name)
		{
			string problem;
			GameObject toggle = Find(name, go => go.GetComponent<UIToggle>() != null, out problem);
			if (toggle == null)
				return problem ?? "no visible check box " + name;
			// The check box flips through its own OnClick handling, just as a tap would, instead
			// of having its value set directly.
			toggle.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			Host.Run(Settle);
			return null;
		}
	}
}
