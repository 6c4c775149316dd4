/*
 * Social tab of the options. Its buttons route to achievements, stats and leaderboards, and the
 * Google Play button signs in or out. RefreshButtons always shows the leaderboard button. It shows
 * playServicesCheck only when Google Play is the current social service and signed in. It runs on
 * enable, on the login event, every frame and on resume from pause.
 */
using UnityEngine;

public class SocialTab : Tab
{
	public GameObject	leaderboardButton;
	
	public GameObject	playServicesButton;
	public GameObject	playServicesCheck;
	
	private void OnEnable()
	{
		UIManager.instance.fruitWidget.Hide();
		
		// Subscribed on enable and removed on disable, so a hidden tab gets no login events.
		SocialManager.instance.gameCenterLoginSucceded += RefreshButtons;
		
		RefreshButtons();
	}
	
	private void OnDisable()
	{
		SocialManager.instance.gameCenterLoginSucceded -= RefreshButtons;
	}
	
	private void Update()
	{
		// Polling every frame catches sign-in changes from Google Play, whose events this tab does
		// not subscribe to.
		RefreshButtons();
	}
	
	private void OnApplicationPause(bool pause)
	{
		if (!pause)
		{
			RefreshButtons();
		}
	}
	
	private void AchievementsButtonPressed()
	{
		Apsalar.SendEvent("Achievementspressed");
		UIManager.instance.currentState = UIManager.instance.achievementsUIState;
	}
	
	private void StatsButtonPressed()
	{
		Apsalar.SendEvent("Statspressed");
		UIManager.instance.currentState = UIManager.instance.statsUIState;
	}

	private void LeaderboardButtonPressed()
	{
		Apsalar.SendEvent("Leadreboardpressed");
		UIManager.instance.currentState = UIManager.instance.leaderboardsUIState;
	}


	private void BackButtonPressed()
	{
		UIManager.instance.currentState = UIManager.instance.mainMenuUIState;
		
		UIManager.instance.fruitWidget.Hide();
	}

	private void FacebookButtonPressed()
    {
    }

	private void GooglePlayButtonPressed()
    {
		if (!SocialManager.instance.IsSignedIn())
		{
			SocialManager.instance.SetGooglePlaySocial();

			// Not sign in, lets try to login
			SocialManager.AuthenticateGooglePlay();
		}
		else
		{
			// Log out
			PlayGameServices.signOut();
		}
    }
    
	private void GameCenterButtonPressed()
    {
		RefreshButtons();
    }
    
    private void ConfirmLogoutFacebook()
    {
        SocialManager.instance.FacebookOff();
		RefreshButtons();
    }
    
    private void AbortLogouFacebook()
    {
        // no-op
    }
    
    private void RefreshButtons()
    {
		bool googlePlay = GooglePlayServicesNeedToLog();
		
		leaderboardButton.SetActive(true);
		
		playServicesCheck.SetActive(!googlePlay);
    }
    
	/// <summary>
	/// True unless Game Center is the current service and signed in.
	/// </summary>
	private bool GameCenterNeedToLog()
	{
        return (SocialManager.instance.GetCurrentSocial() != SocialEnum.GameCenter ||
            (SocialManager.instance.GetCurrentSocial() == SocialEnum.GameCenter && !SocialManager.instance.IsSignedIn()));
	}

	/// <summary>
	/// True unless Google Play is the current service and signed in, so the check mark shows only
	/// in that case.
	/// </summary>
	private bool GooglePlayServicesNeedToLog()
	{
		return (SocialManager.instance.GetCurrentSocial() != SocialEnum.GooglePlayServices ||
			(SocialManager.instance.GetCurrentSocial() == SocialEnum.GooglePlayServices && !SocialManager.instance.IsSignedIn()));
	}
}
