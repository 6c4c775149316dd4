using PaymentPlayStore;
using UnityEngine;
using Xunit;

namespace Tests
{
	// Buying with money: the billing stand-in answers every purchase unpaid, unless a test pays.
	public class StoreTests
	{
		static Game Shop()
		{
			Game game = Game.AtMenu(1, false, "coins", "100");
			game.Do("tap Options");
			game.Do("tap NextTab");
			game.Do("tap NextTab");
			return game;
		}

		// The fruit widget's + lists the fruit packs with their store prices; a purchase is
		// answered unpaid, so no fruits come and the failure shows; Back returns to the shop.
		[Fact]
		public void FruitPacksAreListedAndAnUnpaidPurchaseAddsNothing()
		{
			Game game = Shop();
			game.Do("tap Plus");
			Assert.Equal("BuyFruits", game.State);
			game.Do("wait 0.5");
			Assert.Equal("Basket of fruits", game.Label("00002/Name"));
			Assert.Equal("5000 fruits", game.Label("00002/Description"));
			Assert.Equal("$0.99", game.Label("00002/Price"));
			Assert.Equal("40%", game.Label("00000/Discount/Amount"));
			Assert.DoesNotContain("Plus", game.Screen);
			game.Do("tap 00002/Buy");
			Assert.Contains("message: The payment was not completed. Nothing was bought.", game.Screen);
			game.Do("tap OK");
			Assert.Equal("100", game.Label("FruitWidget/Count"));
			game.Do("tap Back");
			Assert.Equal("Options", game.State);
			Assert.Equal(100, PlayerPrefs.GetInt("coins"));
			game.NoErrors();
		}

		// A store that does not answer: the screen gives up after its time-out and goes back.
		[Fact]
		public void TheStoreScreenTimesOutBackToWhereItCameFrom()
		{
			Game game = Shop();
			PlayStore.online = false;
			game.Do("tap Plus");
			Assert.Equal("BuyFruits", game.State);
			game.Do("wait 6.5");
			Assert.Equal("Options", game.State);
		}

		// A purchase the test itself pays: the fruits arrive through GameData's success path.
		[Fact]
		public void APaidPackAddsItsFruitsAndThanks()
		{
			Game game = Shop();
			game.Do("tap Plus");
			game.Do("wait 0.5");
			PlayStore.MarkPaid("com.example.runner.fruits_small");
			game.Do("tap 00002/Buy");
			Assert.Contains("message: Thank you for your purchase!", game.Screen);
			Assert.Equal(5100, PlayerPrefs.GetInt("coins"));
			game.Do("tap OK");
			Assert.Equal("Options", game.State);
			Assert.Equal("5,100", game.Label("FruitWidget/Count"));
		}

		static Game Locked()
		{
			Game game = Game.AtMenu();
			GameUnlocker.instance.ReLockEverything();
			game.Do("tap EnvNext");
			Assert.Contains("EnvironmentLocked(lock)", game.Screen);
			game.Do("tap Play");
			Assert.Equal("BuyUnlock", game.State);
			game.Do("wait 0.5");
			return game;
		}

		// A locked environment leads Play to the unlock screen, which lists the unlock items
		// with their prices, the chosen one first; an unpaid purchase unlocks nothing.
		[Fact]
		public void TheUnlockScreenListsItsItemsAndAnUnpaidPurchaseUnlocksNothing()
		{
			Game game = Locked();
			Assert.Equal("$2.99", game.Label("all/Price"));
			Assert.Equal("$0.99", game.Label("branches/Price"));
			Assert.Equal("$0.99", game.Label("savannah/Price"));
			game.Do("tap branches/Buy");
			Assert.Contains("message: The payment was not completed.", game.Screen);
			game.Do("tap OK");
			game.Do("tap Back");
			Assert.Equal("MainMenu", game.State);
			Assert.Contains("EnvironmentLocked(lock)", game.Screen);
			Assert.False(PlayerPrefs.HasKey("environment#branches"));
		}

		// Paid by the test, the unlock arrives: the environment is unlocked, chosen and saved.
		[Fact]
		public void APaidUnlockUnlocksTheEnvironment()
		{
			Game game = Locked();
			PlayStore.MarkPaid("com.example.runner.unlock_branches");
			game.Do("tap branches/Buy");
			Assert.Contains("message: Thank you for your purchase!", game.Screen);
			game.Do("tap OK");
			Assert.Equal("MainMenu", game.State);
			Assert.DoesNotContain("EnvironmentLocked", game.Screen);
			Assert.Equal("Branches", game.Label("Panel/Environment"));
			Assert.Equal(1, PlayerPrefs.GetInt("environment#branches"));
		}
	}
}
