using UnityEngine;
using UnityEngine.SocialPlatforms;

public class AchievementsUIState : UIState
{
	public UIPanel panel;
	public UIGrid grid;
	public GameObject achievementPrefab;
	
	private IAchievement[] _achievements;
	private IAchievementDescription[] _achievementDescriptions;

	private void OnEnable()	{
		SocialManager.instance.LoadAchievementDescriptions(LoadAchievementAndFill);
	}

	private void OnDisable() {
		if(grid != null) {
			for(int i = grid.transform.GetChildCount(); i > 0; i--) {
				DestroyImmediate(grid.transform.GetChild(0).gameObject);
			}
		}
	}
	
	private void BackButtonPressed() {
		UIManager.instance.currentState = UIManager.instance.optionsUIState;
	}
	
	private void GooglePlayButtonPressed() {
		#if UNITY_ANDROID
		if (!SocialManager.instance.IsSignedIn())  {
			SocialManager.instance.SetGooglePlaySocial();
			SocialManager.AuthenticateGooglePlay();
		}
		else {
			PlayGameServices.showAchievements();
		}
		#endif		
	}
	

	
	private void LoadAchievementAndFill(IAchievementDescription[] descriptions)
	{

		_achievementDescriptions = descriptions;
		SocialManager.instance.LoadAchievements(Fill);
	}

	private void Fill(IAchievement[] achievents) {

		if(grid != null) {
			for(int i = grid.transform.GetChildCount(); i > 0; i--) {
				DestroyImmediate(grid.transform.GetChild(0).gameObject);
			}
		}

		_achievements = achievents;
		UIAchievement uiAchievement = null;		
		for(int i = 0, length = _achievementDescriptions.Length; i < length; ++i) {
			uiAchievement = (Instantiate(achievementPrefab) as GameObject).GetComponent<UIAchievement>();

			uiAchievement.transform.parent = grid.transform;
			uiAchievement.transform.localScale = achievementPrefab.transform.localScale;
			
			uiAchievement.name = i.ToString("D5");
			
			uiAchievement.nameLabel.text = _achievementDescriptions[i].title;
			uiAchievement.descriptionLabel.text = "description";

			uiAchievement.Unachieved();
			uiAchievement.descriptionLabel.text = _achievementDescriptions[i].unachievedDescription;
			for(int  k= 0; k < _achievements.Length; ++k) {
				if(_achievements[k].id == _achievementDescriptions[i].id && _achievements[k].completed) {
					uiAchievement.Achieved();
					uiAchievement.descriptionLabel.text = _achievementDescriptions[i].achievedDescription;
				}
			}
			
			uiAchievement.transform.localPosition = new Vector3(0,0,-1);

		}
		grid.Reposition();
	}
}
