using UnityEngine;

/// <summary>
/// Startup splash that switches to the main menu once, after a delay.
/// </summary>
public class InitialLoadingUIState : UIState
{
	#region Serialized members
	public UISprite splash;
	
	public float waitingAfterUnloadTime = 1.0f;

	public float _waitingAfterUnloadTimer = 1.0f;
	#endregion
	
	#region MonoBehaviour implementation
	void OnEnable()
	{
		// Low-memory devices wait waitingAfterUnloadTime; other devices wait a fixed 0.5 s.
		if(InGameQualityManager.lowMemoryDevice == true)
			this._waitingAfterUnloadTimer = waitingAfterUnloadTime;
		else
			this._waitingAfterUnloadTimer = 0.5f;
	}
	
	void Update()
	{
		// Checking > 0 first means the switch fires only once, since the timer stays at or below 0
		// afterwards.
		if(_waitingAfterUnloadTimer > 0.0f)
		{
			// Scaled time, so the countdown does not advance while Time.timeScale is 0.
			_waitingAfterUnloadTimer -= Time.deltaTime;
			
			if(_waitingAfterUnloadTimer <= 0.0f)
			{
				UIManager.instance.currentState = UIManager.instance.mainMenuUIState;
			}
		}
	}
	#endregion
	
	#region UIState implementation
	public override void PlayOpenAnimation()
	{
		// Immediately sending OnOpenAnimationEnded as there is no open animation to play
		UIManager.instance.gameObject.SendMessage("OnOpenAnimationEnded");
	}
	
	public override void PlayCloseAnimation()
	{
		// Immediately sending OnCloseAnimationEnded as there is no close animation to play
		UIManager.instance.gameObject.SendMessage("OnCloseAnimationEnded");
	}
	#endregion
}
