/*
 * Pauses play for a tutorial prompt: each Tutorial method saves GameDirector's in-game time scale,
 * sets it to 0, starts an arrow clip and sets the expected swipe and the localized text. Update
 * then waits for that swipe or the matching arrow key, hides the overlay, restores the saved scale
 * and passes the move on to the main character controller. The arrow clip is stepped by hand each
 * frame and sampled. The pause button is hidden while the overlay is shown.
 */
using UnityEngine;

public class TutorialUI : UIState {
	private SwipeDetector _sd;
	public Animation arrow;
	private bool _started = false;
	private float _oldTimeScale;
	private string _currentAnim = string.Empty;
	private string _expectedSwipe = string.Empty;

	public GameObject pauseButton;
	public UILabel textLabel;
	
	// Use this for initialization
	void Start () {
		_started = true;
		// The first OnEnable runs before Start and skips the GameDirector lookup; calling it again
		// here fetches the swipe detector.
		OnEnable();
	}

	void OnEnable() {
		if(_started) {
			_sd = GameDirector.instance.mainCharacter.GetComponent<SwipeDetector>();
		}
		pauseButton.SetActiveRecursively(false);
	}
	
	void OnDisable() {
		_sd = null;
		pauseButton.SetActiveRecursively(true);
	}
	
	// Update is called once per frame
	void Update () {

		if(_sd == null) {
			// OnDisable clears the detector, so it is fetched again the next time the overlay is
			// shown.
			_sd = GameDirector.instance.mainCharacter.GetComponent<SwipeDetector>();
		}

		if(_expectedSwipe != string.Empty) {
			if(_expectedSwipe == SwipeDetector.Up) {
				// Input.GetKey is true while the key is held, so a key that is already down when
				// the prompt appears passes it.
				if(_sd.Swiped( SwipeDetector.Up ) || Input.GetKey(KeyCode.UpArrow)) {
					// Hide runs first, so the saved time scale is restored before the input is
					// passed on.
					Hide();
					GameDirector.instance.mainCharacterController.UpInput();
				}
			}
			
			if(_expectedSwipe == SwipeDetector.Down) {
				if(_sd.Swiped( SwipeDetector.Down ) || Input.GetKey(KeyCode.DownArrow)) {
					Hide();
					GameDirector.instance.mainCharacterController.DownInput();
				}
			}
			
			if(_expectedSwipe == SwipeDetector.Left) {
				if(_sd.Swiped( SwipeDetector.Left ) || Input.GetKey(KeyCode.LeftArrow)) {
					Hide();
					GameDirector.instance.mainCharacterController.LeftInput();
				}
			}
			
			if(_expectedSwipe == SwipeDetector.Right) {
				if(_sd.Swiped( SwipeDetector.Right ) || Input.GetKey(KeyCode.RightArrow)) {
					Hide();
					GameDirector.instance.mainCharacterController.RightInput();
				}
			}
		}

		if(_currentAnim != string.Empty) {
			arrow.animation[_currentAnim].time += Time.deltaTime;
			arrow.animation.Sample();
		}
				
	}
	
	public void PlaySwipeRightTutorial() {
		_currentAnim = "ArrowSwipeRight";
		arrow.Play(_currentAnim);
	}
	
	public void PlaySwipeLeftTutorial() {
		_currentAnim = "ArrowSwipeLeft";
		arrow.Play(_currentAnim);
	}
	
	public void PlaySwipeUpTutorial() {
		_currentAnim = "ArrowSwipeUp";
		arrow.Play(_currentAnim);
	}
	
	public void PlaySwipeDownTutorial() {
		_currentAnim = "ArrowSwipeDown";
		arrow.Play(_currentAnim);
	}
	
	public void Hide(bool restoreTimescale = true) {
		arrow.Stop();
		// Deactivating the hierarchy triggers OnDisable, which shows the pause button again and
		// clears the detector.
		gameObject.SetActiveRecursively(false);

		if(restoreTimescale) {
			GameDirector.instance.SetInGameTileScale(_oldTimeScale);
		}
		// Clearing the clip name stops the stepping in Update.
		_currentAnim = string.Empty;
	}
	
	public void TutorialJump() {
		PlaySwipeUpTutorial();
		// The scale is saved before it is set to zero so that Hide can restore it; TutorialJumpEnd
		// hides without restoring it.
		_oldTimeScale = GameDirector.instance.inGameTimeScale;
		GameDirector.instance.SetInGameTileScale(0f);
		
		_expectedSwipe = SwipeDetector.Up;
		textLabel.text = Localization.Get("TutorialJump");
	}

	public void TutorialJumpVines() {
		PlaySwipeUpTutorial();
		_oldTimeScale = GameDirector.instance.inGameTimeScale;
		GameDirector.instance.SetInGameTileScale(0f);
		
		_expectedSwipe = SwipeDetector.Up;
		
		textLabel.text = Localization.Get("TutorialJumpVines");
	}

	public void TutorialJumpEnd() {
		Hide(false);
	}
	
	public void TutorialSlide() {
		PlaySwipeDownTutorial();
		_oldTimeScale = GameDirector.instance.inGameTimeScale;
		GameDirector.instance.SetInGameTileScale(0f);
		
		_expectedSwipe = SwipeDetector.Down;
		
		textLabel.text = Localization.Get("TutorialSlide");
	}
	
	public void SwipeLeftTutorial() {
		PlaySwipeLeftTutorial();
		_oldTimeScale = GameDirector.instance.inGameTimeScale;
		GameDirector.instance.SetInGameTileScale(0f);
		
		_expectedSwipe = SwipeDetector.Left;
		
		textLabel.text = Localization.Get("SwipeLeftTutorial");
	}

	public void SwipeLeftTutorialFork() {
		PlaySwipeLeftTutorial();
		_oldTimeScale = GameDirector.instance.inGameTimeScale;
		GameDirector.instance.SetInGameTileScale(0f);
		
		_expectedSwipe = SwipeDetector.Left;
		
		textLabel.text = Localization.Get("SwipeLeftTutorialFork");
	}

	public void SwipeRightTutorial() {
		PlaySwipeRightTutorial();
		_oldTimeScale = GameDirector.instance.inGameTimeScale;
		GameDirector.instance.SetInGameTileScale(0f);
		
		_expectedSwipe = SwipeDetector.Right;
		
		textLabel.text = Localization.Get("SwipeRightTutorial");
	}

}
