/*
 * Scene singleton that shows one UIState screen at a time. Assigning currentState starts the close
 * animation of the current screen. UIState.PlayAnimation sends the animation end messages to this
 * object: OnCloseAnimationEnded activates and opens the next screen, and OnOpenAnimationEnded
 * completes the opening. A request made while a screen is opening is held and applied when the
 * opening ends, and a later request replaces an earlier one.
 */
using UnityEngine;

public class UIManager : MonoBehaviour {
	//Static access to this singleton
	private static UIManager _instance = null;
	public static UIManager instance {
		get {
			if(!_instance) {
				_instance = FindObjectOfType(typeof(UIManager)) as UIManager;
			}
			if(!_instance) {
				Debug.LogError("Could not locate an UIManager object");
			}
			return _instance;
		}
	}
	
	// Weither an instance of UIManager can be found
	public static bool ThereIsAnActiveInstance(){
		return _instance != null && _instance.gameObject != null;
	}

	public SwipeDetector guiSwipeDetector;
	
	#region UI stuff
	
	public AchievementsUIState achievementsUIState = null;
	public BuyXUIState buyUnlockUIState = null;
	public BuyXUIState buyFruitUIState = null;
	public InGameUIState inGameUIState = null;
	public ComicUIState comicUIState = null;
	public LeaderboardsUIState leaderboardsUIState = null;
	public MainMenuUIState mainMenuUIState = null;
	public OptionsUIState optionsUIState = null;
	public PauseUIState pauseUIState = null;
	public PostGameUIState postGameUIState = null;
	public CreditsUIState creditsUIState = null;
	public ResumeGameCountdownUIState resumeGameCountdownUIState = null;
	public StatsUIState statsUIState = null;
	public ChangeEnvironmentUIState changeEnvironmentUIState = null;

	public ConfirmUI confirmUI = null;
	public MessageUI messageUI = null;
	public FruitWidget fruitWidget = null;
	public TutorialUI tutorialUI = null;

	public UIState startingState = null;
	
	private UIState _currentState = null;
	private UIState _nextState = null;
	private UIState _nextStateAfterOpening = null;
	
	public UIState currentState {
		get {
			return _currentState;
		}
		set {
			switch(_direction) {
			case StateDirection.None:
			case StateDirection.Closing:
				// A request is dropped when it equals the pending target, or while the pending
				// target equals the current screen; a new target during closing replaces the old
				// one and starts the close again.
				if(_nextState != value && _nextState != _currentState) {
					_nextState = value;
					if(_currentState) {
						_currentState.OnClosing();
						_currentState.PlayCloseAnimation();
					}
					else {
						// With no current screen there is nothing to close, so the target opens at
						// once.
						ActivateNextGameState();
					}
				}
				else {
					// we are at the correct state or 
					// we are rejecting this transition because it will cause to go to a wrong state
				}
				break;
				
			case StateDirection.Opening:
				_nextStateAfterOpening = value;
				break;
			}
		}
	}
	
	void OnOpenAnimationEnded() {
		// Clearing the pending target lets later requests pass the check in the setter.
		_nextState = null;
		_currentState.OnOpen();
		// The direction is reset before the held request is applied, so the setter closes the
		// screen instead of holding the request again.
		_direction = StateDirection.None;
		
		if(_nextStateAfterOpening != null) {
			if(currentState != _nextStateAfterOpening) {
				currentState = _nextStateAfterOpening;
			}
			_nextStateAfterOpening = null;
		}
	}
	
	void OnCloseAnimationEnded() {
		_currentState.OnClosed();
		_currentState.gameObject.SetActive(false);
		ActivateNextGameState();
	}
	
	private void ActivateNextGameState() {
		if(_nextState != null) {
			_direction = StateDirection.Opening;
			_currentState = _nextState;
			_currentState.gameObject.SetActive(true);
			_currentState.OnOpening();
			_currentState.PlayOpenAnimation();
		}
		else {
			_direction = StateDirection.None;
		}
	}
	
	#endregion
	
	enum StateDirection {
		Opening,
		Closing,
		None
	}

	private StateDirection _direction;

	private UIRoot uiRoot;

	// Use this for initialization
	void Awake () {
		_instance = this;
		uiRoot = GetComponent<UIRoot>();
	}
	
	// Use this for initialization
	void Start () {
		// The field's default is Opening, the enum's first member, so until this line every
		// request is only held.
		_direction = StateDirection.None;
		
		_nextState = startingState;
		
		ActivateNextGameState();
	}
	
	public static int NGUIheight {
		get {
			return instance.uiRoot.manualHeight;
		}
	}
}
