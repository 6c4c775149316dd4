/*
 * Post-run screen. Each enable resets the report flag and saves stats once per death through
 * statsPending. It may show a one-time upgrade hint, and it prices the revive from run distance
 * and revive count. Update counts fruits, distance and score up from zero over pointsScrollTime
 * seconds, and runs a countdown that disables the OK button at zero. Leaving reports the score at
 * most once per enable, then resets the game, either into options or through the end-run comic.
 */
using UnityEngine;

public class PostGameUIState : UIState
{
	public UISprite		bestScoreImage;
	public UISprite		bestDistanceImage;
	                    
	public UILabel		fruitsValue;
	public UILabel		distanceValue;
	public UILabel		bestDistanceValue;
	public UILabel		multiplierValue;
	public UILabel		scoreValue;
	public UILabel		bestScoreValue;
	public UILabel		getUpLabel;
	public UILabel		countdownLabel;
	public int		countdownSeconds;
	public UIButton buttonOK;
	public Tab			optionTab;
	public Texture[]	endRunBranches;
	public Texture[] endRunSavannah;
	
	/// <summary>
	/// Once set, the upgrade hint is not shown again while this stays true.
	/// </summary>
	public bool			buyShown;
	
	/// <summary>
	/// Set by GameDirector.OnGameOver, so each death's stats are counted and saved once, and not
	/// again when the fruit store returns here.
	/// </summary>
	[System.NonSerialized] public bool statsPending;
	
	private float _pointScrollTimer;
	public float pointsScrollTime = 2.0f;
	
	private int			_priceForRevive;
	
	private MainCharacterController	_mainCharacter;
	private float countdown;

	/// <summary>
	/// Cleared on each enable, so presses within one visit report only once.
	/// </summary>
	private bool _scoreReported;
	
	void OnEnable()
	{
		// reset 
		this._scoreReported = false;
		
		Jukebox.PlayWithFade(GameDirector.instance.menuMusic.name, 4.0f);
		GameData.instance.achievementData.ReportProgressForAll();
		
		_mainCharacter = GameDirector.instance.mainCharacter.GetComponent<MainCharacterController>();
		
		countdown = countdownSeconds;
		
		buttonOK.isEnabled = true;
		
		// ThereIsAnActiveInstance guards the save when no GameData instance exists.
		if (GameData.ThereIsAnActiveInstance() && statsPending)
		{
			statsPending = false;
			GameData.instance.RefreshStats();
			GameData.instance.Save();
			GameData.instance.achievementData.Save();
		}
		
		if (!buyShown && CountAvailableUpgrades() > 0)
		{
			UIManager.instance.messageUI.Show(Localization.Get("YouCanBuy"), null);
			buyShown = true;
		}
		
		UIManager.instance.fruitWidget.Show();
		
		// The revive price is fixed once per enable, from the run's total distance and how many
		// revives have been used.
		_priceForRevive = GameData.instance.GetPriceForRevive(GameDirector.instance.mainCharacterController.runTotalDistance, GameDirector.instance.reviveUsedCount);
		getUpLabel.text = Functions.GetV("GetUp", _priceForRevive);
		multiplierValue.text = GameData.instance.scoreMultiplier.ToString("N1", GameData.instance.langManager.cultureInfo) + "x";
		
		_pointScrollTimer = 0;
	}
	
	void OnDisable()
	{
		UIManager.instance.fruitWidget.Hide();
	}
	
	void Update()
	{
		_pointScrollTimer += Time.deltaTime;
		
		countdown -= Time.deltaTime;
		if (countdown <= 0)
		{
			countdown = 0;
			buttonOK.isEnabled = false;
		}
		
		// Example: with pointsScrollTime 2 and 1 s elapsed, timePct is 0.5 and a 300-fruit run
		// shows 150. Mathf.Lerp clamps t to 1, so the numbers stop at their final values.
		float timePct = _pointScrollTimer / pointsScrollTime;
		int coins		= Mathf.FloorToInt(Mathf.Lerp(0, _mainCharacter.runTotalCoins, timePct));
		int distance	= Mathf.FloorToInt(Mathf.Lerp(0, _mainCharacter.runTotalDistance, timePct));
		int score		= Mathf.FloorToInt(Mathf.Lerp(0, GameData.instance.score, timePct));
		
		fruitsValue.text			= coins.ToString("N0", GameData.instance.langManager.cultureInfo)				+ " " + Localization.Get("Fruits");
		distanceValue.text			= distance.ToString("N0", GameData.instance.langManager.cultureInfo)			+ " " + Localization.Get("Meters");
		bestDistanceValue.text		= GameData.instance.bestDistanceP.ToString("N0", GameData.instance.langManager.cultureInfo)	+ " " + Localization.Get("Meters");
		scoreValue.text				= score.ToString("N0", GameData.instance.langManager.cultureInfo)				+ " " + Localization.Get("Points");
		bestScoreValue.text			= GameData.instance.bestScoreP.ToString("N0", GameData.instance.langManager.cultureInfo)	+ " " + Localization.Get("Points");
		
		// Ceiling shows 3 for 2.1 s left, and 0 only once the countdown reaches 0.
		countdownLabel.text = "" + Mathf.CeilToInt(countdown);
		
		// Badges light as soon as the counting value reaches the stored best, which can happen
		// partway through the animation.
		bestScoreImage.enabled		= score >= GameData.instance.bestScoreP;
		bestDistanceImage.enabled	= distance >= GameData.instance.bestDistanceP;
	}
	
	private int		CountAvailableUpgrades()
	{
		return GameData.instance.BuyableBonusesCount() + GameData.instance.BuyableUpgradeCount();
	}
	
	public void    SocialButtonPressed()
	{
		ReportScore();
		
		ButtonOnLowMemory(() =>
		{
		    // Main menu is passed as the back target, so leaving options does not return to this
		    // screen.
		    UIManager.instance.optionsUIState.Enter(true, optionTab, UIManager.instance.mainMenuUIState);
			GameDirector.instance.Reset(false);
		});
	}
	
	public void    ContinueNoButtonPressed()
	{ 
		ReportScore();

		ButtonOnLowMemory(() => 
		{
			Texture[] comic;
			string target;
			
			// A stored environment#branches key selects the savannah comic and buy target;
			// otherwise branches is used.
			if (PlayerPrefs.HasKey("environment#branches"))
			{
				comic = endRunSavannah;
				target = "savannah";
			}
			else
			{
				comic = endRunBranches;
				target = "branches";
			}
			
			UIManager.instance.buyUnlockUIState.target = target;
			UIManager.instance.comicUIState.Enter(comic, UIManager.instance.mainMenuUIState, () => 
			{
				GameDirector.instance.Reset(false);
			}, true);
			
			UIManager.instance.comicUIState.ShowEndButtons();
		});
	}
	
	public void    ContinueOkButtonPressed()
	{
		// The revive is refused once the countdown has expired.
		if (countdown <= 0)
		{
			return;
		}
		
		// Example: a price of 500 with 320 coins gives neededCoins 180 and shows the message. With
		// 600 coins, 500 are spent and play resumes.
		int neededCoins = _priceForRevive - GameData.instance.coins;

		if (neededCoins <= 0)
		{
			GameData.instance.coins -= _priceForRevive;
			GameDirector.instance.UseReviveWithCoins();
			GameData.instance.Save();
			UIManager.instance.currentState = UIManager.instance.inGameUIState;
		}
		else
		{
			UIManager.instance.messageUI.Show(Functions.GetV("NotEnoughMoneyX", neededCoins), null);
		}
	}

	/// <summary>
	/// Simple method that reports a score to the current active Social/Leaderboard profile.
	/// </summary>
	private void ReportScore()
	{
		if (this._scoreReported)
		{
			return;
		}
		
		this._scoreReported = true;
		
		SocialManager.instance.ReportScore(GameData.instance.score, PluginsIDManager.instance.leaderboardID);
	}
	
	private void ShareScoreButtonPressed()
	{
		string facebookScoreLink = Localization.Get("FacebookScoreLink");
		if (VersionNumber.instance.canadaOnly)
			facebookScoreLink = "https://store.example/ca/app/jungle-runner?ls=1&mt=8";
		// %amount% is replaced with the raw score digits, without culture formatting.
		string facebookPostScoreLink = Localization.Get("FacebookPostScoreString").Replace("%amount%", GameData.instance.score.ToString());
		SocialManager.instance.FacebookPostScoreShareDialog(facebookPostScoreLink, facebookScoreLink);
	}
	
	private void MultiplierQuestionButtonPressed()
	{
		UIManager.instance.messageUI.Show(Localization.Get("MultiplierExplanation"), null);
	}
}
