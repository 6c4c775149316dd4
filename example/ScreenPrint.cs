// What the player sees, as text: the current screen, every visible label with its text, the visible
// buttons (the names tap takes), check boxes and sliders, any message or confirm box, the debug
// GUI, the runner in the world, and the music playing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// Every call reads Host.sceneObjects afresh, and the class holds no state besides the culture.
	/// Player.Find relies on Controls and Path, so the names printed here are the ones its commands
	/// accept.
	/// </summary>
	static class ScreenPrint
	{
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		// Active, and not faded out by a panel above it.
		public static bool Visible(GameObject go)
		{
			// Every ancestor's UIPanel is checked. A panel with alpha at or below 0.01 hides
			// everything under it, even objects that are active.
			if (go == null || !go.activeInHierarchy)
				return false;
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				UIPanel panel = t.GetComponent<UIPanel>();
				if (panel != null && panel.alpha <= 0.01f)
					return false;
			}
			return true;
		}

		public static string Path(GameObject go)
		{
			List<string> parts = new List<string>();
			// Only a root named "UI Root" is left out, so "UI Root/Menu/Play" prints as
			// "Menu/Play". An inner object with that name keeps it.
			for (Transform t = go.transform; t != null; t = t.parent)
				if (t.parent != null || t.name != "UI Root")
					parts.Insert(0, t.name);
			return string.Join("/", parts);
		}

		/// <summary>
		/// This returns the first match in scene-object order, so with two visible message boxes
		/// only the first is printed.
		/// </summary>
		static GameObject Shown<T>() where T : Component
		{
			foreach (GameObject go in Host.sceneObjects)
				if (go.GetComponent<T>() != null && Visible(go))
					return go;
			return null;
		}

		// The visible buttons, check boxes and sliders.
		public static List<GameObject> Controls()
		{
			// These are the same component kinds that Tap (UIButtonMessage, UIToggle), Set
			// (UISlider) and Toggle (UIToggle) look for.
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Host.sceneObjects)
				if ((go.GetComponent<UIButtonMessage>() != null || go.GetComponent<UIToggle>() != null || go.GetComponent<UISlider>() != null) && Visible(go))
					list.Add(go);
			return list;
		}

		static string ControlText(GameObject go)
		{
			// Toggle is tested first, so an object with both UIToggle and UIButton prints as a
			// check box, such as "Sound [x]".
			UIToggle toggle = go.GetComponent<UIToggle>();
			if (toggle != null)
				return go.name + (toggle.value ? " [x]" : " [ ]");
			UISlider slider = go.GetComponent<UISlider>();
			// A slider at 0.5 prints as "Music =0.50", with two decimals in any locale.
			if (slider != null)
				return go.name + " =" + slider.value.ToString("0.00", Inv);
			UIButton button = go.GetComponent<UIButton>();
			// "(disabled)" can only appear when a UIButton is present; an object with only
			// UIButtonMessage prints its bare name.
			return go.name + (button != null && !button.isEnabled ? " (disabled)" : string.Empty);
		}

		public static string Print()
		{
			StringBuilder sb = new StringBuilder();
			// The heading names the UIManager's current state when there is one; otherwise it
			// falls back to the loaded scene name.
			UIManager ui = UIManager.ThereIsAnActiveInstance() ? UIManager.instance : null;
			if (ui != null && ui.currentState != null)
				sb.AppendLine("== screen: " + ui.currentState.name + " (" + ui.currentState.GetType().Name + ")");
			else
				sb.AppendLine("== scene: " + Host.loadedLevelName);

			List<string> labels = new List<string>();
			GameObject message = Shown<MessageUI>(), confirm = Shown<ConfirmUI>();
			UIFont font = null;
			foreach (GameObject go in Host.sceneObjects)
			{
				if (!Visible(go))
					continue;
				UILabel label = go.GetComponent<UILabel>();
				// The font is taken from the first visible label that has one, and is reported
				// once for all labels.
				if (label != null && label.font != null && font == null)
					font = label.font.resolved;
				// Labels on a MessageUI, or whose parent has a MessageUI or ConfirmUI, are skipped
				// because those boxes get their own lines below. Disabled, empty and parentless
				// labels are skipped too. Newlines become " / " so each label fits on one line.
				if (label != null && label.enabled && label.text.Length > 0 && go.GetComponent<MessageUI>() == null && go.transform.parent != null && go.transform.parent.GetComponent<MessageUI>() == null && go.transform.parent.GetComponent<ConfirmUI>() == null)
					labels.Add("  " + Path(go) + ": " + label.text.Replace("\n", " / ") + (label.alpha < 1f ? " (faded)" : string.Empty) + (label.color == Color.green ? " (green)" : string.Empty));
			}
			if (labels.Count > 0)
			{
				sb.AppendLine("labels" + (font != null ? " (in the " + font.name + " font)" : string.Empty) + ":");
				foreach (string l in labels)
					sb.AppendLine(l);
			}

			List<string> controls = new List<string>();
			List<GameObject> all = Controls();
			foreach (GameObject go in all)
			{
				string text = ControlText(go);
				// A name shared by several visible controls gets its parent's name in front. Two
				// "Buy" buttons print as "Shop/Buy" and "Offer/Buy", and Find accepts these as
				// path endings.
				if (all.FindAll(other => other.name == go.name).Count > 1 && go.transform.parent != null)
					text = go.transform.parent.name + "/" + text;
				controls.Add(text);
			}
			if (controls.Count > 0)
				sb.AppendLine("buttons: " + string.Join(", ", controls));
			if (message != null)
				sb.AppendLine("message: " + message.GetComponent<MessageUI>().Text + " [OK]");
			if (confirm != null)
				sb.AppendLine("confirm: " + confirm.GetComponent<ConfirmUI>().Text + " [Yes] [No]");
			List<string> images = new List<string>();
			foreach (GameObject go in Host.sceneObjects)
			{
				UISprite sprite = go.GetComponent<UISprite>();
				// A fill under 1 prints as a rounded percent, so 0.666 shows as "67%".
				if (sprite != null && sprite.enabled && sprite.spriteName.Length > 0 && Visible(go))
					images.Add(go.name + "(" + sprite.spriteName + (sprite.fillAmount < 1f ? " " + Mathf.RoundToInt(sprite.fillAmount * 100f) + "%" : string.Empty) + ")");
			}
			if (images.Count > 0)
				sb.AppendLine("images: " + string.Join(", ", images));
			if (GUI.drawn.Count > 0)
				sb.AppendLine("gui: " + string.Join(", ", GUI.drawn));

			string world = World();
			if (world != null)
				sb.AppendLine(world);

			List<string> music = new List<string>();
			foreach (GameObject go in Host.sceneObjects)
			{
				AudioSource source = go.GetComponent<AudioSource>();
				// Only looping sources that are playing count as music; one-shots are listed as
				// sounds below, with their source's volume.
				if (source != null && source.loop && source.isPlaying && source.clip != null)
					music.Add(source.clip.name + " (volume " + source.audibleVolume.ToString("0.00", Inv) + ")");
			}
			sb.AppendLine("music: " + (music.Count > 0 ? string.Join(", ", music) : "none"));
			List<string> sounds = new List<string>();
			foreach (GameObject go in Host.sceneObjects)
			{
				AudioSource source = go.GetComponent<AudioSource>();
				if (source != null)
					foreach (AudioClip clip in source.oneShotsPlaying)
						sounds.Add(clip.name + " (volume " + source.audibleVolume.ToString("0.00", Inv) + ")");
			}
			if (sounds.Count > 0)
				sb.AppendLine("sounds: " + string.Join(", ", sounds));
			return sb.ToString();
		}

		static int Lane(float side, float[] lanes)
		{
			// This finds the nearest lane offset, and a tie keeps the lower index because only a
			// strictly closer lane replaces it. A side of 0.9 with lanes -2, 0, 2 gives lane 1
			// (0.9 away versus 1.1).
			int lane = 0;
			for (int i = 1; i < lanes.Length; i++)
				if (Math.Abs(lanes[i] - side) < Math.Abs(lanes[lane] - side))
					lane = i;
			return lane;
		}

		// The runner as the player sees it on the track, and the pickups still ahead.
		static string World()
		{
			// No runner line is printed without an active GameDirector and character.
			if (!GameDirector.ThereIsAnActiveInstance() || GameDirector.instance.mainCharacterController == null)
				return null;
			MainCharacterController c = GameDirector.instance.mainCharacterController;
			MegaMovePlayer motor = GameDirector.instance.megaMovePlayer;
			float[] lanes = WorldDirector.instance.lanesOffsets;
			int lane = Lane(motor.sideOffset, lanes);
			Vector3 p = c.transform.position;
			string playing = string.Join("+", c.gfx.animation.playing);
			Environment env = WorldDirector.instance.environments[WorldDirector.instance.currentEnvIndex];
			string track = string.Empty;
			MegaShape spline = c.GetComponent<MegaShapeFollow>().Targets[0].shape;
			Segment segment = spline != null && spline.transform.parent != null ? spline.transform.parent.GetComponent<Segment>() : null;
			// The segment is the parent of the spline the runner follows. Its name and distance
			// show only while the runner is alive and input is unlocked.
			if (segment != null && c.isAlive && c.inputLocked == false)
				track = string.Format(Inv, ", on {0} ({1:0} of {2:0} m){3}", segment.name, motor.distance, spline.length, segment.nextSegment != null ? ", next " + segment.nextSegment.name : string.Empty);
			int fruits = 0;
			List<string> powerUps = new List<string>();
			foreach (GameObject go in Host.sceneObjects)
			{
				Coin pickup = go.GetComponent<Coin>();
				if (pickup == null || !go.activeInHierarchy || pickup.gfx.Length == 0 || !pickup.gfx[0].gameObject.activeSelf)
					continue;
				Vector3 d = go.transform.position - p;
				// Pickups more than 2 m behind the runner along its forward axis are skipped;
				// pickups beside it still count.
				if (Vector3.Dot(d, c.transform.forward) < -2f)
					continue;
				// Enum values from PowerUpBurst on count as power-ups, which is the same
				// comparison Track.Pickup uses for canBeAttracted.
				if (pickup.type >= CoinTypes.PowerUpBurst)
					powerUps.Add(pickup.type.ToString().Replace("PowerUp", string.Empty) + " in lane " + Lane(motor.sideOffset + Vector3.Dot(d, c.transform.right), lanes) + " " + d.magnitude.ToString("0", Inv) + " m ahead");
				else
					fruits++;
			}
			track += string.Format(Inv, "; {0} fruits ahead{1}", fruits, powerUps.Count > 0 ? ", power-ups: " + string.Join(", ", powerUps) : string.Empty);
			// Height is measured above motor.terrainY. The time scale shows only when it is not 1,
			// as in ", time x0.5".
			return string.Format(Inv, "runner: {0} {1}, lane {2}, height {3:0.0}, speed {4:0.0}, at ({5:0.0}, {6:0.0}){7} in {8}{9}{10}",
				c.name, playing.Length > 0 ? playing : "still", lane, p.y - motor.terrainY, c.speed, p.x, p.z,
				c.isAlive ? string.Empty : ", down", env.name, track, Time.timeScale == 1f ? string.Empty : ", time x" + Time.timeScale.ToString("0.##", Inv));
		}
	}
}
