using UnityEngine;

/// <summary>
/// Coin counter. Refresh runs every frame, but the label is only rebuilt when coins change.
/// </summary>
public class FruitWidget : UIState 
{
	public UILabel label;
	
	// True when shown
	bool _shown;
	
	public GameObject plusButton;

	// Private copy of UI manager
	private UIManager _uim;
	
	// Use this for initialization
	void Start () 
	{
		_uim = UIManager.instance;
	}
	
	/// <summary>
	/// -1 makes the first Refresh write the label, provided coins is never -1.
	/// </summary>
	private int _lastRefreshCoin = -1;
	void Update () 
	{
		Refresh();
	}
	
	public void Refresh()
	{
		// If there are any new fruits
		if(_lastRefreshCoin != GameData.instance.coins)
		{
			// Update label
			this._lastRefreshCoin = GameData.instance.coins;
			label.text = string.Empty + _lastRefreshCoin.ToString("N0", GameData.instance.langManager.cultureInfo);
		}
		
		// Hide the plus button in the buyFruits UIState menu
		if(this.plusButton)
			this.plusButton.SetActive(_uim.currentState != _uim.buyFruitUIState);
	}
	
	/// <summary>
	/// Use this instead of activating the gameobject because we take care of the
	/// animation here
	/// </summary>
	public void Show()
	{
		// The _shown guard avoids replaying the open animation when the widget is already visible.
		if(!_shown)
		{
			gameObject.SetActive(true);
			animation.Play("OpenFruitWidget", PlayMode.StopAll);
			_shown = true;
		}

		// Update label
		Refresh();
	}
	
	/// <summary>
	/// Use this instead of activating the gameobject because we take care of the
	/// animation here
	/// </summary>
	public void Hide()
	{
		// Does not deactivate the GameObject, so Update keeps running.
		if(_shown)
		{
			animation.Play("CloseFruitWidget", PlayMode.StopAll);
			_shown = false;
		}
	}
	
#region Callbacks 
	public void ShowBuyFruits()
	{
	Apsalar.SendEvent("Fruitmarketpressed");			
		// Back from the buy screen returns to whichever state opened it.
		UIManager.instance.buyFruitUIState.uiToGoWhenBackIsPressed = UIManager.instance.currentState;

		UIManager.instance.currentState =  UIManager.instance.buyFruitUIState;
	}
#endregion		
}
