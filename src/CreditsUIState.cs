/*
 * Its back button returns the UI to the options state.
 */
using UnityEngine;

public class CreditsUIState : UIState 
{
	public virtual void BackButtonPressed(GameObject btn)
	{
       UIManager.instance.currentState = UIManager.instance.optionsUIState;		
	}
}
