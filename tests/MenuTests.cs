using UnityEngine;
using Xunit;

namespace Tests
{
	// The menus: options, shop, selection, achievements, stats, language and sound.
	public class MenuTests
	{
		static Game Menu(params string[] saved) { return Game.AtMenu(5, false, saved); }

		// The sliders change music, sound and swipe sensitivity at once, and a restart finds
		// them; the arrows switch tabs; Credits and Back return where they came from.
		[Fact]
		public void OptionsApplyAtOnceAndComeBackOnTheNextStart()
		{
			Game game = Menu();
			game.Do("tap Options");
			game.Do("set Music 0.4");
			game.Do("set Sound 0.5");
			game.Do("set Sensitivity 1");
			Assert.Contains("MenuMusic (volume 0.40)", game.Screen);
			Assert.Contains("JungleAmbience (volume 0.50)", game.Screen);
			game.Do("tap NextTab");
			Assert.Contains("Leaderboard, GooglePlay, Achievements, Stats", game.Screen);
			game.Do("tap PrevTab");
			game.Do("tap Credits");
			Assert.Equal("Credits", game.State);
			game.Do("tap Back");
			Assert.Equal("Options", game.State);
			game.Do("tap Back");
			Assert.Equal("MainMenu", game.State);
			game.Do("quit");

			game.Start().ToMenu();
			Assert.Contains("MenuMusic (volume 0.40)", game.Screen);
			game.Do("tap Options");
			Assert.Contains("Music =0.40, Sound =0.50, Sensitivity =1.00", game.Screen);
			game.Do("tap Back");
			game.Play();
			game.Do("wait 0.7");
			Assert.Contains("lane 1", game.Do("swipe left"));
		}

		// The swipe length follows the setting, for the character that runs now.
		[Fact]
		public void TheSensitivityIsTheSwipeLengthOfTheRunningCharacter()
		{
			Game game = Menu();
			game.Play();
			game.Do("wait 0.7");
			Assert.Contains("lane 0", game.Do("swipe left"));
			game.Do("tap Pause");
			game.Do("tap Options");
			game.Do("set Sensitivity 0.9");
			game.Do("tap Back");
			game.Do("tap Resume");
			game.Do("wait 3");
			Assert.Contains("lane 0", game.Do("swipe right"));
		}

		// A row shows name, description by level, price and level bars; buying with enough
		// fruits raises the level, takes the price and is saved; too few fruits or the maximum say so;
		// the badges count what can be bought.
		[Fact]
		public void TheShopSellsUpgradesAndBonuses()
		{
			Game game = Menu("coins", "1200", "Upgr9", "5");
			Assert.Equal("13", game.Label("Options/Buyable/Count"));
			game.Do("tap Options");
			game.Do("tap NextTab");
			game.Do("tap NextTab");
			Assert.Equal("The magnet lasts 5 s", game.Label("00003/Description"));
			Assert.Equal("500", game.Label("00003/Price"));
			Assert.Equal("Max", game.Label("00009/Price"));
			game.Do("tap 00003/Buy");
			Assert.Equal("The magnet lasts 7 s", game.Label("00003/Description"));
			Assert.Equal("1,000", game.Label("00003/Price"));
			Assert.Contains("Full1(level_full)", game.Screen);
			Assert.Equal("700", game.Label("FruitWidget/Count"));
			Assert.Equal(1, PlayerPrefs.GetInt("Upgr3"));
			game.Do("tap 00003/Buy");
			Assert.Contains("message: You need 300 more fruits", game.Screen);
			game.Do("tap OK");
			game.Do("tap 00009/Buy");
			Assert.Contains("message: This upgrade is at its highest level.", game.Screen);
			game.Do("tap OK");
			game.Do("tap NextTab");
			game.Do("tap 00003/Buy");
			Assert.Equal("1", game.Label("00003/Owned"));
			Assert.Equal("550", game.Label("FruitWidget/Count"));
			Assert.Equal(1, PlayerPrefs.GetInt("Bonus3"));
			game.NoErrors();
		}

		// Next character and next environment change the names shown; the choice is prepared
		// for the next run and remembered by the next start.
		[Fact]
		public void TheChosenCharacterAndEnvironmentAreRemembered()
		{
			Game game = Menu();
			Assert.Equal("Runner", game.Label("Panel/Character"));
			Assert.DoesNotContain("CharacterLocked", game.Screen);
			game.Do("tap CharNext");
			Assert.Contains("runner: Climber Selection", game.Screen);
			game.Do("wait 0.5");
			Assert.Equal("Climber", game.Label("Panel/Character"));
			game.Do("tap EnvNext");
			game.Do("tap EnvNext");
			Assert.Equal("Savannah", game.Label("Panel/Environment"));
			Assert.Contains("EnvironmentPicture(env_savannah)", game.Screen);
			game.Do("tap Options");
			game.Do("quit");

			game.Start().ToMenu();
			Assert.Equal("Climber", game.Label("Panel/Character"));
			Assert.Equal("Savannah", game.Label("Panel/Environment"));
			game.Play();
			game.Autopilot(5f);
			Assert.Contains("runner: Climber", game.Runner);
			Assert.Contains("in Savannah", game.Runner);
			game.NoErrors();
		}

		// A fall completes the first Loser tier, which raises the multiplier; signed in,
		// the achievements screen lists every achievement, achieved ones with their achieved text;
		// the stats show the bests and totals.
		[Fact]
		public void AchievementsRaiseTheMultiplierAndTheScreensListThemAndTheStats()
		{
			Game game = Game.AtMenu(16).Play().UntilResults();
			Assert.Equal("1.2x", game.Label("Results/Multiplier"));
			game.Do("wait 2");
			int fruits = game.Number("Results/Fruits"), distance = game.Number("Results/Distance");
			game.Do("tap No");
			game.Do("tap Home");
			game.Do("tap Options");
			game.Do("tap NextTab");
			game.Do("tap GooglePlay");
			game.Do("tap Achievements");
			Assert.Equal("Fell 1 times", game.Label("Loser/Description") ?? game.Label("00020/Description"));
			Assert.Equal("Fall 10 times (faded)", game.Label("00021/Description"));
			Assert.Equal("Loser II (faded)", game.Label("00021/Title"));
			Assert.Equal(52, game.Screen.Split(new[] { "/Title: " }, System.StringSplitOptions.None).Length - 1);
			game.Do("tap Back");
			game.Do("tap Stats");
			Assert.Equal(fruits, game.Number("Stats/BestFruits"));
			Assert.InRange(game.Number("Stats/BestDistance"), distance, distance + 1);
			Assert.Equal(fruits, game.Number("Stats/TotalFruits"));
			game.NoErrors();
		}

		// On a German device numbers are grouped the German way, the table's English stands in
		// for German, and the Latin fonts are used; a Russian device gets the Cyrillic fonts.
		[Fact]
		public void TheDevicesLanguagePicksNumbersFontsAndTexts()
		{
			string lang = System.Environment.GetEnvironmentVariable("LC_ALL");
			try
			{
				System.Environment.SetEnvironmentVariable("LC_ALL", "de_DE.UTF-8");
				Game game = Menu("coins", "1200");
				game.Do("tap Options");
				game.Do("tap NextTab");
				game.Do("tap NextTab");
				Assert.Equal("1.200", game.Label("FruitWidget/Count"));
				Assert.Contains("labels (in the Latin font)", game.Screen);
				Assert.Equal("The magnet lasts 5 s", game.Label("00003/Description"));
				System.Environment.SetEnvironmentVariable("LC_ALL", "ru_RU.UTF-8");
				game = Menu("coins", "1200");
				Assert.Contains("labels (in the Cyrillic font)", game.Screen);
			}
			finally
			{
				System.Environment.SetEnvironmentVariable("LC_ALL", lang);
			}
		}

		// The menu music fades out for the run's music and back; the ambience is the
		// environment's; the runner's sounds play at the sound volume.
		[Fact]
		public void MusicAndSoundsFollowTheGameAndTheVolumes()
		{
			Game game = Menu();
			game.Do("tap Options");
			game.Do("set Sound 0.6");
			game.Do("tap Back");
			Assert.Contains("MenuMusic (volume 1.00)", game.Screen);
			game.Play();
			Assert.Contains("MenuMusic (volume 0.", game.Screen);
			game.Autopilot(2.5f);
			Assert.Contains("InGameMusic (volume 1.00)", game.Screen);
			Assert.Contains("JungleAmbience (volume 0.60)", game.Screen);
			Input.QueueSwipe(new Vector2(640f, 360f), new Vector2(-120f, 0f));
			Host.Run(0.1f);
			Assert.True(game.Screen.Contains("Whoosh (volume 0.60)"), game.Screen);
			game.UntilResults();
			game.Do("wait 3");
			Assert.Contains("MenuMusic (volume 1.00)", game.Screen);
			Assert.DoesNotContain("InGameMusic", game.Screen);
		}
	}
}
