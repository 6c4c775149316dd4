using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class StartUpTests
	{
		// J1: the expansion-file loader fetches the missing file, loads the game scene, the splash
		// gives way to the main menu with its version and music; a second start finds the first's
		// saved settings.
		[Fact]
		public void LoaderFetchesTheExpansionFileThenTheMenuShowsAndASecondStartFindsTheSavedVolume()
		{
			Game game = new Game().Start("LoaderD");
			Assert.Equal("LoaderD", Host.loadedLevelName);
			Host.Run(1.5f);
			Assert.Equal("GameScene", Host.loadedLevelName);
			Assert.Equal("InitialLoading", UIManager.instance.currentState.name);
			Host.Run(2f);
			Assert.True(File.Exists(Path.Combine(game.folder, "obb", "main.1.obb")));
			game.Do("tap OK");
			string screen = game.Screen;
			Assert.Contains("MainMenu/Panel/Version: v 1.0", screen);
			Assert.Contains("buttons: Play", screen);
			Assert.Contains("MenuMusic (volume 1.00)", screen);
			Assert.Contains("interstitial: Startup", ChartboostSDK.Chartboost.asked);

			game.Do("tap Options");
			game.Do("set Music 0.3");
			game.Do("tap Back");
			game.Do("quit");

			game.Start("LoaderD");
			Host.Run(3f);
			Assert.Equal("GameScene", Host.loadedLevelName);
			Assert.Contains("MenuMusic (volume 0.30)", game.Screen);
			game.NoErrors();
		}
	}
}
