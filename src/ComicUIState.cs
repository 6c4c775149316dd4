/*
 * Shows a sequence of comic textures one page at a time and then switches to a stored next UI
 * state. Enter sets the pages, the next state and an optional callback, hides every button panel
 * and shows page 0. Next advances when RightControl is pressed; past the last page it runs the
 * state change and the callback in the order onNextBefore selects. The button handlers send an
 * analytics event and run their reset and navigation inside ButtonOnLowMemory.
 */
using UnityEngine;

public class ComicUIState : UIState 
{
	public GameObject [] start;
	public GameObject [] end;
	public UITexture comic;
	
	private UIState nextState;
	private Texture [] images;
	private System.Action onNext;
	private bool onNextBefore;
	
	void OnEnable()
	{
	// Fits the comic to the screen width in NGUI units while keeping its aspect: with a 720-unit
	// NGUI height on a 1280x720 screen, scale is 1, width becomes 1280 and a 2:1 texture gets
	// height 640.
	float aspect = (float)comic.width/(float)comic.height;
	float scale = (float)UIManager.NGUIheight/(float)Screen.height;
	comic.width = Mathf.RoundToInt(Screen.width*scale); 
	comic.height = Mathf.RoundToInt(this.comic.width/aspect);
	
		if (nextState is MainMenuUIState){
			ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.GameOver);
		}
	}
	
	void OnDisable()
	{
		SetAllPanels(false);
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.RightControl))
			Next();
	}
		
	private int currentPage;

	#region UI callbacks
	private void Next()
	{
				// Reached the last page
				if(++currentPage >= images.Length)
				{
					// When onNextBefore is true the callback runs before currentState changes,
					// otherwise after it.
					if(!onNextBefore)
						UIManager.instance.currentState = nextState;
					
					if(this.onNext != null)
						this.onNext();
					
					if(onNextBefore)
						UIManager.instance.currentState = nextState;
				}
				else
					ShowPage();
	}
	
	private void ButtonFollow()
	{
	Apsalar.SendEvent("Continuepressed");	
	// Set true as soon as any environment is still locked; in that case the player is sent to the
	// unlock screen, with back leading to the main menu.
	bool unlocked = 	false;
					
		// Check whether any environment is still locked
		foreach(Environment e in WorldDirector.instance.environments)
		{
			if(!e.cinfo.unlocked)
			{
				// There is at least one locked NotCopyrightedEnvironment left
				unlocked = true;
				break;
			}
		}
		
		// Go to the corresponding screen
		if(unlocked)
			ButtonOnLowMemory(()=>{
				GameDirector.instance.Reset(false);
		
				UIManager.instance.buyUnlockUIState.uiToGoWhenBackIsPressed = UIManager.instance.mainMenuUIState;
				UIManager.instance.currentState = UIManager.instance.buyUnlockUIState;
					});
		else
		{
			// Load this NotCopyrightedEnvironment later
			PlayerPrefs.SetString("LoadEnv", UIManager.instance.buyUnlockUIState.target);

			ButtonHome();
		}
	}
	
	private void ButtonHome()
	{
	Apsalar.SendEvent("Endpressed");
	ButtonOnLowMemory(()=>{
		GameDirector.instance.Reset(false);
	
		UIManager.instance.currentState = UIManager.instance.mainMenuUIState;
		});
	}
	
	private void ButtonReplay()
	{
	Apsalar.SendEvent("Restartpressed");			
	ButtonOnLowMemory(()=>{
		GameDirector.instance.Reset(true);
	
		UIManager.instance.currentState = UIManager.instance.inGameUIState;
		GameDirector.instance.StartRunning(true);
						});
	}
	#endregion
	
	#region Sub-Panels management
	public void ShowStartButtons()
	{
		SetPanel(this.start, true);
	}
	public void ShowEndButtons()
	{
		SetPanel(this.end, true);
	}
	
	private void ShowPage(int page = -1)
	{
		// A negative page keeps currentPage, so the call only refreshes the shown texture.
		if(page >= 0)
			currentPage = page;
		comic.mainTexture = images[currentPage];
	}

	private void SetAllPanels(bool to)
	{
		// The start and end button sets are always switched together.
		GameObject [][] subpanels = {start, end};
		foreach(GameObject [] subpanel in subpanels)
			SetPanel(subpanel, to);
	}
	
	private void SetPanel(GameObject [] panelList, bool to)
	{
		foreach(GameObject panel in panelList)
			panel.SetActive(to);
	}
	#endregion
	
	public void Enter(Texture [] comics, UIState next, System.Action callback = null, bool onNextBeforeState = false)
	{
		this.images = comics;
		
		this.nextState = next;
		this.onNext = callback;
		this.onNextBefore = onNextBeforeState;
		
		SetAllPanels(false);
		ShowPage(0);
		
		UIManager.instance.currentState = this;
	}
		
	// Animation management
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
}
