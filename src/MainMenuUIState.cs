/*
 * Main menu screen. Each enable shows an ad interstitial at the startup location the first time
 * and at the home-screen location afterward. It also fades in menu music, reports achievement
 * progress once game data is ready, and shows the menu's buttons and panels; disabling hides them.
 * All three play entry points funnel into Play. Play starts the intro comic and the run when both
 * the selected character and the next environment are unlocked; otherwise it opens the buy/unlock
 * screen with a target picked from which entry point was used.
 */
using UnityEngine;
using System;

public class MainMenuUIState : UIState
{
	enum PlayX
	{
		BUTTON,
		ENV,
		CHAR,
	}

	public UILabel		versionLabel;
	public Animation	internalPanel;
	public Animation	titlelPanel;
	public GameObject	optionButton;
	public GameObject	moreAppsButton;
	public Texture[]	startRunComic;

	[NonSerialized]
	public	CharacterSelectionUIState	charSelUIState;
	
	/// <summary>
	/// Separates the first enable from later returns to the menu, for choosing the ad location.
	/// </summary>
	private	bool						firstStart = true;
	
	// Awake is not called if the gameobject is not enabled
	private void Awake()
	{
		charSelUIState = GetComponent<CharacterSelectionUIState>();
	}
	
	private void Start()
	{
		if (versionLabel != null)
		{
			versionLabel.text = "v " + VersionNumber.instance.versionNumberString;
		}
		
		// starting purchases
		StoreManager.instance.RestorePurchases();
	}
	
	private void OnApplicationPause(bool paused)
	{
		Debug.Log("OnApplicationPause: " + paused);
	}
	
	private void OnEnable()
	{
		if (firstStart)
		{
			firstStart = false;
			ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Startup);
		}
		else
		{
			ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.HomeScreen);
		}
		
		Jukebox.PlayWithFade(GameDirector.instance.menuMusic.name, 4.0f);

		// Skips achievement reporting until game data has finished initializing.
		if (GameData.instance.initialized)
		{
			GameData.instance.achievementData.ReportProgressForAll();
		}

		// enabling the more apps button if it shows
		moreAppsButton.SetActive(true);
		optionButton.SetActive(true);

		titlelPanel.gameObject.SetActive(true);
		internalPanel.gameObject.SetActive(true);
		
		UIManager.instance.fruitWidget.Hide();
	}
	
	private void OnDisable()
	{
		// Unity's bool conversion is false for destroyed objects, so these checks also cover
		// teardown.
		if (moreAppsButton)
		{
			moreAppsButton.SetActive(false);
		}
		if (optionButton)
		{
			optionButton.SetActive(false);
		}
		if (titlelPanel)
		{
			titlelPanel.gameObject.SetActive(false);
		}
		
		if (internalPanel)
		{
			internalPanel.gameObject.SetActive(false);
		}
	}
	
	private void		Update()
	{
		// Right Control acts as a keyboard shortcut for the play button.
		if (Input.GetKeyDown(KeyCode.RightControl)) // DEBUG: make sure differentiation between buy and play
		{
			PlayButton();
		}
	}
	
	public void	OptionsButtonPressed()
	{
		Apsalar.SendEvent("Optionspressed");
		UIManager.instance.optionsUIState.Enter();
	}
	
	public void	OnMoreAppsPressed()
	{
		ChartboostSDK.Chartboost.showMoreApps(ChartboostSDK.CBLocation.Default);
	}
	
	public void	PlayCharacter()
	{
		Play(PlayX.CHAR);
	}
	
	public void	PlayEnv()
	{
		Play(PlayX.ENV);
	}
	
	public void	PlayButton()
	{
		Play(PlayX.BUTTON);
	}
	
	private void	Play(PlayX px)
	{
		// Both the selected character and the next environment expose an unlocked flag through
		// CharacterInfos.
		CharacterInfos ch = GameDirector.instance.characters[GameData.instance.selectedCharacterIndex].GetComponent<CharacterInfos>();
		CharacterInfos env = WorldDirector.instance.nextEnvironment.cinfo;
		
		if (ch.unlocked && env.unlocked)
		{
			Apsalar.SendEvent("Taptorun");
			// The comic plays startRunComic and then moves to the in-game state. Its callback
			// starts the run.
			UIManager.instance.comicUIState.Enter(startRunComic, UIManager.instance.inGameUIState, () => { 
				GameDirector.instance.StartRunning(false);
			}, false);
			UIManager.instance.comicUIState.ShowStartButtons();
		}
		else
		{
			// Back from the buy screen returns to this menu.
			UIManager.instance.buyUnlockUIState.uiToGoWhenBackIsPressed = this;
			// Example: the character entry with a locked character sends "chars". Otherwise a
			// locked environment sends its nameID. A locked character reached from another entry
			// falls through to the last branch, which also sends "chars".
			if (px == PlayX.CHAR && !ch.unlocked)
			{
				UIManager.instance.buyUnlockUIState.target = "chars";
			}
			else if (!env.unlocked)
			{
				UIManager.instance.buyUnlockUIState.target = env.nameID;
			}
			else
			{
				UIManager.instance.buyUnlockUIState.target = "chars"; // should never happen
			}
			UIManager.instance.currentState = UIManager.instance.buyUnlockUIState;
		}
	}
	
	/// <summary>
	/// Only the main panel's animation carries the OnOpenAnimationEnded callback name. The title
	/// animation just plays.
	/// </summary>
	public override void PlayOpenAnimation()
	{
		// panel title
		titlelPanel.animation.Play("Open", PlayMode.StopAll);
		// panel main
		this.PlayAnimation(internalPanel, "OpenFromBottom", "OnOpenAnimationEnded");
	}
	
	public override void PlayCloseAnimation()
	{
		// panel title
		titlelPanel.animation.Play("Close", PlayMode.StopAll);
		// panel main
		this.PlayAnimation(internalPanel, "CloseToBottom", "OnCloseAnimationEnded");
	}
}
