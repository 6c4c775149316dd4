/*
 * Drives one cooldown indicator from the main character's state. Each frame it picks a single
 * source in priority order: the rolling start bonus, then the current power-up, then the
 * extra-life autodrive. It shows that source's icon with a darker copy on top whose fillAmount is
 * the source's progress; when no source is active, both sprites are hidden. The components are
 * fetched in OnEnable, so GameDirector's main character must exist when this is enabled.
 */
using UnityEngine;

public class UIBonusCooldown : MonoBehaviour {
	private MainCharacterBonusEffects _bonusEffects = null;
	private MainCharacterPowerUpEffects _powerupsEffects = null;
	private MainCharacterController _mainCharacter = null;
	
	public UISprite backgroundSprite;
	public UISprite filledSprite;
	
	public string iconBurstID = string.Empty;
	public string iconMagnetID = string.Empty;
	public string iconShieldID = string.Empty;
	public string iconMultiplierID = string.Empty;
	
	private ExtraLifeBonus _extraLifeBonus;
	private RollingStartBonus _rollingStartBonus;
		
	void OnEnable() {
		_mainCharacter = GameDirector.instance.mainCharacter.GetComponent<MainCharacterController>();
		_bonusEffects = GameDirector.instance.mainCharacter.GetComponent<MainCharacterBonusEffects>();
		_powerupsEffects = GameDirector.instance.mainCharacter.GetComponent<MainCharacterPowerUpEffects>();
		
		// Assumes the bonuses are in BonusTypes order; with other types at these indices the casts
		// give null and Update throws.
		_extraLifeBonus = GameData.instance.bonuses[(int)BonusTypes.ExtraLife] as ExtraLifeBonus;
		_rollingStartBonus = GameData.instance.bonuses[(int)BonusTypes.RollingStart] as RollingStartBonus;
	}
	
	void Update () {

		if(_bonusEffects.IsActive(BonusTypes.RollingStart)) {
			backgroundSprite.spriteName = _rollingStartBonus.iconNameID;
			// The filled sprite's name is the background name plus "_dark", so both sprites must
			// exist for every icon.
			filledSprite.spriteName = backgroundSprite.spriteName + "_dark";
			filledSprite.enabled = true;
			backgroundSprite.enabled = true;
			filledSprite.fillAmount = _bonusEffects.rollingStartProgress;
		}
		else if(_powerupsEffects.currentPowerUp != PowerUpTypes.None) {

			// A power-up with no case here keeps whichever background sprite was set last.
			switch(_powerupsEffects.currentPowerUp) {
				case PowerUpTypes.Burst:
					backgroundSprite.spriteName = iconBurstID;
					break;
				case PowerUpTypes.Magnet:
					backgroundSprite.spriteName = iconMagnetID;
					break;
				case PowerUpTypes.Shield:
					backgroundSprite.spriteName = iconShieldID;
					break;
				case PowerUpTypes.DoublesCoins:
					backgroundSprite.spriteName = iconMultiplierID;
					break;
			}
			
			filledSprite.spriteName = backgroundSprite.spriteName + "_dark";
			filledSprite.enabled = true;
			backgroundSprite.enabled = true;
			// Example: Magnet at progress 0.4 shows iconMagnetID, with iconMagnetID_dark filled to
			// 0.4.
			filledSprite.fillAmount = _powerupsEffects.currentPowerUpProgress;
		}
		else if(_mainCharacter.IsInAutodriveReborn()) {
			backgroundSprite.spriteName = _extraLifeBonus.iconNameID;
			filledSprite.spriteName = _extraLifeBonus.iconNameID + "_dark";
			filledSprite.enabled = true;
			backgroundSprite.enabled = true;
			filledSprite.fillAmount = _mainCharacter.autodriveRebornProgress;
		}
		else {
			filledSprite.enabled = false;
			backgroundSprite.enabled = false;
		}
	}

}
