using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class StartUpTests
	{
		// The expansion-file loader fetches the missing file, loads the game scene, the splash
		// gives way to the main menu with its version and music; a second start finds the file.
		[Fact]
		public void LoaderFetchesTheExpansionFileThenTheMenuShowsAndASecondStartFindsIt()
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

			game.Do("quit");

			game.Start("LoaderD");
			Host.Run(1.5f);
			Assert.Equal("GameScene", Host.loadedLevelName);
			game.NoErrors();
		}
	}
}
