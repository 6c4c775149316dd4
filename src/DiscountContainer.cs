/*
 * Pushes amount and text into two labels through write-only setters; show and hide toggle the
 * object.
 */
using UnityEngine;

public class DiscountContainer : MonoBehaviour
{
	public UILabel _amount;
	public UILabel _text;
	
	public string amount
	{
		set
		{
			this._amount.text = value;
		}
	}
	
	public string text
	{
		set
		{
			this._text.text = value;
		}
	}
	
	public void show()
	{
		this.gameObject.SetActive(true);
	}
	
	public void hide()
	{
		this.gameObject.SetActive(false);
	}
		
}
