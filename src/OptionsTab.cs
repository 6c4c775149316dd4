/*
 * Options tab bound to GameData. Each enable clears the panel's loading indicator, copies volume,
 * sensitivity and tutorial values into the controls, and hides the fruit widget. Slider and toggle
 * callbacks write back to GameData as values change, and disabling the tab saves it.
 */
using UnityEngine;

public class OptionsTab : Tab
{
	public UISlider		musicSlider;
	public UISlider		soundSlider;
	public UISlider		sensSlider;
	public UIToggle		tutorialCheck;
	public GameObject	extraButtons;
	
	/// <summary>
	/// Virtual so a derived tab can extend the field setup.
	/// </summary>
	protected virtual void InitFields()
	{
		musicSlider.sliderValue = GameData.instance.musicVolume;
		soundSlider.sliderValue = GameData.instance.soundVolume;
		sensSlider.sliderValue = GameData.instance.controlSensivity;

		// Hidden arrows mean the options were opened from a pause (PauseUIState enters without
		// them), which shows the extra buttons and tutorial toggle.
		bool isFromPause = !UIManager.instance.optionsUIState.arrows.activeSelf;
		
		extraButtons.SetActive(isFromPause);
		if (isFromPause)
		{
			// Checked means the tutorial will run again: tutorialDone 0 shows as checked, the
			// inverse of OnTutorialCheckPressed's mapping.
			tutorialCheck.isChecked = (GameData.instance.tutorialDone == 0);
		}
		
	}
	
	private void OnEnable()
	{
		// Turns the loading indicator off through a SetLoading message to the master panel.
		master.panel.SendMessage("SetLoading", false);
		
		InitFields();
		UIManager.instance.fruitWidget.Hide();
	}
	
	private void OnDisable()
	{
		GameData.instance.Save();
	}

	protected virtual void BackButtonPressed()
	{
		UIManager.instance.currentState = UIManager.instance.mainMenuUIState;
	}
	
	private void CreditsButtonPressed()
	{
		UIManager.instance.currentState = UIManager.instance.creditsUIState;
	}

	public void OnTutorialCheckPressed()
	{
		// Checked stores 0 and unchecked stores 1.
		GameData.instance.tutorialDone = UIToggle.current.value ? 0 : 1;
	}
	
	/// <summary>
	/// UIProgressBar.current is the control raising the change, so these handlers work only when
	/// called from a slider's change event.
	/// </summary>
	public void OnSoundSliderChange()
	{
		GameData.instance.soundVolume = UIProgressBar.current.value;
	}

	public void OnMusicSliderChange()
	{
		GameData.instance.musicVolume = UIProgressBar.current.value;
	}
	
	public void OnSensivitySliderChange()
	{
		GameData.instance.controlSensivity = UIProgressBar.current.value;
	}
}
