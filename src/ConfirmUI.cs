/*
 * Modal yes/no prompt: Show stores both actions, sets the text and activates the object. Either
 * button deactivates the object first, then runs its stored action if one was given.
 */
using UnityEngine;

public class ConfirmUI : UIState
{
	private System.Action _yesAction;
	private System.Action _noAction;
	
	public UILabel label;
	
	public string Text
	{
		get
		{
			return this.label.text;
		}
		set
		{
			this.label.text = value;
		}
	}
	
	public void Show(string labelText, System.Action yesAction, System.Action noAction)
	{
		_yesAction = yesAction;
		_noAction = noAction;
		
		label.text = labelText;
		
		this.gameObject.SetActive(true);
	}
	
	#region Callbacks
	private void YesButtonPressed()
	{
		this.gameObject.SetActive(false);
		
		if(_yesAction != null)
			_yesAction();
	}
	
	private void NoButtonPressed()
	{
		this.gameObject.SetActive(false);
		
		if(_noAction != null)
			_noAction();
	}
	#endregion
}
