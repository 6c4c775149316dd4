/*
 * Pause menu. Options open without arrows on optionTab, resume goes through the countdown state,
 * and exit asks for confirmation first.
 */
using UnityEngine;

public class PauseUIState : UIState
{
	public Tab			optionTab;
	
	private void	OptionsButtonPressed()
	{
		UIManager.instance.optionsUIState.Enter(false, optionTab);
	}
	
	private void	ExitButtonPressed()
	{
		UIManager.instance.confirmUI.Show(Localization.Get("ConfirmBackToMenu"), ConfirmExit, AbortExit);
	}
	
	private void	ResumeButtonPressed()
	{
		UIManager.instance.currentState = UIManager.instance.resumeGameCountdownUIState;
	}
	
	
	/// <summary>
	/// Reports and saves stats and achievements, restores Time.timeScale to 1, resets the game
	/// director, and then returns to the main menu.
	/// </summary>
	private void    ConfirmExit()
	{
		GameData.instance.achievementData.ReportProgressForAll();
		GameData.instance.RefreshStats();
		GameData.instance.Save();
		GameData.instance.achievementData.Save();
		
		Time.timeScale = 1;
		GameDirector.instance.Reset(false);
		UIManager.instance.currentState = UIManager.instance.mainMenuUIState;
	}
	
	private void	AbortExit()
	{
		//no-op
	}
}
