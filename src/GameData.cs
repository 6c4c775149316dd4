/*
 * Keeps the player's saved progress and settings in one scene singleton: coins, best and lifetime
 * stats, upgrade levels, bonus counts, volumes, control sensitivity and the selected character,
 * all stored in PlayerPrefs. Start picks up GameDirector, creates the achievement data, runs Load,
 * and then wires the store's success and failure callbacks. Load and anything that touches the
 * swipe detectors therefore need Start to have run first. Shop purchases and in-app purchase
 * handlers change coins and call Save right away, while RefreshStats changes values only in
 * memory. Score and its multiplier are computed from the current run's controller and from
 * completed achievements.
 */
using UnityEngine;
using System;
using LionStudios.Modules.Localization;

public class GameData : MonoBehaviour {
	public Lang langManager;

	public static string iconBackgroundPath = "ShopItems/Icons/ShopItemIcon";
	private static GameData _instance;
	/// <summary>
	/// Returns the cached instance and searches the scene only when nothing is cached; Awake
	/// overwrites the cache with itself. When no object exists, it logs an error and returns null
	/// rather than throwing.
	/// </summary>
	public static GameData instance {
		get {
			if(_instance == null) {
				_instance = GameObject.FindObjectOfType(typeof(GameData)) as GameData;
			}
			if(_instance == null) {
				Debug.LogError("Could not locate an GameData object");    			
			}
			return _instance;
		}
	}
	/// <summary>
	/// Checks only the cache, so it skips the scene search and the error log that the instance
	/// getter may trigger.
	/// </summary>
	public static bool ThereIsAnActiveInstance() {
		return (_instance != null && _instance.gameObject != null);
	}
	
	private AchievementData _achievementData;
	public int tutorialDone = 0; // 0 = first time; 1 = second time; 2 = yep
		
	void Awake() {
		_instance = this;
	}

	public enum ShopBuyResults {
		Ok,
		NoMoney,
		MaxReached
	};
	/// <summary>
	/// The price check is inclusive: with 500 coins and a price of 500 the unlock succeeds and
	/// leaves 0. Both the character selection and the general data are saved at once; on NoMoney
	/// nothing changes.
	/// </summary>
	public ShopBuyResults BuyUnlockCharacter(CharacterInfos cInfo) {
		if (cInfo.coinPrice <= coins) {
			Apsalar.SendEvent(cInfo.apSalarEvent);
			coins -= cInfo.coinPrice;
			cInfo.unlocked = true;
			SaveCharacters();
			Save();
			return ShopBuyResults.Ok;
		} else
			return ShopBuyResults.NoMoney;
	}



	public AchievementData achievementData {
		get {return _achievementData;}
	}


	private float _soundVolume = 1.0f;
	private float _musicVolume = 1.0f;
	public float soundVolume {
		get {return _soundVolume;}
		set {
			_soundVolume = value;
			AudioListener.volume = _soundVolume;
		}
	}
	public float musicVolume {
		get {return _musicVolume;}
		set {
			_musicVolume = value;
			Jukebox.SetVolume(_musicVolume);
		}
	}

	private float _controlSensivity = 0.375f;
	public float controlSensivity {
		get {return _controlSensivity;}
		set {
			{
				_controlSensivity = value;
				// Sensitivity in 0..1 maps linearly onto the swipe length between swipeMin and
				// swipeMax: the default 0.375 gives 0.1 + 0.4*0.375 = 0.25. The prefabs carry it to
				// the characters made later; the character already made gets it here too.
				float swipeLength = swipeMin + (swipeMax - swipeMin) * _controlSensivity;
				// Uses _gd, which Start assigns before it calls Load, so this setter needs Start
				// to have run.
				for (int i = 0; i < _gd.characters.Length; i++)
					_gd.characters[i].GetComponent<SwipeDetector>().swipeLength = swipeLength;
				if (_gd.mainCharacter != null)
					_gd.mainCharacter.GetComponent<SwipeDetector>().swipeLength = swipeLength;
			}
		}
	}
	public float swipeMax = 0.5f;
	public float swipeMin = 0.1f;

	private bool _initialized = false;
	public bool initialized {
		get {return _initialized;}
	}

	private GameDirector _gd;
	/// <summary>
	/// Order matters here: _gd must be set before Load because the sensitivity setter reads it, and
	/// the achievement data must exist before Load calls its Load. initialized turns true only
	/// after all of this.
	/// </summary>
	void Start() {
		_gd = GameDirector.instance;

		_achievementData = new AchievementData();
		this.Load();
		
		StoreManager.instance.purchasedSuccessCallback = this.PurchaseSuccedeed;
		StoreManager.instance.purchasedFailedCallback = this.PurchaseFailed;
		_achievementData.OnApplicationGainFocus(System.DateTime.Today);
		
		_initialized = true;
	}
	
	/// <summary>
	/// Runs with false when the app resumes; the null check covers a resume that comes before Start
	/// has created the achievement data.
	/// </summary>
	void OnApplicationPause(bool paused) {
		if(!paused && _achievementData != null) {
			_achievementData.OnApplicationGainFocus(System.DateTime.Today);
		}
	}
	
	public void CheatFruits() {
		_coins += 1000;
	}

	// floats mutipliers
	private float _scoreMult = 1.0f;

	// saveable
	private int _coins;
	private int _bestCoins = 0;
	private int _bestScore = 0;
	private int _bestDistance = 0;
	public float totalDistance = 0;
	private int _totalCoins = 0;
	private int _totalPowerUps = 0;
	private int _totalJumps = 0;
	private int _totalSlide = 0;
	private int _totalChangeLane = 0;

	public int bestScoreP;
	public int bestDistanceP;
	
	// bonuses and upgrades
	public Bonus[] bonuses = null;
	public Upgrade[] upgrades = null;

	/// <summary>
	/// Each key is deleted, then set, and PlayerPrefs.Save writes everything once at the end.
	/// Upgrade and bonus entries are keyed by array position, such as Upgr0 or Bonus2, so
	/// reordering those arrays changes which saved value each entry gets. The method also reads the
	/// post-game UI state, so UIManager must be reachable.
	/// </summary>
	public void Save() {

		PlayerPrefs.DeleteKey("tutorialDone");
		PlayerPrefs.SetInt("tutorialDone", tutorialDone);

		PlayerPrefs.DeleteKey("coins");
		PlayerPrefs.SetInt("coins", _coins);
		
		PlayerPrefs.DeleteKey("bestScore");
		PlayerPrefs.SetInt("bestScore", bestScore);
		PlayerPrefs.DeleteKey("bestCoins");
		PlayerPrefs.SetInt("bestCoins", _bestCoins);
		PlayerPrefs.DeleteKey("bestDistance");
		PlayerPrefs.SetInt("bestDistance", bestDistance);
		
		// totals
		PlayerPrefs.DeleteKey("totalCoins");
		PlayerPrefs.SetInt("totalCoins", _totalCoins);
		PlayerPrefs.DeleteKey("totalPowerUps");
		PlayerPrefs.SetInt("totalPowerUps", _totalPowerUps);
		PlayerPrefs.DeleteKey("totalDistance");
		PlayerPrefs.SetFloat("totalDistance", totalDistance);
		PlayerPrefs.DeleteKey("totalJumps");
		PlayerPrefs.SetInt("totalJumps", _totalJumps);
		PlayerPrefs.DeleteKey("totalSlide");
		PlayerPrefs.SetInt("totalSlide", _totalSlide);
		PlayerPrefs.DeleteKey("totalChangeLane");
		PlayerPrefs.SetInt("totalChangeLane", _totalChangeLane);
		
		// upgrades and bonuses
		for(int i = 0; i < upgrades.Length; i++) {
			PlayerPrefs.DeleteKey("Upgr"+i);
			PlayerPrefs.SetInt("Upgr"+i, upgrades[i].currentLevel);
		}
		for(int i = 0; i < bonuses.Length; i++) {
			PlayerPrefs.DeleteKey("Bonus"+i);
			PlayerPrefs.SetInt("Bonus"+i, bonuses[i].owned);
		}
		
		PlayerPrefs.DeleteKey("buyShown");
		int j = (UIManager.instance.postGameUIState.buyShown)?1:0;
		PlayerPrefs.SetInt("buyShown", j);

		PlayerPrefs.DeleteKey("tutorialDone");
		PlayerPrefs.SetInt("tutorialDone", tutorialDone);
		
		PlayerPrefs.DeleteKey("musicVolume");
		PlayerPrefs.SetFloat("musicVolume", _musicVolume);
		PlayerPrefs.DeleteKey("soundVolume");
		PlayerPrefs.SetFloat("soundVolume", _soundVolume);
		PlayerPrefs.DeleteKey("controlSensivity");
		PlayerPrefs.SetFloat("controlSensivity", _controlSensivity);		
		PlayerPrefs.Save();
		
	}
	
	
	/// <summary>
	/// Any absent key falls back to a default, so after ClearAll the data returns to zero coins and
	/// stats, full volume and sensitivity 0.375. Before reading any key, it calls GameUnlocker with
	/// false for all characters and for each environment.
	/// </summary>
	public void Load() {
		GameUnlocker.instance.UnlockAllCharacters(false);
		string texto = "allCharacters";
		foreach(Environment env in WorldDirector.instance.environments) {
			texto = env.cinfo.storeItemID;
			GameUnlocker.instance.UnlockEnvironment(env, false);
		}
		if(PlayerPrefs.HasKey("tutorialDone")) {
			tutorialDone = PlayerPrefs.GetInt("tutorialDone");
		} else {
			tutorialDone = 0;
		}
		if(PlayerPrefs.HasKey("coins")) {
			_coins = PlayerPrefs.GetInt("coins");
		} else {
			_coins = 0;
		}
		if(PlayerPrefs.HasKey("bestScore")) {
			bestScore = PlayerPrefs.GetInt("bestScore");
		} else {
			bestScore = 0;
		}
		if(PlayerPrefs.HasKey("bestCoins")) {
			_bestCoins = PlayerPrefs.GetInt("bestCoins");
		} else {
			_bestCoins = 0;
		}
		if(PlayerPrefs.HasKey("bestDistance")) {
			bestDistance = PlayerPrefs.GetInt("bestDistance");
		} else {
			bestDistance = 0;
		}

		if(PlayerPrefs.HasKey("totalCoins")) {
			_totalCoins = PlayerPrefs.GetInt("totalCoins");
		} else {
			_totalCoins = 0;
		}
		if(PlayerPrefs.HasKey("totalPowerUps")) {
			_totalPowerUps = PlayerPrefs.GetInt("totalPowerUps");
		} else {
			_totalPowerUps = 0;
		}
		if(PlayerPrefs.HasKey("totalDistance")) {
			totalDistance = PlayerPrefs.GetFloat("totalDistance");
		} else {
			totalDistance = 0.0f;
		}
		if(PlayerPrefs.HasKey("totalJumps")) {
			_totalJumps = PlayerPrefs.GetInt("totalJumps");
		} else {
			_totalJumps = 0;
		}
		if(PlayerPrefs.HasKey("totalSlide")) {
			_totalSlide = PlayerPrefs.GetInt("totalSlide");
		} else {
			_totalSlide = 0;
		}
		if(PlayerPrefs.HasKey("totalChangeLane")) {
			_totalChangeLane = PlayerPrefs.GetInt("totalChangeLane");
		} else {
			_totalChangeLane = 0;
		}

		for(int i = 0; i < upgrades.Length; i++) {
			if(PlayerPrefs.HasKey("Upgr"+i)) {
				upgrades[i].currentLevel = PlayerPrefs.GetInt("Upgr"+i);
			} else {
				upgrades[i].currentLevel = 0;
			}
		}
		for(int i = 0; i < bonuses.Length; i++) {
			if(PlayerPrefs.HasKey("Bonus"+i)) {
				bonuses[i].owned = PlayerPrefs.GetInt("Bonus"+i);
			} else {
				bonuses[i].owned = 0;
			}
		}

		if(PlayerPrefs.HasKey("buyShown")) {
			int j = PlayerPrefs.GetInt("buyShown");
			UIManager.instance.postGameUIState.buyShown = (j==0)?false:true;
		} else {
			UIManager.instance.postGameUIState.buyShown = false;
		}

		if(PlayerPrefs.HasKey("tutorialDone")) {
			tutorialDone = PlayerPrefs.GetInt("tutorialDone");
		} else {
			tutorialDone = 0;
		}

		// Music is written straight to the field and applied by the Jukebox call at the end. Sound
		// volume and sensitivity go through their setters, so the AudioListener and the swipe
		// detectors update immediately.
		if(PlayerPrefs.HasKey("musicVolume")) {
			_musicVolume = PlayerPrefs.GetFloat("musicVolume");
		} else {
			_musicVolume = 1.0f;
		}
		if(PlayerPrefs.HasKey("soundVolume")) {
			soundVolume = PlayerPrefs.GetFloat("soundVolume");
		} else {
			soundVolume = 1.0f;
		}
		if(PlayerPrefs.HasKey("controlSensivity")) {
			controlSensivity = PlayerPrefs.GetFloat("controlSensivity");
		} else {
			controlSensivity = 0.375f;
		}
		Jukebox.SetVolume(_musicVolume);

		achievementData.Load();
	}

	
	// chosen character index
	[HideInInspector]
	public int selectedCharacterIndex;
	public void SaveCharacters() {

		PlayerPrefs.DeleteKey("selectedCharacterIndex");
		PlayerPrefs.SetInt("selectedCharacterIndex", selectedCharacterIndex);

		PlayerPrefs.Save();
	}
	/// <summary>
	/// Falls back to index 0 when no index is stored, and also when the stored index points at a
	/// character whose CharacterInfos is not unlocked.
	/// </summary>
	public void LoadCharacters() {
		if(PlayerPrefs.HasKey("selectedCharacterIndex")) {
			selectedCharacterIndex = PlayerPrefs.GetInt("selectedCharacterIndex");
			if(!GameDirector.instance.characters[selectedCharacterIndex].GetComponent<CharacterInfos>().unlocked) 
			{
				selectedCharacterIndex = 0;
			}
		} else {
			selectedCharacterIndex = 0;
		}
	}
	
	/// <summary>
	/// DeleteAll removes every PlayerPrefs key of the application, not only the ones written here.
	/// Load then restores the in-memory defaults.
	/// </summary>
	public void ClearAll() {
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
		this.Load();
	}
	
	public int coins {
		get {return _coins;}
		set {_coins = value;}
	}
	
	/// <summary>
	/// Computed live from the current run: distance plus coins plus 100 per power-up, times the
	/// achievement multiplier, truncated to an int. For example, distance 500, 40 coins and 2
	/// power-ups at multiplier 1.5 give (500+40+200)*1.5 = 1110.
	/// </summary>
	public int score {
		get {
			return (int)((_gd.mainCharacterController.runTotalDistance + _gd.mainCharacterController.runTotalCoins + _gd.mainCharacterController.runTotalPowerUpsCollected * 100) * scoreMultiplier);
		}
	}
	public int bestCoins {
		get {return _bestCoins;}
	}
	public int bestScore {
		get {return _bestScore;}
		private set {_bestScore = value;}
	}
	public int bestDistance {
		get {return _bestDistance;}
		private set {_bestDistance = value;}
	}
	
	// TOTALIZERS AND MULTIPLIERS
	public int totalCoins {
		get {return _totalCoins;}
	}
	public int totalPowerUps {
		get {return _totalPowerUps;}
	}
	public int totalJumps {
		get {return _totalJumps;}
	}
	public int totalSlide {
		get {return _totalSlide;}
	}
	public int totalChangeLane {
		get {return _totalChangeLane;}
	}
	public float scoreMultiplier {
		get {return _scoreMult;}
	}
	
	/// <summary>
	/// Starts from 1 and adds the rewardValue of each completed achievement, so two completed
	/// achievements worth 0.1 and 0.25 give 1.35. The value is rebuilt from scratch on every call,
	/// so repeated calls do not compound.
	/// </summary>
	public void RefreshScoreMultiplier() {
		
		float mult = 1.0f;
		int i = 0;
		for(int n = SocialManager.instance.achievementInfos.Length, k = 0; k < n; k++) {
			if(SocialManager.instance.GetLocalAchievement(SocialManager.instance.achievementInfos[k].localID).completed) {
				mult += SocialManager.instance.achievementInfos[k].rewardValue;
				i++;
			}
		}

		_scoreMult = mult;
	}
	
	/// <summary>
	/// Reads the main character controller's counters for the run. bestScoreP and bestDistanceP
	/// keep the bests as they stood before this update. Nothing is saved here; Save must follow to
	/// persist the new values.
	/// </summary>
	public void RefreshStats() {
		
		MainCharacterController ch = _gd.mainCharacterController;
		
		this.bestScoreP = this.bestScore;
		this.bestDistanceP = this.bestDistance;

		if(_bestCoins < ch.runTotalCoins) {
			_bestCoins = ch.runTotalCoins;
		}
		if(this.bestScore < this.score) {
			this.bestScore = this.score;
			
		}
		// The distance is rounded before it is compared and stored, so 1234.6 becomes 1235.
		if(this.bestDistance < System.Math.Round(ch.runTotalDistance)) {
			this.bestDistance = (int)System.Math.Round(ch.runTotalDistance);
		}
		
		// total count		
		_totalCoins += ch.currentCoins;
		_totalPowerUps += ch.currentPowerUpsCollected;
		_totalJumps += ch.currentJumps;
		_totalSlide += ch.currentSlides;
		_totalChangeLane += ch.currentLanesChanged;
		float prevTotalDistance = totalDistance;
		totalDistance += (int)System.Math.Round(ch.currentDistance);
		
		// refresh multipliers if changed
		RefreshScoreMultiplier();
	}
	
	/// <summary>
	/// canBuy is checked first, so a maxed-out bonus reports MaxReached even when coins are short.
	/// The price is cast to int before the comparison and the deduction. A success adds one owned
	/// unit and saves at once.
	/// </summary>
	public ShopBuyResults BuyBonus(int index) {
		if(bonuses[index].canBuy) {
			if((int)bonuses[index].price <= coins) {
				Apsalar.SendEvent(bonuses[index].apSalarEventID);
				coins -= (int)bonuses[index].price;
				bonuses[index].owned++;
				Save();
				return ShopBuyResults.Ok;
			} else
				return ShopBuyResults.NoMoney;
		} else
			return ShopBuyResults.MaxReached;
	}
	
	public int BonusCost(int index) {
		return (int)bonuses[index].price;
	}
	
	/// <summary>
	/// Same flow as BuyBonus, except that a success raises currentLevel instead of the owned count.
	/// </summary>
	public ShopBuyResults BuyUpgrade(int index) {
		if(upgrades[index].canBuy) {
			if((int)upgrades[index].price <= coins) {
				Apsalar.SendEvent(upgrades[index].apSalarEventID);
				coins -= (int)upgrades[index].price;
				upgrades[index].currentLevel++;
				Save();
				return ShopBuyResults.Ok;
			} else
				return ShopBuyResults.NoMoney;
		} else
			return ShopBuyResults.MaxReached;
	}
	
	public int UpgradeCost(int index) {
		return (int)upgrades[index].price;
	}
	
	// BONUSES
	private bool _mangoSaladActive = false;
	public bool mangoSaladActive {
		get {return _mangoSaladActive;}
		set {_mangoSaladActive = value;}
	}
		
	
	/// <summary>
	/// Adds the coin's value to the balance and also returns it. The value is the enum member's
	/// integer value, doubled for mango while the salad bonus is active. Because every call credits
	/// coins, calling it only to query a value still changes the balance.
	/// </summary>
	public int GetFruitValue(CoinTypes type) {
		if(type == CoinTypes.Mango && _mangoSaladActive) {
			// if mango salad bonus is active, duplicate mango score
			_coins += (int)type*2;
			return (int)type*2;
		} else {
			_coins += (int)type;
			return (int)type;
		}
	}
	
	private void ResetGameplayAndScoreValues() {
		_mangoSaladActive = false;
	}
	
	public int GetPriceForRevive(float distance, int reviveUsedCount) {
		// Price grows linearly with revives already used this run: with the extra life price 100
		// and distance 1000, the first revive costs 1*(80+150) = 230 and the second 460.
		return (reviveUsedCount+1) * Mathf.RoundToInt(bonuses[(int)BonusTypes.ExtraLife].price*0.8f + (distance*0.15f));
	}

	public Action<string, int> purchasedNotificationSuccessCallback;
	public Action<StoreManager.PurchaseFailed, string> purchasedNotificationFailedCallback;
	/// <summary>
	/// Finds the purchased item by local ID and applies, in order, its coin grant, its character
	/// unlock and its environment unlock. It then shows the localized success message and notifies
	/// listeners. A missing item or environment throws IndexOutOfRangeException, which is caught
	/// here and reported as NotFound through the store's failure callback; Start sets that callback
	/// to PurchaseFailed. Other exception types propagate.
	/// </summary>
	void PurchaseSuccedeed(string localStoreID , int quantity, bool showFeedback=true) {
		try {
			StoreItemInfo info = System.Array.Find(StoreManager.instance.storeItemInfos, (StoreItemInfo it) => it.localID == localStoreID);
			if(info == null)
            {
				throw new IndexOutOfRangeException("Couldn't find store item <" + localStoreID + ">");
			}

			// Coins are granted and saved before the environment lookup, so a later NotFound still
			// leaves those coins credited.
			if(info.coinToAssignWhenPurchased > 0) {
				PurchaseSuccedeedCoins(localStoreID, quantity);
			}

			if(info.unlockAllCharacters) {
				GameUnlocker.instance.UnlockAllCharacters(true);
			}
			// Unlocking all environments takes precedence; a single environment, matched by
			// nameID, is unlocked only otherwise.
			if(info.unlockAllEnvironments) {
				GameUnlocker.instance.UnlockAllEnvironments(true);
			} else if(info.unlockEnvironment.Length > 0) {
				Environment environment = System.Array.Find(WorldDirector.instance.environments, (Environment en) => en.cinfo.nameID == info.unlockEnvironment);
				if(!environment) {
					throw new IndexOutOfRangeException(string.Format("Couldn't find environment <{0}> on item <{1}>", info.unlockEnvironment, info));
				}
				GameUnlocker.instance.UnlockEnvironment(environment, true);
			}
			
			if(showFeedback) {
				UIManager.instance.messageUI.Show(Localization.Get("PurchaseSuccedeed"), pressedOkAfterPurchaseAction);
			}
			
			if(purchasedNotificationSuccessCallback != null) {
				purchasedNotificationSuccessCallback(localStoreID, quantity);
			}
		} catch (IndexOutOfRangeException exception) {
			if(StoreManager.instance.purchasedFailedCallback != null) {
				Debug.LogWarning(exception.Message);
				StoreManager.instance.purchasedFailedCallback(StoreManager.PurchaseFailed.NotFound, exception.Message);
			} else {
				Debug.LogError(exception.Message);
			}
		}
	}

	public Action pressedOkAfterPurchaseAction;
	/// <summary>
	/// A cancelled transaction shows no message, but listeners are notified for every failure
	/// reason.
	/// </summary>
	void PurchaseFailed(StoreManager.PurchaseFailed failedReason , string errorMessage) {
		if(failedReason != StoreManager.PurchaseFailed.TransactionCancelled) {
			UIManager.instance.messageUI.Show(errorMessage, null);
		}
		if(purchasedNotificationFailedCallback != null) {
			purchasedNotificationFailedCallback(failedReason, errorMessage);
		}
	}
	
	// implement coins purchase bonus
	void PurchaseSuccedeedCoins(string localStoreID, int quantity) {

		// Grants coinToAssignWhenPurchased once per call and does not use quantity. The event is
		// sent only when the item has a non-empty event ID.
		StoreItemInfo info = StoreManager.instance.GetStoreItemInfoFromLocalID(localStoreID);
		if(info.apSalarEventID != string.Empty) {
			Apsalar.SendEvent(info.apSalarEventID);
		}
		coins += info.coinToAssignWhenPurchased;
		Save();
	}

	// implement character purchase bonus. NOT USED for now
	void PurchaseSuccedeedCharacter(string localStoreID, int quantity) {

		foreach(GameObject go in GameDirector.instance.characters) {
			CharacterInfos cinfos = go.GetComponent<CharacterInfos>();
			if(cinfos.storeItemID == localStoreID) {
				Apsalar.SendEvent(cinfos.apSalarEvent);
				cinfos.unlocked = true;
				
				break;
			}
		}
		SaveCharacters();
	}

	/// <summary>
	/// Counts bonuses that are not maxed out and whose price is at or below the current coins.
	/// </summary>
	public int BuyableBonusesCount() {
		int count = 0;
		for(int i = 0; i < bonuses.Length; i++) {
			if(bonuses[i].canBuy && bonuses[i].price <= coins) {
				count++;
			}
		}
		return count;
	}
	
	public int BuyableUpgradeCount() {
		int count = 0;
		for(int i = 0; i < upgrades.Length; i++) {
			if(upgrades[i].canBuy && upgrades[i].price <= coins) {
				count++;
			}
		}
		return count;
	}
}
