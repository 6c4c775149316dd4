using UnityEngine;
using Xunit;

namespace Tests
{
	// Sign-in, the leaderboard and the social tab, through the Play Games stand-in.
	public class SocialTests
	{
		static Game SocialTab(int seed = 1)
		{
			Game game = Game.AtMenu(seed);
			game.Do("tap Options");
			game.Do("tap NextTab");
			return game;
		}

		// The Google Play button signs in and out, the check mark following; the other buttons
		// open their screens. The service's licence check refuses, which the game tells at start.
		[Fact]
		public void TheGooglePlayButtonSignsInAndOutAndTheOthersOpenTheirScreens()
		{
			Game game = new Game().Start();
			Host.Run(2f);
			Assert.Contains("message: This copy of the game could not be verified with the store.", game.Screen);
			game = SocialTab();
			Assert.DoesNotContain("SignedIn(check)", game.Screen);
			game.Do("tap GooglePlay");
			Assert.Contains("SignedIn(check)", game.Screen);
			game.Do("tap GooglePlay");
			Assert.DoesNotContain("SignedIn(check)", game.Screen);
			game.Do("tap Stats");
			Assert.Equal("Stats", game.State);
			game.Do("tap Back");
			game.Do("tap Achievements");
			Assert.Equal("Achievements", game.State);
			game.Do("tap Back");
			game.Do("tap Leaderboard");
			Assert.Equal("Leaderboards", game.State);
			Assert.Contains("Leadreboardpressed", Apsalar.sent);
		}

		// The leaderboard signs in and lists the submitted score with its rank and the player's
		// name, marked as the player's own; the scopes reload it; past a page, next and previous.
		[Fact]
		public void TheLeaderboardListsTheSubmittedScoresRankedAndPages()
		{
			Game game = SocialTab(16);
			game.Do("tap GooglePlay");
			game.Do("tap Back");
			game.Play().UntilResults();
			game.Do("wait 2");
			int score = game.Number("Results/Score");
			game.Do("tap No");
			game.Do("tap Home");
			game.Do("tap Options");
			game.Do("tap Leaderboard");
			Assert.Equal("1 (green)", game.Label("00001/Rank"));
			Assert.Equal("Player (green)", game.Label("00001/Name"));
			Assert.Equal(score + " points (green)", game.Label("00001/Score"));
			game.Do("tap Daily");
			Assert.Contains("Daily [x], Weekly [ ], Overall [ ]", game.Screen);
			Assert.Equal(score + " points (green)", game.Label("00001/Score"));
			for (int i = 1; i <= 30; i++)
				PlayGameServices.submitScore(PluginsIDManager.instance.googlePlayLeaderboardID, i * 10);
			game.Do("tap Weekly");
			Assert.Equal("300 points (green)", game.Label("00001/Score"));
			Assert.Equal("Next", game.Label("00027/Caption"));
			game.Do("tap 00027");
			Assert.Equal("Previous", game.Label("00001/Caption"));
			Assert.Null(game.Label("00047/Caption"));
			game.NoErrors();
		}
	}
}
