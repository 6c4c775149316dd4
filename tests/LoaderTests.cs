using System.IO;
using ChartboostSDK;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The other loaders, ads and analytics, saved progress and the debug tools.
	public class LoaderTests
	{
		// The asynchronous loader, the direct one and the scene changer's button each bring up
		// the game scene and its menu.
		[Fact]
		public void EveryLoaderLoadsTheGameScene()
		{
			foreach (string scene in new[] { "Loader", "LoaderB" })
			{
				new Game().Start(scene).ToMenu();
				Assert.Equal("GameScene", Host.loadedLevelName);
			}
			Game changer = new Game().Start("SceneChanger");
			Assert.Contains("gui: button: CHANGE SCENE", changer.Screen);
			changer.Do("wait 1");
			Assert.Equal("SceneChanger", Host.loadedLevelName);
			changer.Do("tap CHANGE SCENE");
			changer.ToMenu();
		}

		// Interstitials at start-up, on coming home and at game over, more apps on its button;
		// the analytics events of the menus and the run.
		[Fact]
		public void AdsAndAnalyticsAreAskedForWhereTheGameDoes()
		{
			Game game = Game.AtMenu(16);
			game.Do("tap MoreApps");
			game.Play().UntilResults();
			game.Do("tap No");
			game.Do("tap Home");
			game.Do("tap Options");
			Assert.Equal(new[] { "interstitial: Startup", "more apps: Default", "interstitial: Game Over", "interstitial: Home Screen" }, Chartboost.asked);
			Assert.Equal(new[] { "Taptorun", "Endpressed", "Optionspressed" }, Apsalar.sent);
		}

		// Fruits, bests, totals, upgrades, bonuses, achievements and the chosen character and
		// environment come back on the next start (the settings: MenuTests).
		[Fact]
		public void SavedProgressComesBack()
		{
			Game game = Game.AtMenu(16, false, "coins", "1000");
			game.Play().UntilResults();
			game.Do("wait 2");
			int fruits = 1000 + game.Number("Results/Fruits"), best = game.Number("Results/Score");
			game.Do("tap No");
			game.Do("tap Home");
			game.Do("tap CharNext");
			game.Do("tap EnvNext");
			game.Do("tap Options");
			game.Do("tap NextTab");
			game.Do("tap GooglePlay");
			game.Do("tap NextTab");
			game.Do("tap 00001/Buy");
			game.Do("tap NextTab");
			game.Do("tap 00000/Buy");
			game.Do("quit");

			game.Start().ToMenu();
			Assert.Equal("Climber", game.Label("Panel/Character"));
			Assert.Equal("Branches", game.Label("Panel/Environment"));
			game.Do("tap Options");
			game.Do("tap NextTab");
			game.Do("tap Stats");
			Assert.Equal(best, game.Number("Stats/BestScore"));
			Assert.Equal(fruits - 1000, game.Number("Stats/TotalFruits"));
			game.Do("tap Back");
			game.Do("tap GooglePlay");
			game.Do("tap Achievements");
			Assert.Equal("Fell 1 times", game.Label("00020/Description"));
			game.Do("tap Back");
			game.Do("tap NextTab");
			Assert.Equal("The shield lasts 7 s", game.Label("00001/Description"));
			Assert.Equal((fruits - 750).ToString("N0", System.Globalization.CultureInfo.InvariantCulture), game.Label("FruitWidget/Count"));
			game.Do("tap NextTab");
			Assert.Equal("1", game.Label("00000/Owned"));
		}

		// The FPS label, the asset-bundle screen's load and unload steps, the environment load
		// screen, the memory log and the cheat keys.
		[Fact]
		public void TheDebugToolsWork()
		{
			Game game = new Game().Start("Debug");
			game.Do("wait 1");
			Assert.Equal("30.00 FPS", game.Label("Debug/FPS"));

			game = new Game().Start("AssetBundleTest");
			game.Do("tap LOAD WWW");
			game.Do("tap LOAD GAMEOBJECT");
			Assert.Contains(Host.sceneObjects, go => go.name == "Tree(Clone)");
			Assert.Contains("button: DESTROY GAMEOBJECTS", game.Screen);
			game.Do("tap DESTROY GAMEOBJECTS");
			Assert.DoesNotContain(Host.sceneObjects, go => go.name == "Tree(Clone)");
			game.Do("tap UNLOAD BUNDLE");
			game.Do("tap UNLOAD WWW");
			Assert.Contains("gui: label: usedHeapSize", game.Screen);
			Assert.Contains("button: LOAD WWW", game.Screen);

			game = new Game().Start("EnvironmentTest");
			Host.Step();
			GUI.QueueTap("JUNGLE AB");
			Host.Run(0.1f);
			Assert.Contains("label: LOADING...", game.Screen);
			game.Do("wait 1");
			Assert.Contains("button: JUNGLE AB", game.Screen);
			game.Do("tap SAVANA RES");
			Environment savannah = ((EnvironmentAssetBundleTest)Object.FindObjectOfType(typeof(EnvironmentAssetBundleTest))).savana;
			Assert.Equal("SavannahStraight", savannah.straightSegments[0].name);

			StringWriter log = new StringWriter();
			TextWriter error = System.Console.Error;
			System.Console.SetError(log);
			try
			{
				new Game().Start("Debug");
			}
			finally
			{
				System.Console.SetError(error);
			}
			Assert.Contains("gfx ram: 512, sys ram: 2048", log.ToString());

			game = Game.AtMenu(5, true).Play();
			game.Do("key B");
			Assert.Contains("icon_magnet_dark", game.Screen);
			game.Do("key H");
			Assert.Contains("speed 60.0", game.Runner);
			game.NoErrors();
		}
	}
}
