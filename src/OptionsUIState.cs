/*
 * Holds the options tabs and remembers which state to return to. Enter sets arrow visibility,
 * optionally switches tab, and stores the return state (the current state unless back is given).
 * It then makes itself current, and Back restores the stored state.
 */
using UnityEngine;

public class OptionsUIState : UIState
{
	public GameObject	loadingObject;
	public GameObject	arrows;
	public Tabs			tabs;

	private UIState backTo;
	
	public void	Enter(bool showArrows = true, Tab showTab = null, UIState back = null)
	{
		// Hidden arrows signal OptionsTab that the screen was opened from pause.
		arrows.SetActive(showArrows);
		if (showTab != null)
		{
			tabs.ShowTab(showTab);
		}
		
		if (back == null)
		{
			backTo = UIManager.instance.currentState;
		}
		else
		{
			backTo = back;
		}
		UIManager.instance.currentState = UIManager.instance.optionsUIState;
	}
	
	private void	SetLoading(bool to)
	{
		loadingObject.SetActive(to);
	}
	
	private void	Back()
	{
		UIManager.instance.currentState = backTo;
	}

	public void CreditsButtonPressed()
	{
		UIManager.instance.currentState = UIManager.instance.creditsUIState;
	}
}
