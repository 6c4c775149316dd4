/*
 * Statistics screen that fills its labels from GameData each time it is enabled and returns to the
 * options state on back. "N0" formats with digit grouping and no decimals in the language
 * manager's culture, for example 12,345 in en-US.
 */
using UnityEngine;

public class StatsUIState : UIState
{
	public UILabel	bestCoinsValueLabel;
	public UILabel	bestScoreValueLabel;
	public UILabel	bestDistanceValueLabel;
	public UILabel	totalCoinsValueLabel;
	public UILabel	totalPowerUpsValueLabel;
	public UILabel	totalDistanceValueLabel;
	public UILabel	totalJumpsValueLabel;
	public UILabel	totalSlideValueLabel;
	public UILabel	totalChangeLaneValueLabel;

	private void OnEnable()
	{
		// Values are read only on enable, so the labels do not change while the screen stays open.
		GameData gd = GameData.instance;
		
		bestCoinsValueLabel.text		= gd.bestCoins.ToString("N0", GameData.instance.langManager.cultureInfo);
		bestScoreValueLabel.text	= gd.bestScore.ToString("N0", GameData.instance.langManager.cultureInfo);
		bestDistanceValueLabel.text	= gd.bestDistance.ToString("N0", GameData.instance.langManager.cultureInfo);
		totalCoinsValueLabel.text	= gd.totalCoins.ToString("N0", GameData.instance.langManager.cultureInfo);
		totalPowerUpsValueLabel.text = gd.totalPowerUps.ToString("N0", GameData.instance.langManager.cultureInfo);
		totalDistanceValueLabel.text	= gd.totalDistance.ToString("N0", GameData.instance.langManager.cultureInfo);
		totalJumpsValueLabel.text	= gd.totalJumps.ToString("N0", GameData.instance.langManager.cultureInfo);
		totalSlideValueLabel.text	= gd.totalSlide.ToString("N0", GameData.instance.langManager.cultureInfo);
		totalChangeLaneValueLabel.text	= gd.totalChangeLane.ToString("N0", GameData.instance.langManager.cultureInfo);
	}
	
	private void	BackButtonPressed()
	{
		// Back always goes to optionsUIState.
		UIManager.instance.currentState = UIManager.instance.optionsUIState;
	}
}
