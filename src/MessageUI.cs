/*
 * Modal message box. Show sets the text, keeps an optional callback and activates the object. The
 * OK button hides the box first and then runs the callback if one was given.
 */
using UnityEngine;
using System;

public class MessageUI : UIState
{
	private Action _okAction;
	public UILabel label;
	
	public string Text
	{
		get { return label.text; }
		set { label.text = value; }
	}

	public void	Show(string labelText, Action okAction = null)
	{
		_okAction = okAction;
		label.text = labelText;
		gameObject.SetActive(true);
	}
		
	private void	OkButtonPressed()
	{
		gameObject.SetActive(false);
		if (_okAction != null)
		{
			_okAction();
		}
	}
}
