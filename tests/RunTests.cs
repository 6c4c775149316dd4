using UnityEngine;
using Xunit;

namespace Tests
{
	// The run, from the main menu to the results screen (seeds pick tracks that suit each test).
	public class RunTests
	{
		// Play and the comic start the run; the runner moves on along new segments, speeding up,
		// and the HUD counts distance, score and fruits.
		[Fact]
		public void PlayRunsAlongTheTrackAndTheHudCountsUp()
		{
			Game game = Game.AtMenu(16).Play();
			game.Do("wait 1");
			int distance = game.Number("Top/Distance"), score = game.Number("Top/Score");
			Assert.Contains("on JungleHole", game.Runner);
			game.Do("wait 0.3");
			Assert.True(game.Number("Top/Distance") > distance + 4);
			Assert.True(game.Number("Top/Score") > score);
			Assert.True(game.Number("Top/Fruits") > 0);
			Assert.Equal("x1.1", game.Label("Top/Multiplier"));
			Assert.True(GameDirector.instance.mainCharacterController.speed > 20f);
			Assert.False(WorldDirector.instance.startingSegment.gameObject.activeSelf);
			game.NoErrors();
		}

		// Swipes change lane (never past the outer lanes), jump and slide; arrow keys steer too.
		[Fact]
		public void SwipesAndArrowKeysSteerTheRunner()
		{
			Game game = Game.AtMenu(5).Play();
			game.Do("wait 0.7");
			Assert.Contains("lane 0", game.Do("swipe left"));
			Assert.Contains("lane 0", game.Do("swipe left"));
			game.Do("swipe right");
			Assert.Contains("lane 2", game.Do("swipe right"));
			Assert.Contains("lane 1", game.Do("key LeftArrow"));
			// Some platforms number even a lone finger 5 or more.
			Input.QueueSwipe(new Vector2(Screen.width / 2f, Screen.height / 2f), new Vector2(0f, Start.Player.SwipePixels), 5);
			Assert.Contains("Jump", game.Do("wait 0.5"));
			Assert.Contains("Runner Slide", game.Do("swipe down"));
			Assert.Equal(5, GameDirector.instance.mainCharacterController.currentLanesChanged);
			game.NoErrors();
		}

		// Running into a hole ends the run; the results count up to the run's figures, the best
		// badges light, the bests and totals are saved once, also when the fruit store returns to the
		// results, and the shop hint shows once.
		[Fact]
		public void FallingEndsTheRunOnTheResultsWithTheBestsSaved()
		{
			Game game = Game.AtMenu(16, false, "coins", "1000", "loseCount", "9").Play();
			game.Do("wait 3");
			Assert.Equal("Results", game.State);
			Assert.Contains("Runner Fall", game.Runner);
			Assert.Contains("enough fruits to buy", game.Screen);
			game.Do("wait 2");
			int distance = game.Number("Results/Distance");
			Assert.InRange(distance, 40, 45);
			Assert.Equal("1.3x", game.Label("Results/Multiplier"));
			Assert.Equal(game.Number("Results/Score"), PlayerPrefs.GetInt("bestScore"));
			Assert.InRange(PlayerPrefs.GetInt("bestDistance"), distance, distance + 1);
			Assert.Equal(game.Number("Results/Fruits"), PlayerPrefs.GetInt("bestCoins"));
			Assert.Equal(1000 + game.Number("Results/Fruits"), PlayerPrefs.GetInt("coins"));
			Assert.Contains("BestScoreBadge", game.Screen);
			game.Do("tap OK");
			game.Do("tap Plus");
			game.Do("tap Back");
			Assert.Equal("0 m", game.Label("Results/BestDistance"));
			Assert.InRange(PlayerPrefs.GetFloat("totalDistance"), distance, distance + 1);
			game.NoErrors();
		}

		// Continue pays the revive price and the run goes on; the next revive costs twice as much
		// and without the fruits a message tells how many are missing; after the countdown nothing.
		[Fact]
		public void ContinuePaysTheRisingRevivePriceWhileTheCountdownRuns()
		{
			Game game = Game.AtMenu(16, false, "coins", "300").Play();
			game.Do("wait 3");
			int price = game.Number("Results/GetUp");
			game.Do("tap Continue");
			Assert.Equal(300 + game.Number("Top/Fruits") - price, PlayerPrefs.GetInt("coins"));
			Assert.Equal("InGame", game.State);
			game.Do("wait 2");
			Assert.DoesNotContain("down", game.Runner);
			game.Do("wait 7.5");
			Assert.Equal("Results", game.State);
			int second = game.Number("Results/GetUp");
			Assert.True(second >= 2 * price);
			game.Do("tap Continue");
			Assert.Contains("You need " + (second - GameData.instance.coins) + " more fruits", game.Screen);
			game.Do("tap OK");
			game.Do("wait 5");
			Assert.Contains("Continue (disabled)", game.Screen);
			game.Do("tap Continue");
			Assert.Equal("Results", game.State);
			game.NoErrors();
		}

		// Pause stops the game; Resume counts down and goes on; options from the pause show the
		// tutorial check box; going to the background pauses; Exit asks and saves the stats.
		[Fact]
		public void PauseResumesAfterItsCountdownAndExitSavesTheStats()
		{
			Game game = Game.AtMenu(5).Play();
			game.Do("wait 1");
			int distance = game.Number("Top/Distance");
			game.Do("tap Pause");
			Assert.Equal("Pause", game.State);
			game.Do("wait 2");
			Assert.Equal(0f, Time.timeScale);
			game.Do("tap Options");
			Assert.Contains("Tutorial [ ]", game.Screen);
			game.Do("tap Back");
			game.Do("tap Resume");
			Assert.Equal("3", game.Label("ResumeCountdown/Countdown"));
			game.Do("wait 2");
			Assert.Equal("1", game.Label("ResumeCountdown/Countdown"));
			game.Do("wait 1.5");
			Assert.Equal("InGame", game.State);
			Assert.True(game.Number("Top/Distance") > distance);
			game.Do("pause");
			game.Do("resume");
			Assert.Equal("Pause", game.State);
			game.Do("tap Exit");
			Assert.Contains("confirm: Leave this run", game.Screen);
			game.Do("tap Yes");
			Assert.Equal("MainMenu", game.State);
			Assert.True(PlayerPrefs.GetFloat("totalDistance") > distance);
			Assert.Equal(PlayerPrefs.GetFloat("totalDistance"), PlayerPrefs.GetFloat("distanceTraveled"));
			game.NoErrors();
		}

		// The first run's tutorial freezes the game at its trigger and waits for the asked swipe,
		// also after a pause, which the runner then makes; the tutorial is marked done.
		[Fact]
		public void TheFirstRunsTutorialWaitsForTheAskedSwipe()
		{
			Game game = Game.AtMenu(1, false, "tutorialDone", "0").Play();
			game.Do("wait 2");
			Assert.Equal("Swipe up to jump", game.Label("Tutorial/Text"));
			string frozen = game.Runner;
			game.Do("swipe left");
			Assert.Equal(frozen, game.Runner);
			game.Do("pause");
			game.Do("resume");
			game.Do("tap Resume");
			game.Do("wait 4");
			Assert.Equal("Swipe up to jump", game.Label("Tutorial/Text"));
			Assert.Contains("Jump", game.Do("swipe up"));
			Assert.Null(game.Label("Tutorial/Text"));
			game.Do("wait 1.5");
			Assert.Equal("Swipe down to slide", game.Label("Tutorial/Text"));
			Assert.Equal(1, GameData.instance.tutorialDone);
			game.NoErrors();
		}
	}
}
