using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
	// Pick-ups, bonuses, the track's features and what comes after a run.
	public class TrackTests
	{
		static string Icon(Game game)
		{
			string screen = game.Screen;
			int at = screen.IndexOf("Fill(icon_");
			return at < 0 ? null : screen.Substring(at + 5, screen.IndexOfAny(new[] { ' ', ')' }, at + 5) - at - 5);
		}

		// The runner picks up fruits, which count for the run and the coins, and a power-up that
		// shows its icon for its base time plus the upgraded one (magnet 5 s + 4 s at level 2).
		[Fact]
		public void PowerUpsPickedUpOnTheTrackActForTheirUpgradedTime()
		{
			Game game = Game.AtMenu(1, false, "Upgr6", "5", "Upgr3", "2").Play();
			int frames = 0;
			while (Icon(game) == null && frames++ < 300)
				game.Autopilot(1f / 30f);
			Assert.Equal("icon_magnet_dark", Icon(game));
			Assert.Equal(GameData.instance.coins, game.Number("Top/Fruits"));
			game.Autopilot(8.8f);
			Assert.Equal("icon_magnet_dark", Icon(game));
			game.Autopilot(0.3f);
			Assert.Null(Icon(game));
			game.NoErrors();
		}

		static int FruitsOf(Game game, float seconds, string cheat = null, bool magnet = false)
		{
			game.Play();
			if (magnet)
				GameDirector.instance.mainCharacter.GetComponent<MainCharacterPowerUpEffects>().ActivateMagnet();
			game.Do(cheat != null ? "key " + cheat : "wait 0.5");
			game.Do("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
			return game.Number("Top/Fruits");
		}

		// Double fruits counts every fruit twice; the magnet brings fruits over from other lanes.
		[Fact]
		public void DoubleFruitsCountTwiceAndTheMagnetPullsFruitsFromOtherLanes()
		{
			int plain = FruitsOf(Game.AtMenu(16, true), 1.2f);
			Assert.True(plain > 0);
			Assert.Equal(2 * plain, FruitsOf(Game.AtMenu(16, true), 1.2f, "N"));
			int lane = FruitsOf(Game.AtMenu(5), 3f);
			Assert.True(FruitsOf(Game.AtMenu(5), 3f, magnet: true) > lane);

			// A fruit still being pulled when its segment went behind comes back still.
			Game game = Game.AtMenu(5).Play();
			MainCharacterPowerUpEffects effects = GameDirector.instance.mainCharacter.GetComponent<MainCharacterPowerUpEffects>();
			for (int i = 0; i < 8; i++)
			{
				effects.ActivateMagnet();
				game.Autopilot(2f);
			}
			Dictionary<GameObject, Vector3> at = new Dictionary<GameObject, Vector3>();
			for (int frame = 0; frame < 200; frame++)
			{
				game.Autopilot(1f / 30f);
				foreach (GameObject go in Host.sceneObjects)
				{
					Vector3 was;
					if (at.TryGetValue(go, out was) && go.activeInHierarchy && effects.currentPowerUp == PowerUpTypes.None)
						Assert.Equal(was, go.transform.position);
					if (go.GetComponent<Coin>() != null && go.activeInHierarchy)
						at[go] = go.transform.position;
					else
						at.Remove(go);
				}
			}
		}

		// A shield takes the hit of an obstacle, which otherwise ends the run.
		[Fact]
		public void TheShieldAbsorbsAnObstaclesHit()
		{
			Game game = Game.AtMenu(2, true).Play();
			game.Do("key V");
			game.Do("wait 2");
			Assert.DoesNotContain("down", game.Runner);
			Assert.Contains("on JungleStraight", game.Runner);
		}

		// Power-ups come every 20 s without the upgrade, every 5 s at its top level.
		[Fact]
		public void PowerUpsComeAtTheUpgradedRate()
		{
			Game slow = Game.AtMenu(3).Play();
			for (int i = 0; i < 30; i++)
			{
				slow.Autopilot(0.5f);
				Assert.DoesNotContain("power-ups:", slow.Runner);
			}
			Game fast = Game.AtMenu(3, false, "Upgr6", "5").Play();
			fast.Autopilot(6f);
			Assert.Contains("power-ups:", fast.Runner);
		}

		// An owned rolling start sprints at once; the mango salad and slow motion buttons act and
		// go; each bonus used is one less owned.
		[Fact]
		public void OwnedBonusesActAndAreUsedUp()
		{
			Game game = Game.AtMenu(5, false, "Bonus0", "2", "Bonus2", "1", "Bonus3", "1").Play();
			game.Do("wait 0.6");
			Assert.Contains("speed 60.0", game.Runner);
			Assert.Contains("icon_rollingstart_dark", game.Screen);
			Assert.Equal(1, PlayerPrefs.GetInt("Bonus0"));
			game.Do("tap MangoSalad");
			game.Do("tap SlowMotion");
			Assert.Contains("time x0.5", game.Runner);
			Assert.DoesNotContain("MangoSalad", game.Screen);
			Assert.DoesNotContain("SlowMotion", game.Screen);
			int fruits = game.Number("Top/Fruits"), coins = GameData.instance.coins;
			game.Do("wait 1");
			Assert.Equal(game.Number("Top/Fruits") - fruits, GameData.instance.coins - coins);
			Assert.Equal(0, (game.Number("Top/Fruits") - fruits) % 2);
			game.Do("wait 10");
			Assert.DoesNotContain("time x", game.Runner);
			game.Do("tap Pause");
			game.Do("tap Exit");
			game.Do("tap Yes");
			Assert.Equal(0, PlayerPrefs.GetInt("Bonus2"));
			Assert.Equal(0, PlayerPrefs.GetInt("Bonus3"));
			game.NoErrors();
		}

		// An owned extra life gets the runner up once on its own; the next fall ends the run.
		[Fact]
		public void AnExtraLifeRevivesOnce()
		{
			Game game = Game.AtMenu(16, false, "Bonus1", "1").Play();
			game.Do("wait 3");
			Assert.Equal("InGame", game.State);
			Assert.Contains("icon_extralife_dark", game.Screen);
			game.Do("wait 12");
			Assert.Equal("Results", game.State);
			Assert.Equal(0, PlayerPrefs.GetInt("Bonus1"));
		}

		// No on the results leads to the end comic: Replay starts a run at once (with no liana
		// grabbed on the way back from where the last run ended), Home goes to the
		// menu, Follow (with nothing locked) goes home too, with the comic's environment chosen.
		// Social on the results opens the social tab; the shop badge, hidden with too few fruits,
		// shows at home when a run has brought enough.
		[Fact]
		public void TheEndComicLeadsToReplayHomeOrFollow()
		{
			Game game = Game.AtMenu(42, false, "coins", "149");
			Assert.Null(game.Label("Options/Buyable/Count"));
			game.Play().UntilResults();
			game.Do("tap Social");
			Assert.Contains("buttons: Back, PrevTab, NextTab, Leaderboard", game.Screen);
			game.Do("tap OK");
			game.Do("tap Back");
			Assert.Equal("1", game.Label("Options/Buyable/Count"));
			game.Play().UntilResults();
			game.Do("tap No");
			Assert.Equal("Comic", game.State);
			Assert.Contains("buttons: Follow, Home, Replay", game.Screen);
			game.Do("tap Replay");
			Assert.Equal("InGame", game.State);
			Assert.Contains("Runner StartRun", game.Runner);
			game.UntilResults();
			game.Do("tap No");
			game.Do("tap Home");
			Assert.Equal("MainMenu", game.State);
			Assert.Equal("Jungle", game.Label("Panel/Environment"));
			game.Play().UntilResults();
			game.Do("tap No");
			game.Do("tap Follow");
			Assert.Equal("MainMenu", game.State);
			Assert.Equal("Savannah", game.Label("Panel/Environment"));
			game.NoErrors();
		}

		// A liana is grabbed, swung on and left; at a fork the chosen lane's branch is followed;
		// the chosen environment follows the transition pieces.
		[Fact]
		public void LianasForksAndTheChangeOfEnvironment()
		{
			Game game = Game.AtMenu(5);
			game.Do("tap EnvNext");
			Assert.Equal("Branches", game.Label("Panel/Environment"));
			game.Play();
			game.Autopilot(12f);
			Assert.Contains("in Branches", game.Runner);
			Assert.DoesNotContain("down", game.Runner);
			game.NoErrors();

			game = Game.AtMenu(5).Play();
			bool hung = false;
			while (!game.Runner.Contains("on JungleFork (1"))
			{
				game.Autopilot(1f / 30f);
				hung |= game.Runner.Contains("Hang");
			}
			Assert.True(hung);
			game.Autopilot(1.2f);
			Assert.Contains("lane 0", game.Runner);
			Assert.Contains("on JungleAfterCorner", game.Runner);
			Assert.True(GameDirector.instance.mainCharacter.transform.position.x < -10f);
		}

		// Staying in the fork's blocked middle lane runs into its wall.
		[Fact]
		public void TheBlockedBranchOfAForkKills()
		{
			Game game = Game.AtMenu(5).Play();
			while (!game.Runner.Contains("on JungleFork"))
				game.Autopilot(1f / 30f);
			Assert.Contains("lane 1", game.Runner);
			game.Do("wait 1");
			Assert.Contains("Runner Death", game.Runner);
			Assert.Contains("down", game.Runner);
		}

		// On a low-memory device the change of environment goes through the loading screen, which
		// swaps the environments' segments, and the run goes on in the new one.
		[Fact]
		public void OnALowMemoryDeviceTheLoadingScreenRunsAndTheRunResumes()
		{
			Game game = new Game().Saved("tutorialDone", 2).Start(seed: 5, lowMemory: true).ToMenu();
			game.Do("tap EnvNext");
			game.Play();
			game.Do("wait 3");
			Assert.Equal("ChangeEnvironment", game.State);
			Assert.Contains("ChangeEnvironment/Progress:", game.Screen);
			game.Do("wait 4");
			Assert.Equal("InGame", game.State);
			Assert.Contains("on BranchesFirst", game.Runner);
			game.NoErrors();
		}
	}
}
