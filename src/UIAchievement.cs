/*
 * Switches an achievement row between its achieved and unachieved looks by swapping the icon and
 * background sprite names and dimming both labels to disabledLabelAlpha.
 */
using UnityEngine;

public class UIAchievement : MonoBehaviour {

	public UILabel nameLabel;
	
	public UILabel descriptionLabel;
		
	public string normalIcoSprite;
	
	public string disabledIcoSprite;
	
	public string normalBkgSprite;
	
	public string disabledBkgSprite;

	public float disabledLabelAlpha = 0.5f;

	private UISprite _icon;
	
	private UISprite _background;

	// Use this for initialization
	void Awake () {
		// Needs children named "Icon" and "Background" that have UISprite components; Achieved and
		// Unachieved use them, so neither may be called before Awake.
		_icon = transform.FindChild("Icon").GetComponent<UISprite>();
		
		_background = transform.FindChild("Background").GetComponent<UISprite>();
	}
	
	public void Unachieved() {
		_icon.spriteName = disabledIcoSprite;
		_background.spriteName = disabledBkgSprite;
		nameLabel.alpha = disabledLabelAlpha;
		descriptionLabel.alpha = disabledLabelAlpha;
	}

	public void Achieved() {
		_icon.spriteName = normalIcoSprite;
		_background.spriteName = normalBkgSprite;
		nameLabel.alpha = 1;
		descriptionLabel.alpha = 1;
	}
	
}
