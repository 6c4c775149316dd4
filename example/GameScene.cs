// The game scene, as the editor would have saved it: the camera rig, the pool, the managers with
// the game's settings as plain values (upgrades with their price and duration tables, bonuses,
// achievements with their thresholds, store items), the world and its environments, the runners
// and the screens. Objects wake in the order they are made here.
using System.Collections.Generic;
using UnityEngine;

namespace Start
{
	static class GameScene
	{
		/// <summary>
		/// Builds the whole scene in one pass. options.cheats only turns on the cheat keys of the
		/// runners' effect components.
		/// </summary>
		public static void Build(StartOptions options)
		{
			// One Sounds instance feeds the characters, the world, the director and the impact
			// table.
			Sounds sounds = new Sounds();

			// Start.Build is spelled out because this method's own name, Build, would otherwise
			// hide the class.
			GameObject rig = Start.Build.Obj("CameraRig");
			FollowCharacterSpline follow = rig.Add<FollowCharacterSpline>();
			// The pivot rides under the rig at (0, 3, −6). The camera is made at the same offset
			// but with no parent, and the (Transform)null cast picks the Transform overload.
			MainCameraManager cameraManager = Start.Build.Obj("CameraPivot", rig, 0f, 3f, -6f).Add<MainCameraManager>();
			GameObject cameraObject = Start.Build.Obj("Main Camera", (Transform)null, 0f, 3f, -6f);
			cameraObject.tag = "MainCamera";
			cameraObject.Add<Camera>();
			CameraManager gameCamera = cameraObject.Add<CameraManager>();
			gameCamera.followCharacterSpline = follow;
			gameCamera.startingLerpSpeed = 2f;
			// A looping AudioSource on the camera object.
			AudioSource ambience = cameraObject.Add<AudioSource>();
			ambience.loop = true;
			cameraManager.mainCamera = gameCamera;
			// Rises from 0 to 1 at time 0.5 and falls back to 0 at time 1.
			cameraManager.bouncingCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));

			// The pool's elements are filled in further down, once Track exists.
			GameObjectPool pool = Start.Build.Obj("GameObjectPool").Add<GameObjectPool>();

			// The UI is built before the managers, so its fonts already exist when FontSwapper is
			// set up.
			Interface ui = new Interface();

			GameObject managers = Start.Build.Obj("Managers");
			managers.Add<VersionNumber>().versionNumberString = "1.0";
			PluginsIDManager ids = managers.Add<PluginsIDManager>();
			ids.googlePlayLeaderboardID = "leaderboard_best_score";
			ids.gameCenterLeaderboardID = "best_score";
			ids.googlePlayApplicationID = "000000000000";
			FontSwapper fontSwapper = managers.Add<FontSwapper>();
			// prefabRefs names the fonts the labels were built with, under an empty language ID.
			// fonts holds the per-language sets Interface made.
			fontSwapper.prefabRefs = new FontForLanguage { languageID = string.Empty, defaultLabels = ui.defaultFont, glow = ui.glowFont, headers = ui.headersFont };
			fontSwapper.fonts = ui.fonts.ToArray();
			Lang lang = managers.Add<Lang>();
			managers.Add<PowerUpManager>();

			Track track = new Track();
			MaterialImpactManager impacts = managers.Add<MaterialImpactManager>();
			impacts.waterMaterial = track.water;
			// One entry per physic material, all with the same step, landing and slide clips;
			// waterMaterial also points at the water material.
			impacts.materials = new[] { Impact(track.grass, sounds), Impact(track.wood, sounds), Impact(track.sand, sounds), Impact(track.water, sounds) };
			managers.Add<StoreManager>().storeItemInfos = Store.Items();
			managers.Add<GameUnlocker>();
			managers.Add<SocialManager>().achievementInfos = AchievementTable.Infos();
			// ToArray copies, so later changes to track.pool do not reach the pool.
			pool.poolElements = track.pool.ToArray();

			InGameQualityManager quality = Start.Build.Obj("InGameQualityManager").Add<InGameQualityManager>();
			// Memory thresholds are 256 and 1024, and both quality levels get the same three
			// environments.
			quality.lowGfxMemory = 256;
			quality.lowSystemMemory = 1024;
			quality.fullEnvironments = new[] { track.branches, track.jungle, track.savannah };
			quality.lowMemoryEnvironments = new[] { track.branches, track.jungle, track.savannah };

			WorldDirector world = Start.Build.Obj("WorldDirector").Add<WorldDirector>();
			// Cloned so that WorldDirector's array is a copy and cannot change the static
			// Track.Lanes.
			world.lanesOffsets = (float[])Track.Lanes.Clone();
			// Eight segments stay visible, with straight runs of 3 to 4 segments;
			// startingEnvironment is an index, here 1.
			world.visibleSegments = 8;
			world.minStraightSegments = 3;
			world.maxStraightSegments = 4;
			world.startingEnvironment = 1;
			world.startingSegmentPrefab = track.startingSegment;
			world.gameCamera = cameraObject.GetComponent<Camera>();
			world.environmentsSounds = sounds.ambience;

			CoinManager coins = Start.Build.Obj("CoinManager").Add<CoinManager>();
			// Fetched, not added: CoinManager must already carry a MegaShapeFollow, as the runners
			// do.
			coins.GetComponent<MegaShapeFollow>().Targets.Add(new MegaPathTarget());
			coins.rareCoins = track.rareCoins.ToArray();
			coins.basicCoinPrefab = track.mango;
			coins.bonusPrefabs = track.powerUps.ToArray();
			coins.coinDistance = 2f;
			coins.coinHeight = 1f;

			GameObject gameDataObject = Start.Build.Obj("GameData");
			GameData gameData = gameDataObject.Add<GameData>();
			gameData.langManager = lang;
			// Upgrades must come first, because Bonuses looks up its upgrades by UpgradeTypes
			// index in this array.
			gameData.upgrades = Shop.Upgrades(gameDataObject);
			gameData.bonuses = Shop.Bonuses(gameDataObject, gameData.upgrades);

			Characters characters = new Characters(sounds);
			// Set on the prefabs, so every runner instantiated from them has the cheat keys.
			if (options.cheats)
			{
				foreach (GameObject c in characters.prefabs)
				{
					c.GetComponent<MainCharacterPowerUpEffects>().useCheatKeys = true;
					c.GetComponent<MainCharacterBonusEffects>().useCheatKeys = true;
				}
			}
			GameDirector director = Start.Build.Obj("GameDirector").Add<GameDirector>();
			director.characters = characters.prefabs;
			// These names line up with characters.prefabs by index.
			director.charactersStr = new[] { "Runner", "Climber" };
			director.followCharacterSpline = follow;
			director.skyDome = Start.Build.Obj("SkyDome").Add<SkyDome>();
			director.menuMusic = sounds.menuMusic;
			director.inGameMusic = sounds.inGameMusic;
			director.hitSounds = new[] { sounds.hit };
			director.tripSounds = new[] { sounds.trip };
			director.splashSounds = new[] { sounds.splash };
		}

		/// <summary>
		/// A physic material named X gets a footstep particle material named XDust.
		/// </summary>
		static MaterialImpactManager.MaterialImpact Impact(PhysicMaterial material, Sounds sounds)
		{
			return new MaterialImpactManager.MaterialImpact
			{
				physicMaterial = material,
				playerFootstepSounds = new[] { sounds.step },
				playerLandingSounds = new[] { sounds.land },
				playerSlideSounds = new[] { sounds.slide },
				playerFootstepParticleMaterial = new[] { new Material(material.name + "Dust") },
			};
		}
	}

	// The upgrades in UpgradeTypes order and the bonuses in BonusTypes order, with their tables.
	static class Shop
	{
		/// <summary>
		/// One price per level for the five levels. Each upgrade gets its own clone, so editing one
		/// upgrade's prices leaves the others alone.
		/// </summary>
		static readonly float[] Prices = { 500f, 1000f, 2000f, 4000f, 8000f };

		/// <summary>
		/// Derives every ID from id. For example, "shield" gives upgrade_shield,
		/// upgrade_shield_desc, icon_shield and the event Upgradeshield.
		/// </summary>
		static T Upgrade<T>(Transform parent, string id) where T : Upgrade
		{
			T u = Start.Build.Obj(id, parent).Add<T>();
			u.nameID = "upgrade_" + id;
			u.descriptionID = "upgrade_" + id + "_desc";
			u.iconNameID = "icon_" + id;
			u.prices = (float[])Prices.Clone();
			u.maxLevel = 5;
			u.apSalarEventID = "Upgrade" + id;
			return u;
		}

		public static Upgrade[] Upgrades(GameObject gameData)
		{
			Transform parent = Start.Build.Obj("Upgrades", gameData).transform;
			NewFruitsUpgrade newFruits = Upgrade<NewFruitsUpgrade>(parent, "newfruits");
			// Six entries, for levels 0 to 5. Level 0 gives {10, 5, 3, 1, 0}, and level 3 gives
			// {16, 11, 6, 4, 1.5}.
			newFruits.probabilities = new NewFruitsUpgrade.Prob[6];
			for (int level = 0; level <= 5; level++)
				newFruits.probabilities[level] = new NewFruitsUpgrade.Prob { probability = new[] { 10f + level * 2f, 5f + level * 2f, 3f + level, 1f + level, level * 0.5f } };
			ShieldDurationUpgrade shield = Upgrade<ShieldDurationUpgrade>(parent, "shield");
			// Duration tables have six entries, for levels 0 to 5, with 0 at level 0. Burst rises
			// by 1 per level; the others rise by 2.
			shield.durations = new[] { 0f, 2f, 4f, 6f, 8f, 10f };
			MangoSaladDurationUpgrade mangoSalad = Upgrade<MangoSaladDurationUpgrade>(parent, "mangosalad");
			mangoSalad.durations = new[] { 0f, 2f, 4f, 6f, 8f, 10f };
			MagnetDurationUpgrade magnet = Upgrade<MagnetDurationUpgrade>(parent, "magnet");
			magnet.durations = new[] { 0f, 2f, 4f, 6f, 8f, 10f };
			BurstDurationUpgrade burst = Upgrade<BurstDurationUpgrade>(parent, "burst");
			burst.durations = new[] { 0f, 1f, 2f, 3f, 4f, 5f };
			SuperRollingUpgrade rolling = Upgrade<SuperRollingUpgrade>(parent, "superrolling");
			rolling.distanceBonus = new[] { 0f, 100f, 200f, 300f, 400f, 500f };
			PowerUpsProbabilityUpgrade powerUps = Upgrade<PowerUpsProbabilityUpgrade>(parent, "powerups");
			// Falls from 20 at level 0 to 5 at level 5.
			powerUps.probabilities = new[] { 20f, 17f, 14f, 11f, 8f, 5f };
			ExtraLifeDiscountUpgrade extraLife = Upgrade<ExtraLifeDiscountUpgrade>(parent, "extralifediscount");
			extraLife.discountsPercentage = new[] { 0f, 10f, 20f, 30f, 40f, 50f };
			RollingStartDiscountUpgrade rollingDiscount = Upgrade<RollingStartDiscountUpgrade>(parent, "rollingdiscount");
			rollingDiscount.discountsPercentage = new[] { 0f, 10f, 20f, 30f, 40f, 50f };
			FruitsDistancesUpgrade distances = Upgrade<FruitsDistancesUpgrade>(parent, "fruitdistances");
			// Level 0 gives {0, 200, 500, 1000, 2000} and level 5 gives {0, 50, 150, 250, 500}, so
			// every distance after the first shrinks as the level rises.
			distances.probabilities = new FruitsDistancesUpgrade.Dist[6];
			for (int level = 0; level <= 5; level++)
				distances.probabilities[level] = new FruitsDistancesUpgrade.Dist { distance = new[] { 0f, 200f - level * 30f, 500f - level * 70f, 1000f - level * 150f, 2000f - level * 300f } };
			// This order must match UpgradeTypes, because Bonuses casts
			// upgrades[(int)UpgradeTypes.X] to a concrete type, and a mismatch throws
			// InvalidCastException. For example, (int)UpgradeTypes.BananaSplitDuration must be 2,
			// the mango salad slot.
			return new Upgrade[] { newFruits, shield, mangoSalad, magnet, burst, rolling, powerUps, extraLife, rollingDiscount, distances };
		}

		/// <summary>
		/// Same ID scheme as Upgrade, with a bonus_ prefix; priceID takes the price itself and
		/// maxPermitted the cap.
		/// </summary>
		static T Bonus<T>(Transform parent, string id, float price, int max) where T : Bonus
		{
			T b = Start.Build.Obj(id, parent).Add<T>();
			b.nameID = "bonus_" + id;
			b.descriptionID = "bonus_" + id + "_desc";
			b.iconNameID = "icon_" + id;
			b.priceID = price;
			b.maxPermitted = max;
			b.apSalarEventID = "Bonus" + id;
			return b;
		}

		public static Bonus[] Bonuses(GameObject gameData, Upgrade[] upgrades)
		{
			Transform parent = Start.Build.Obj("Bonuses", gameData).transform;
			// Rolling start costs 250, with at most 5 held, and covers distance 500 at speed
			// multiplier 3. It is tied to the super rolling and rolling discount upgrades.
			RollingStartBonus rolling = Bonus<RollingStartBonus>(parent, "rollingstart", 250f, 5);
			rolling.distance = 500f;
			rolling.speedMultiplier = 3f;
			rolling.distanceUpgrade = (SuperRollingUpgrade)upgrades[(int)UpgradeTypes.SuperRolling];
			rolling.discountUpgrade = (RollingStartDiscountUpgrade)upgrades[(int)UpgradeTypes.RollingStartDiscount];
			// Extra life costs 300 in the shop and 150 in game, with at most 3 held.
			ExtraLifeBonus extraLife = Bonus<ExtraLifeBonus>(parent, "extralife", 300f, 3);
			extraLife.inGamePrice = 150f;
			extraLife.discountUpgrade = (ExtraLifeDiscountUpgrade)upgrades[(int)UpgradeTypes.ExtraLifeDiscount];
			MangoSaladBonus mangoSalad = Bonus<MangoSaladBonus>(parent, "mangosalad", 200f, 5);
			mangoSalad.duration = 10f;
			mangoSalad.durationUpgrade = (MangoSaladDurationUpgrade)upgrades[(int)UpgradeTypes.BananaSplitDuration];
			SlowMotionBonus slowMotion = Bonus<SlowMotionBonus>(parent, "slowmotion", 150f, 5);
			slowMotion.duration = 5f;
			return new Bonus[] { rolling, extraLife, mangoSalad, slowMotion };
		}
	}

	// The store's items: fruit packs bought with money and the unlocks.
	static class Store
	{
		/// <summary>
		/// Pack("medium", 15000, 20) gives localID fruits_medium, nameID store_fruits_medium, 15000
		/// coins and discount 20. Every pack shares one description and allows 1000 owned.
		/// </summary>
		public static StoreItemInfo Pack(string id, int coins, int discount)
		{
			return new StoreItemInfo { localID = "fruits_" + id, googleStoreID = "com.example.runner.fruits_" + id, appleStoreID = string.Empty, nameID = "store_fruits_" + id, descriptionID = "store_fruits_desc", iconNameID = "icon_fruits_" + id, maxOwnable = 1000, apSalarEventID = "Buy" + id, coinToAssignWhenPurchased = coins, discount = discount, unlockEnvironment = string.Empty };
		}

		/// <summary>
		/// An unlock can be owned once. all sets both unlock-all flags, and environment names a
		/// single environment or is empty.
		/// </summary>
		public static StoreItemInfo Unlock(string localID, string storeID, bool all, string environment)
		{
			return new StoreItemInfo { localID = localID, googleStoreID = "com.example.runner." + storeID, appleStoreID = string.Empty, nameID = "store_" + storeID, descriptionID = "store_" + storeID + "_desc", iconNameID = "icon_" + storeID, maxOwnable = 1, apSalarEventID = "Buy" + storeID, unlockAllCharacters = all, unlockAllEnvironments = all, unlockEnvironment = environment };
		}

		/// <summary>
		/// Three packs, then three unlocks. Catalogue prices these by position, and the unlock
		/// localIDs are the itemIDs of Interface's BuyUnlock rows.
		/// </summary>
		public static StoreItemInfo[] Items()
		{
			return new[]
			{
				Pack("small", 5000, 0), Pack("medium", 15000, 20), Pack("large", 50000, 40),
				Unlock("unlock#all", "unlock_all", true, string.Empty),
				Unlock("environment#branches", "unlock_branches", false, "branches"),
				Unlock("environment#savannah", "unlock_savannah", false, "savannah"),
			};
		}

		// What the Play Store sells: the same products with their store prices.
		public static PaymentPlayStore.Product[] Catalogue()
		{
			List<PaymentPlayStore.Product> products = new List<PaymentPlayStore.Product>();
			// One price per item, in Items order; index 3, unlock_all, gets $2.99. An item past
			// the sixth would have no price and would throw IndexOutOfRangeException.
			string[] prices = { "$0.99", "$1.99", "$4.99", "$2.99", "$0.99", "$0.99" };
			StoreItemInfo[] items = Items();
			for (int i = 0; i < items.Length; i++)
				products.Add(new PaymentPlayStore.Product(items[i].googleStoreID, prices[i], "USD"));
			return products.ToArray();
		}
	}

	// Every achievement AchievementData names, with its threshold and the multiplier it adds.
	static class AchievementTable
	{
		/// <summary>
		/// The first tier takes the group name, and later tiers add their number. Loyal with 2, 3,
		/// 5, 7 gives Loyal, Loyal2, Loyal3 and Loyal4, with numeric values "2", "3", "5" and "7".
		/// An empty threshold list adds nothing.
		/// </summary>
		static void Tiers(List<AchievementInfos> list, string group, params int[] thresholds)
		{
			for (int i = 0; i < thresholds.Length; i++)
			{
				string id = i == 0 ? group : group + (i + 1);
				list.Add(new AchievementInfos { localID = id, gameCenterID = "gc_" + id, googlePlayID = "gp_" + id, greeID = string.Empty, achievementGroup = group, numericValue = thresholds[i].ToString(), useGroupDescription = true, rewardValue = 0.1f });
			}
		}

		public static AchievementInfos[] Infos()
		{
			// The tiers come to 45 entries and the single achievements add 7, for 52 in all, each
			// with reward 0.1.
			List<AchievementInfos> list = new List<AchievementInfos>();
			Tiers(list, "Marathoner", 1000, 5000, 20000, 50000, 100000);
			Tiers(list, "PointCollector", 5000, 25000, 100000, 500000, 1000000);
			Tiers(list, "FruitJuice", 100, 500, 2000, 5000, 10000);
			Tiers(list, "RunTime", 10, 30, 60, 120, 300);
			Tiers(list, "Loser", 1, 10, 50, 100, 500);
			Tiers(list, "Resurrection", 1, 10, 50);
			Tiers(list, "Sprinter", 1, 10, 50);
			Tiers(list, "MilkShake", 50, 100, 200, 300, 500);
			Tiers(list, "Runner", 1, 2, 3, 5, 10);
			Tiers(list, "Loyal", 2, 3, 5, 7);
			// Ungrouped, with an empty numeric value and no group description.
			foreach (string id in new[] { "IntoTheNet", "SlowMotion", "MangoSalad", "Upgrade", "UpgradeCollector", "TotalUpgrade", "AllCharacters" })
				list.Add(new AchievementInfos { localID = id, gameCenterID = "gc_" + id, googlePlayID = "gp_" + id, greeID = string.Empty, numericValue = string.Empty, rewardValue = 0.1f });
			return list.ToArray();
		}
	}
}
