using UnityEngine;

/// <summary>
/// HUD during a run. It sets the in-game time scale when enabled and refreshes the labels every
/// frame.
/// </summary>
public class InGameUIState : UIState
{
	// The top/bottom panel elements
	public Animation mainBottomPanel;
	public Animation[] topPanel;
	public Animation[] bottomPanels;
	
	// Buttons
	public GameObject slowMotionButton;
	public GameObject mangoSaladButton;

	// Labels
	public UILabel multiplier;
	public UILabel scoreValue;
	public UILabel distanceValue;
	public UILabel fruitValue;
		
	// Private copy of the main character reference
	private MainCharacterController _mainCharacterController;
	
	private MainCharacterBonusEffects _mainCharBonusEffect;
	
	// Private reference to the GameData (so we don't have to refer "GameData.instance" all the time)
	private GameData _gd;

	/// <summary>
	/// -1 forces the first Update to write the labels.
	/// </summary>
	private int _distanceValue = -1;
	private int _fruitValue = -1;

	void Update()
	{
		// Refresh the amount of distance traveled
		if(_distanceValue != Mathf.FloorToInt(_mainCharacterController.runTotalDistance))
		{
			_distanceValue = Mathf.FloorToInt(_mainCharacterController.runTotalDistance);
			distanceValue.text = string.Empty + _distanceValue.ToString("N0", GameData.instance.langManager.cultureInfo) + " m";
		}
		
		// Refresh the score
		this.scoreValue.text = this._gd.score.ToString();
		
		// Refresh the amount of coins
		if(_fruitValue != Mathf.FloorToInt(_mainCharacterController.runTotalCoins))
		{
			_fruitValue = Mathf.FloorToInt(_mainCharacterController.runTotalCoins);
			fruitValue.text = string.Empty + _fruitValue.ToString("N0", GameData.instance.langManager.cultureInfo);
		}
		
		// Refresh score multiplier
		multiplier.text = "x" + this._gd.scoreMultiplier.ToString("N1", GameData.instance.langManager.cultureInfo);
	}
	
	void OnEnable()
	{
		// Set the in-game time scale
		Time.timeScale = GameDirector.instance.inGameTimeScale;
		// Only a tutorial prompt freezes the in-game time: OnDisable hid it, so it shows again
		if(Time.timeScale == 0)
			UIManager.instance.tutorialUI.gameObject.SetActiveRecursively(true);
		
		// Save the reference for future use (and for easier reading)
		_mainCharacterController = GameDirector.instance.mainCharacterController;
		_mainCharBonusEffect = _mainCharacterController.GetComponent<MainCharacterBonusEffects>();
				
		// Save reference for future use
		_gd = GameData.instance;
	}

	// Show the bonus buttons when the bonuses are available
	private void UpdateButtons()
	{
		this.slowMotionButton.SetActive(this._mainCharBonusEffect.slowMotionAvailable);
		this.mangoSaladButton.SetActive(this._mainCharBonusEffect.mangoSaladAvailable);
	}

	void OnDisable()
	{
		// Disable tutorials if any
		if((bool) UIManager.instance.tutorialUI)
			UIManager.instance.tutorialUI.gameObject.SetActiveRecursively(false);
	}
	
#region Callbacks
	public void PauseButtonPressed(GameObject btn) 
	{	
		// Time stops before the pause screen opens. OnEnable here restores it when the HUD comes
		// back.
		Time.timeScale = 0;
		// Show the pause UIState
		UIManager.instance.currentState = UIManager.instance.pauseUIState;		
	}
		
	public void SlowMotionButtonPressed(GameObject btn)
	{
		// Pressing while the effect is already active does nothing.
		if(_mainCharBonusEffect.IsActive(BonusTypes.SlowMotion) == false)
			{
				_mainCharBonusEffect.ActivateSlowMotion(); 	
				this.slowMotionButton.SetActive(false);
		
		_gd.achievementData.SlowMotion();
		// Uses up one owned bonus. The clamp keeps the count within 0..maxPermitted, so at 0 owned
		// it stays 0.
		_gd.bonuses[(int)BonusTypes.SlowMotion].owned = Mathf.Clamp(_gd.bonuses[(int)BonusTypes.SlowMotion].owned-1,0,_gd.bonuses[(int)BonusTypes.SlowMotion].maxPermitted);
			}
	}
	
	public void MangoSaladButtonPressed(GameObject btn)
	{
		if(_mainCharBonusEffect.IsActive(BonusTypes.MangoSalad) == false)
		{
			_mainCharBonusEffect.ActivateMangoSalad();  		
			this.mangoSaladButton.SetActive(false);
		
		_gd.achievementData.MangoSalad();
		_gd.bonuses[(int)BonusTypes.MangoSalad].owned = Mathf.Clamp(_gd.bonuses[(int)BonusTypes.MangoSalad].owned-1,0,_gd.bonuses[(int)BonusTypes.MangoSalad].maxPermitted);
		}
	}
#endregion
		
	// Animation management
	public override void PlayOpenAnimation()
	{
		for(int i = 0; i < this.topPanel.Length; ++i)
			this.topPanel[i].animation.Play("Open", PlayMode.StopAll);
		
		for(int i = 0; i < this.bottomPanels.Length; ++i)
			this.bottomPanels[i].animation.Play("OpenFromBottom", PlayMode.StopAll);
		
		// Only mainBottomPanel sends the end message, so the other panels are not waited for.
		PlayAnimation(this.mainBottomPanel, "OpenFromBottom", "OnOpenAnimationEnded");
	}
	
	public override void PlayCloseAnimation()
	{
		for(int i = 0; i < this.topPanel.Length; ++i)
			this.topPanel[i].animation.Play("Close", PlayMode.StopAll);
		
		for(int i = 0; i < this.bottomPanels.Length; ++i)
			this.bottomPanels[i].animation.Play("CloseToBottom", PlayMode.StopAll);

		
		// Same rule as on opening: only the main bottom panel reports the end.
		PlayAnimation(this.mainBottomPanel, "CloseToBottom", "OnCloseAnimationEnded");
	}
	
	
	/// <summary>
	/// Going to the background pauses the game. On resume nothing happens, so the pause screen
	/// stays up.
	/// </summary>
	public void OnApplicationPause(bool pause)
	{
		if(pause)
		{
			PauseButtonPressed(null);
		}
	}
}
