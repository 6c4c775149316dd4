/*
 * Tracks lifetime player statistics (distance, points, fruit, run time, losses, resurrections,
 * sprints, daily login streak) and unlocks tiered achievements through SocialManager when a
 * statistic reaches a threshold. The constructor reads each tier's threshold from SocialManager's
 * achievement infos into a pair of parallel arrays, one for names and one for values. Gameplay
 * events update the counters and call a per-group refresh. Each refresh goes through
 * RefreshIntAchievement, which reports 100 percent for every tier whose threshold has been reached
 * and that is not yet completed locally. Save and Load keep the counters in PlayerPrefs, and
 * Update must be driven every frame by some owner.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Not a MonoBehaviour, so Unity never calls Update here by itself; the owning script has to
/// forward it.
/// </summary>
public class AchievementData  {

	/// <summary>
	/// Countdown in seconds to the next periodic run-time check; it starts at 0, so the first
	/// Update with a positive deltaTime fires the check at once unless OnStartGame ran first.
	/// </summary>
	private float _timer;
	
	/// <summary>
	/// Cached in the constructor, so SocialManager.instance must already exist when this object is
	/// built.
	/// </summary>
	private SocialManager _socialManager;

	
	// achievements
	private int _fruitsCollected;
	private int _pointsCollected;
	/// <summary>
	/// Accumulated in units of delta/60 by UpdateRunTime, then rounded before it is compared with
	/// the RunTime thresholds.
	/// </summary>
	private float _runTime;
	private int _loseCount;
	private int _resurrections;
	private int _sprints;
	/// <summary>
	/// Number of back-to-back daily logins after the first one; RefreshLoyalAchievement adds 1 so
	/// that today's login counts as day one.
	/// </summary>
	private int _consecutiveDays;
	/// <summary>
	/// Stored with its time of day, but Save keeps only day, month and year.
	/// </summary>
	private DateTime _lastLoginDate = DateTime.Today;
	
	/// <summary>
	/// Time in the current run, divided by 60; it is overwritten on each UpdateRunTime call, not
	/// summed.
	/// </summary>
	private float _timeInThisRun;
	
	/// <summary>
	/// Each group pairs a name array with a threshold array that shares its index, so name i
	/// unlocks at value i; InitAchievement fills both.
	/// </summary>
	private string[] _marathonerAchievements;
	private int[] _marathonerValueAchievements;
	
	private string[] _pointCollectorAchievement;
	private int[] _pointCollectorValueAchievement;
	
	private string[] _fruitJuiceAchievements;
	private int[] _fruitJuiceAchievementsValue;
	
	private string[] _runTimeAchievements;
	private int[] _runTimeAchievementsValue;
	
	private string[] _loserAchievements;
	private int[] _loserAchievementsValue;
	
	private string[] _resurrectionAchievements;
	private int[] _resurrectionAchievementsValue;
	
	private string[] _sprinterAchievements;
	private int[] _sprinterAchievementsValue;
	
	private string[] _milkShakeAchievements;
	private int[] _milkShakeAchievementsValue;
	
	private string[] _runnerAchievements;
	private int[] _runnerAchievementsValue;
	
	private string[] _loyalAchievements;
	private int[] _loyalAchievementsValue;

	
	
	
	/// <summary>
	/// Keep the Marathoner call first: InitAchievement sizes every value array from
	/// _marathonerAchievements, which stays null until this first call assigns it through ref.
	/// </summary>
	public AchievementData()
	{
		_socialManager = SocialManager.instance;
		
		InitAchievement(new string[] { "Marathoner", "Marathoner2", "Marathoner3", "Marathoner4", "Marathoner5" }, ref _marathonerAchievements, ref _marathonerValueAchievements);
		
		InitAchievement(new string[] { "PointCollector", "PointCollector2", "PointCollector3", "PointCollector4", "PointCollector5" }, ref _pointCollectorAchievement, ref _pointCollectorValueAchievement);
		
		InitAchievement(new string[] { "FruitJuice", "FruitJuice2", "FruitJuice3", "FruitJuice4", "FruitJuice5" }, ref _fruitJuiceAchievements, ref _fruitJuiceAchievementsValue);
		
		InitAchievement(new string[] { "RunTime", "RunTime2", "RunTime3", "RunTime4", "RunTime5" }, ref _runTimeAchievements, ref _runTimeAchievementsValue);
		
		InitAchievement(new string[] { "Loser", "Loser2", "Loser3", "Loser4", "Loser5" }, ref _loserAchievements, ref _loserAchievementsValue);
		
		InitAchievement(new string[] { "Resurrection", "Resurrection2", "Resurrection3" }, ref _resurrectionAchievements, ref _resurrectionAchievementsValue);
		
		InitAchievement(new string[] { "Sprinter", "Sprinter2", "Sprinter3" }, ref _sprinterAchievements, ref _sprinterAchievementsValue);
		
		InitAchievement(new string[] { "MilkShake", "MilkShake2", "MilkShake3", "MilkShake4", "MilkShake5" }, ref _milkShakeAchievements, ref _milkShakeAchievementsValue);
		
		InitAchievement(new string[] { "Runner", "Runner2", "Runner3", "Runner4", "Runner5" }, ref _runnerAchievements, ref _runnerAchievementsValue);
		
		InitAchievement(new string[] { "Loyal", "Loyal2", "Loyal3", "Loyal4" }, ref _loyalAchievements, ref _loyalAchievementsValue);
	}
	
	// esegue solo alla prima auikzzazione achievement per reperire i valori
	// di riferimento obiettivi. è da usare sempre in concomitanza con la inizzializazione delle achievements
	private void InitAchievement(string[] nameArray, ref string[] achiArray, ref  int[] valueArray){
		
		// The name array is copied, so later changes to the caller's array do not reach this one.
		achiArray = new string[nameArray.Length];
		// Every value array gets the Marathoner group's length (five), so groups of three or four
		// have extra trailing slots; RefreshIntAchievement loops over the name array and never
		// reads them.
		valueArray = new int[_marathonerAchievements.Length];
		
		for(int i = 0;i<nameArray.Length;i++){
			achiArray[i] = nameArray[i];
			// int.Parse throws FormatException unless numericValue holds integer text, so every
			// listed id needs a numeric value in SocialManager's infos, and within a group the
			// values must rise for the early break in RefreshIntAchievement to hold.
			valueArray[i] = int.Parse(SocialManager.instance.GetAchievementInfos(achiArray[i]).numericValue);
		}
	}
	
	/// <summary>
	/// Each key is deleted and then set again. Call Load before the first Save, or the zeroed
	/// counters overwrite the stored ones.
	/// </summary>
	public void Save ()
	{
		PlayerPrefs.DeleteKey("fruitsCollected");
		PlayerPrefs.SetInt("fruitsCollected", _fruitsCollected);
		
		PlayerPrefs.DeleteKey("distanceTraveled");
		// Total distance lives in GameData, not in this class, but it is saved and loaded here
		// together with the other counters.
		PlayerPrefs.SetFloat("distanceTraveled", GameData.instance.totalDistance);
		
		PlayerPrefs.DeleteKey("pointsCollected");
		PlayerPrefs.SetInt("pointsCollected", _pointsCollected);
		
		PlayerPrefs.DeleteKey("runTime");
		PlayerPrefs.SetFloat("runTime", _runTime);
		
		PlayerPrefs.DeleteKey("loseCount");
		PlayerPrefs.SetInt("loseCount", _loseCount);
		
		PlayerPrefs.DeleteKey("resurrections");
		PlayerPrefs.SetInt("resurrections", _resurrections);
		
		PlayerPrefs.DeleteKey("sprints");
		PlayerPrefs.SetInt("sprints", _sprints);
		
		PlayerPrefs.DeleteKey("consecutiveDays");
		PlayerPrefs.SetInt("consecutiveDays", _consecutiveDays);
		
		// PlayerPrefs cannot hold a DateTime, so the last login date is split into three ints that
		// Load puts back together.
		PlayerPrefs.DeleteKey("lastLoginDataDay");
		PlayerPrefs.SetInt("lastLoginDataDay", _lastLoginDate.Day);
		PlayerPrefs.DeleteKey("lastLoginDataMonth");
		PlayerPrefs.SetInt("lastLoginDataMonth", _lastLoginDate.Month);
		PlayerPrefs.DeleteKey("lastLoginDataYear");
		PlayerPrefs.SetInt("lastLoginDataYear", _lastLoginDate.Year);
	}
	
	/// <summary>
	/// Every missing key resets its counter to 0, so a first launch starts every statistic from
	/// zero.
	/// </summary>
	public void Load ()
	{
		if (PlayerPrefs.HasKey("fruitsCollected")) {
			_fruitsCollected = PlayerPrefs.GetInt("fruitsCollected");
		} else {
			_fruitsCollected = 0;
		}
		
		if (PlayerPrefs.HasKey("distanceTraveled")) {
			GameData.instance.totalDistance = PlayerPrefs.GetFloat("distanceTraveled");
		} else {
			GameData.instance.totalDistance = 0;
		}
		
		if (PlayerPrefs.HasKey("pointsCollected")) {
			_pointsCollected = PlayerPrefs.GetInt("pointsCollected");
		} else {
			_pointsCollected = 0;
		}
		
		if (PlayerPrefs.HasKey("runTime")) {
			_runTime = PlayerPrefs.GetFloat("runTime");
		} else {
			_runTime = 0;
		}
		
		if (PlayerPrefs.HasKey("loseCount")) {
			_loseCount = PlayerPrefs.GetInt("loseCount");
		} else {
			_loseCount = 0;
		}
		
		if (PlayerPrefs.HasKey("resurrections")) {
			_resurrections = PlayerPrefs.GetInt("resurrections");
		} else {
			_resurrections = 0;
		}
		
		if (PlayerPrefs.HasKey("sprints")) {
			_sprints = PlayerPrefs.GetInt("sprints");
		} else {
			_sprints = 0;
		}
		
		if (PlayerPrefs.HasKey("consecutiveDays")) {
			_consecutiveDays = PlayerPrefs.GetInt("consecutiveDays");
		} else {
			_consecutiveDays = 0;
		}
		
		// The date is rebuilt only when all three parts exist; new DateTime throws
		// ArgumentOutOfRangeException if the stored parts do not form a real date.
		if (PlayerPrefs.HasKey("lastLoginDataDay") &&
			PlayerPrefs.HasKey("lastLoginDataMonth") &&
			PlayerPrefs.HasKey("lastLoginDataYear")) {
			int day = PlayerPrefs.GetInt("lastLoginDataDay");
			int month = PlayerPrefs.GetInt("lastLoginDataMonth");
			int year = PlayerPrefs.GetInt("lastLoginDataYear");
			_lastLoginDate = new DateTime(year, month, day);
		} else {
			_lastLoginDate = DateTime.Today;
		}
	}
	
	public IAchievement[] GetAsLocalAchievements ()
	{
		return null;
	}
	
	public void CommitDirtyAchievemnts ()
	{
	}
	
	/// <summary>
	/// MilkShake and Runner are not in this list; they are checked only from FruitCollected and
	/// Update, which pass values for the current match.
	/// </summary>
	public void RefreshAchievements ()
	{
		RefreshMarathonerAchievement();
		RefreshPointCollectorAchievement();
		RefreshFruitCollectedAchievement();
		RefreshRunTimeAchievement();
		RefreshLoserAchievement();
		RefreshResurrectionAchievement();
		RefreshSprinterAchievement();
		RefreshLoyalAchievement();
	}
	
	/// <summary>
	/// Runs the same threshold checks as RefreshAchievements over the same eight groups, with each
	/// counter compared in the same way.
	/// </summary>
	public void ReportProgressForAll ()
	{
		ReportProgress_MarathonerAchievements();
		ReportProgress_PointCollectorAchievements();
		ReportProgress_FruitCollectedAchievements();
		ReportProgress_RunTimeAchievements();
		ReportProgress_LoserAchievements();
		ReportProgress_ResurrectionAchievements();
		ReportProgress_SprinterAchievements();
		ReportProgress_LoyalAchievements();
	}
	
	/// <summary>
	/// Resets the periodic check so that the first run-time check comes five seconds into the game.
	/// </summary>
	public void OnStartGame ()
	{
		_timer = 5f; //sec
	}

	public void Update() {
		
		// deltaTime is 0 while Time.timeScale is 0, so a paused game does not count down.
		if(Time.deltaTime > 0){
			_timer -= Time.deltaTime;
			if (_timer <= 0) {
				// Rounds the current run's time, so 2.6 becomes 3 and is compared with the Runner
				// thresholds.
				RefreshRunnerAchievement(Mathf.RoundToInt(_timeInThisRun));
				RefreshRunTimeAchievement();
				_timer = 5f; //sec
			}
		}
	}
	
	/// <summary>
	/// Only adds to the counter; PointCollector tiers are checked only when RefreshAchievements or
	/// ReportProgressForAll runs.
	/// </summary>
	public void UpdatePointsCollected (int delta)
	{
		_pointsCollected += delta;
	}
	
	public void UpdateRunTime (float delta, float timeInThisMatch)
	{
		// Divides by 60 before adding, so a delta of 30 adds 0.5 to _runTime.
		_runTime += delta / 60f;
		_timeInThisRun = timeInThisMatch / 60f;
	}
	
	/// <summary>
	/// The lifetime fruit count feeds the FruitJuice tiers, while the caller's per-match value goes
	/// straight to the MilkShake tiers.
	/// </summary>
	public void FruitCollected (int valueInThisMatch)
	{
		_fruitsCollected++;
		RefreshFruitCollectedAchievement();
		RefreshMilkShakeAchievement(valueInThisMatch);
	}
	
	public void Lost ()
	{
		_loseCount++;
		RefreshLoserAchievement();
	}
	
	public void Resurrected ()
	{
		_resurrections++;
		RefreshResurrectionAchievement();
	}
	
	public void SprintExecuted ()
	{
		_sprints++;
		RefreshSprinterAchievement();
	}
	
	/// <summary>
	/// With the last login on the 10th, a login on the 11th raises the streak, another login on the
	/// 10th leaves it unchanged, and a login on the 13th, or on a date earlier than the 10th,
	/// resets it to 0.
	/// </summary>
	public void OnApplicationGainFocus (DateTime loginDate)
	{
		if (_lastLoginDate.AddDays(1).Date == loginDate.Date) {
			_consecutiveDays++;
		} else if (loginDate.Date != _lastLoginDate.Date) {
			//hai saltato le date
			_consecutiveDays = 0;
		}
		// The streak is checked again on every call, including same-day logins, where it does not
		// change.
		_lastLoginDate = loginDate;
		RefreshLoyalAchievement();
	}
	
	/// <summary>
	/// Reports Upgrade on every purchase. It also reports UpgradeCollector when each upgrade has
	/// level above 0, and TotalUpgrade when each one is at its max level.
	/// </summary>
	public void UpgradeBought ()
	{
		bool maxUpgradeBought = true;
		bool oneUpgradeBought = true;
		GameData gameData = GameData.instance;
		
		// Both flags start true and are ANDed over the upgrades, so an empty upgrades array sets
		// both of them.
		for (int i = 0; i < gameData.upgrades.Length; i++) {
			maxUpgradeBought = maxUpgradeBought && gameData.upgrades[i].currentLevel == gameData.upgrades[i].maxLevel;
			oneUpgradeBought = oneUpgradeBought && (gameData.upgrades[i].currentLevel > 0);
		}
		
		Upgrade();
		if (oneUpgradeBought) {
			UpgradeCollector();
		}

		if (maxUpgradeBought) {
			TotalUpgrade();
		}
	}
	
	public void CharacterUnlocked ()
	{
		GameDirector gameDirector = GameDirector.instance;
		bool hasUnlockedAllCharacters = true;
		for (int i = 0; i < gameDirector.characters.Length; i++) {
			// Every character needs a CharacterInfos component; if one is missing, GetComponent
			// returns null and reading unlocked throws.
			hasUnlockedAllCharacters = hasUnlockedAllCharacters && gameDirector.characters[i].GetComponent<CharacterInfos>().unlocked;
		}
		if (hasUnlockedAllCharacters) {
			AllCharacters();
		}
	}
	
	/// <summary>
	/// One-shot achievement: it is reported at 100 only while it is still incomplete locally, so
	/// repeated triggers cause no repeated reports. The methods below follow the same pattern.
	/// </summary>
	public void IntoTheNet ()
	{
		if (_socialManager.GetLocalAchievement("IntoTheNet").completed == false) {
			_socialManager.ReportProgress("IntoTheNet", 100);
		}
	}
	
	public void SlowMotion ()
	{
		if (_socialManager.GetLocalAchievement("SlowMotion").completed == false) {
			_socialManager.ReportProgress("SlowMotion", 100);
		}
	}
	
	public void MangoSalad ()
	{
		if (_socialManager.GetLocalAchievement("MangoSalad").completed == false) {
			_socialManager.ReportProgress("MangoSalad", 100);
		}
	}
	
	public void Upgrade ()
	{
		if (_socialManager.GetLocalAchievement("Upgrade").completed == false) {
			_socialManager.ReportProgress("Upgrade", 100);
		}
	}
	
	public void UpgradeCollector ()
	{
		if (_socialManager.GetLocalAchievement("UpgradeCollector").completed == false) {
			_socialManager.ReportProgress("UpgradeCollector", 100);
		}
	}
	
	public void TotalUpgrade ()
	{
		if (_socialManager.GetLocalAchievement("TotalUpgrade").completed == false) {
			_socialManager.ReportProgress("TotalUpgrade", 100);
		}
	}
	
	public void AllCharacters ()
	{
		if (_socialManager.GetLocalAchievement("AllCharacters").completed == false) {
			_socialManager.ReportProgress("AllCharacters", 100);
		}
	}
	
	private void RefreshMarathonerAchievement ()
	{
		// Distance is a float in GameData and is rounded to the nearest integer before the
		// thresholds are compared.
		RefreshIntAchievement(_marathonerAchievements,  _marathonerValueAchievements, Mathf.RoundToInt(GameData.instance.totalDistance));
	}
	
	/// <summary>
	/// Same call and arguments as RefreshMarathonerAchievement.
	/// </summary>
	private void ReportProgress_MarathonerAchievements ()
	{
		RefreshIntAchievement(_marathonerAchievements,  _marathonerValueAchievements, Mathf.RoundToInt(GameData.instance.totalDistance));
	}
	
	private void RefreshPointCollectorAchievement ()
	{
		RefreshIntAchievement(_pointCollectorAchievement,  _pointCollectorValueAchievement, _pointsCollected);
	}
	
	private void ReportProgress_PointCollectorAchievements ()
	{
		RefreshIntAchievement(_pointCollectorAchievement,  _pointCollectorValueAchievement, _pointsCollected);
	}
	
	private void RefreshFruitCollectedAchievement ()
	{
		RefreshIntAchievement(_fruitJuiceAchievements,  _fruitJuiceAchievementsValue, _fruitsCollected);
	}
	
	private void ReportProgress_FruitCollectedAchievements ()
	{
		// ReportProgress_IntAchievements runs the same loop as RefreshIntAchievement, so the two
		// paths give the same result.
		ReportProgress_IntAchievements(_fruitJuiceAchievements,  _fruitJuiceAchievementsValue, _fruitsCollected);
	}
	
	private void RefreshRunTimeAchievement ()
	{
		RefreshIntAchievement(_runTimeAchievements,  _runTimeAchievementsValue, Mathf.RoundToInt(_runTime));
	}
	
	private void ReportProgress_RunTimeAchievements ()
	{
		RefreshIntAchievement(_runTimeAchievements,  _runTimeAchievementsValue, Mathf.RoundToInt(_runTime));
	}
	
	private void RefreshLoserAchievement ()
	{
		RefreshIntAchievement(_loserAchievements,  _loserAchievementsValue, _loseCount);
	}
	
	private void ReportProgress_LoserAchievements ()
	{
		RefreshIntAchievement(_loserAchievements,  _loserAchievementsValue, _loseCount);
	}
	
	private void RefreshResurrectionAchievement ()
	{
		RefreshIntAchievement(_resurrectionAchievements,  _resurrectionAchievementsValue, _resurrections);
	}
	
	private void ReportProgress_ResurrectionAchievements ()
	{
		RefreshIntAchievement(_resurrectionAchievements,  _resurrectionAchievementsValue, _resurrections);
	}
	
	private void RefreshSprinterAchievement ()
	{
		RefreshIntAchievement(_sprinterAchievements,  _sprinterAchievementsValue, _sprints);
	}
	
	private void ReportProgress_SprinterAchievements ()
	{
		RefreshIntAchievement(_sprinterAchievements,  _sprinterAchievementsValue, _sprints);
	}
	
	private void RefreshMilkShakeAchievement (int value)
	{
		RefreshIntAchievement(_milkShakeAchievements,  _milkShakeAchievementsValue, value);
	}

	private void RefreshRunnerAchievement (int value)
	{
		RefreshIntAchievement(_runnerAchievements,  _runnerAchievementsValue, value);
	}	
	
	private void RefreshLoyalAchievement ()
	{
		// Adds 1 so that today's login counts; a streak of 0 gives 1 and reaches a threshold of 1.
		RefreshIntAchievement(_loyalAchievements,  _loyalAchievementsValue, _consecutiveDays + 1);
	}
	
	private void ReportProgress_LoyalAchievements ()
	{
		RefreshIntAchievement(_loyalAchievements,  _loyalAchievementsValue, _consecutiveDays + 1);
	}
	
	/// <summary>
	/// Walks the tiers in order and reports 100 for each reached tier that is still incomplete.
	/// With thresholds 10, 50 and 100 and a value of 60, the first two tiers are reported if
	/// pending, and the loop stops at 100.
	/// </summary>
	private void RefreshIntAchievement (string[] achiArray, int[] vauleArray, int value)
	{
		
		string achievementName = string.Empty;
		int achievementValue = 0;
		
		for (int i = 0; i < achiArray.Length; i++) {
			achievementName = achiArray[i];
			achievementValue = vauleArray[i];
			
			if (value < achievementValue) {
				// Stops at the first tier that has not been reached, on the assumption that later
				// thresholds are higher.
				break;
			}
			
			// The completed check stops re-reporting on each refresh, because the refreshes run
			// often, for example every five seconds from Update.
			if (_socialManager.GetLocalAchievement(achievementName).completed == false && value >= achievementValue) {
				_socialManager.ReportProgress(achievementName, 100);
			}
		}
	}
	
	private void ReportProgress_IntAchievements (string[] achiArray, int[] vauleArray, int value)
	{
		
		string achievementName = string.Empty;
		int achievementValue = 0;
		
		for (int i = 0; i < achiArray.Length; i++) {
			achievementName = achiArray[i];
			achievementValue = vauleArray[i];
			
			if (value < achievementValue) {
				break;
			}
			
			if (_socialManager.GetLocalAchievement(achievementName).completed == false && value >= achievementValue) {
				_socialManager.ReportProgress(achievementName, 100);
			}
		}
	}
}
