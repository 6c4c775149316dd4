using UnityEngine;
using System;

/// <summary>
/// Picker for character and environment. Both indices wrap around at either end of their lists.
/// </summary>
public class CharacterSelectionUIState : UIState 
{
	public UILabel charNameLabel;
	
	public UILabel envLabel;
	public UISprite envSprite;
	
	// These two are shown when the character/environment is locked
	public UISprite lockedChar;
	public UISprite lockedEnv;
	
	// The index of the prev NotCopyrightedCharacter from the list found in GameDirector
	private int _previousCharacterIndex;
	// A copy of GameDirector.currentEnvironmentIndex for changing NotCopyrightedEnvironment change
	private int _currentEnvIndex;
	
	// The game object waiting indicator to show during changing some character/environment properties
	public GameObject loadingObject;
	
	// GameObjects used to switch with character or NotCopyrightedEnvironment change
	public GameObject charNext;
	public GameObject charPrev;
	public GameObject envNext;
	public GameObject envPrev;
	
	// used to swipe envs
	private SwipeDetector _guiSwipeDetector;
		
	// Use this for initialization
	public void OnEnable()
	{
		string lastEnv = PlayerPrefs.GetString("LoadEnv");
		
		// If there is not the needed NotCopyrightedEnvironment, select the first
		Environment env = Array.Find(WorldDirector.instance.environments, en => en != null && en.cinfo.nameID == lastEnv); 
		if(env == null)
		{
			// Keeps _currentEnvIndex as it stands, which is 0 before any selection has been made.
			EnvRefresh();
		}
		// Or select the needed NotCopyrightedEnvironment properties
		else
			EnvSel(env);
		
		// Matching the previous index to the selected one makes CharRefresh do nothing here, so
		// entering the screen never rebuilds the character.
		_previousCharacterIndex = GameData.instance.selectedCharacterIndex;
		
		CharRefresh();
		CharRefreshInfos();
		
		// Hide the loading indicators
		loadingObject.SetActiveRecursively(false);
		
		this._guiSwipeDetector = UIManager.instance.guiSwipeDetector;
	}
	
	public void OnDisable()
	{
		if(GameData.ThereIsAnActiveInstance() == true)
			GameData.instance.SaveCharacters();
	}
	
	#region Set new character button pressed
	public void CharNextPressed()
	{		
		// In the animation end we'll update the shown character
		GameDirector.instance.mainCharacter.GetComponent<MainCharacterController>().GoToSelectionOut(OnOutAnimEnded);
	
		// Character changed
		_previousCharacterIndex = GameData.instance.selectedCharacterIndex;
	
		// Set the appropriate index for the following character
		GameData.instance.selectedCharacterIndex = GameData.instance.selectedCharacterIndex < GameDirector.instance.characters.Length-1 		?
													GameData.instance.selectedCharacterIndex+1																				:
													0;
	}
	
	public void CharPrevPressed()
	{		
		// In the animation end we'll update the shown character
		GameDirector.instance.mainCharacter.GetComponent<MainCharacterController>().GoToSelectionOut(OnOutAnimEnded);
	
		// Character changed
		_previousCharacterIndex = GameData.instance.selectedCharacterIndex;
	
		// Set the appropriate index for the following character
		GameData.instance.selectedCharacterIndex = GameData.instance.selectedCharacterIndex > 0 		?
													GameData.instance.selectedCharacterIndex-1																				:
													GameDirector.instance.characters.Length-1;
	}
	#endregion
	
	#region Set new environment button pressed
	public void EnvNextPressed()
	{
		_currentEnvIndex = _currentEnvIndex < WorldDirector.instance.environments.Length-1 				?
							_currentEnvIndex+1																								:
							0;
		
		EnvRefresh();
	}
	
	public void EnvPrevPressed()
	{
		_currentEnvIndex = _currentEnvIndex > 0 				?
							_currentEnvIndex-1																								:
							WorldDirector.instance.environments.Length-1;
		
		EnvRefresh();
	}

	public void EnvSel(Environment env)
	{
		// env.order is used as the index, so every order in 0..Length-1 must belong to an
		// environment. For an order with none, EnvRefresh's lookup returns null.
		_currentEnvIndex = env.order;
		EnvRefresh();
	}	
	#endregion

	private void CharRefresh()
	{
		// If we are changing to a different character
		if(_previousCharacterIndex != GameData.instance.selectedCharacterIndex)
		{
			// Delete the previous one
			GameObject.Destroy(GameDirector.instance.mainCharacter);
		
			// Show the new one
			GameDirector.instance.ChangeCharacter(GameData.instance.selectedCharacterIndex);
			
			CharRefreshInfos();
		}
	}
	
	private void CharRefreshInfos()
	{
		CharacterInfos iChar = GameDirector.instance.characters[GameData.instance.selectedCharacterIndex].GetComponent<CharacterInfos>();

		// Set the character name
		charNameLabel.text = Localization.Get(iChar.nameID);
		
		// Hide or show the lock
		// This property is updated whenever we leave the selection screen (otherwise the screens in the MainMenu and the character selection regenerate and that's slow)

		this.lockedChar.gameObject.SetActive(!iChar.unlocked);

		// The character was shown so it's unlocked
		GameData.instance.achievementData.CharacterUnlocked();
	}
	
	private void EnvRefresh()
	{
		// Select the currently selected NotCopyrightedEnvironment
		Environment env = Array.Find(WorldDirector.instance.environments, en => en.order == this._currentEnvIndex);
		
		// Refresh graphics
		this.envSprite.spriteName = env.selectSpriteTitle;
		this.envLabel.text = Localization.Get(env.cinfo.nameID);
		
		// And preload it immediately
		WorldDirector.instance.PrepareToChangeEnvironment(env.index);
		
		// Refresh lock state
		this.lockedEnv.gameObject.SetActive(!env.cinfo.unlocked);
		
		// Remember which Env was last selected
		PlayerPrefs.SetString("LoadEnv", env.cinfo.nameID);
	}
	
	private void OnOutAnimEnded()
	{
		// CharRefresh may destroy and recreate mainCharacter, so the in animation is fetched from
		// the new instance.
		CharRefresh();

		// Show the character in selection
        GameDirector.instance.mainCharacter.GetComponent<MainCharacterController>().GoToSelectionIn(OnInAnimEnded);
	}
	
	private void OnInAnimEnded()
	{
	}
}
