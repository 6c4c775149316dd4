using UnityEngine;

public class TouchInfo {
	public Vector2 startPosition;
	public Vector2 touchPosition;
	public bool swipeComplete;//a swipe has been completed...meaning that it has moved in the given direction swipeLength pixels
	public float timeSwipeStarted;//keep track of when a swipe has started so we can track its duration and determine a fling
	public SwipeDirection swapDirection;//The direction of the current swipe

}

[AddComponentMenu("Norreno Studios/Actors/Swipe Detector")]
public class SwipeDetector : MonoBehaviour {

	/*For a swipe to be recognised this script deals with two scenarios:
	 * The finger is stationary for longer that 2 frames. When a finger is stationary android still checks the delta position to see if it has moved. If Mathf.Abs(touch.deltaPosition.y)=10 or if Mathf.Abs(touch.deltaPosition.x)=10, then the system will register that the touch phase as moved.
	 * If the finger is not stationary for that long then we need to take into account Touch.position. This is irregardless of touch.phase*/

	public  float swipeLength;
	private TouchInfo[] touchInfoArray;

	public UILabel debugText;

	private float _absSwipeDeltaX;
	private float _absSwipeDeltaY;

	public LayerMask _uiLayers;
	private Camera _uiCamera;
	private bool _rayCastHitUI;
	
	
	
	/// <summary>
	/// Reset to "none" every frame, so a swipe is seen only in the frame it is detected.
	/// </summary>
	private string _swiped = "none";
	
	private string _dbgTxt;

	public static readonly string Up = "Up";
	public static readonly string Down = "Down";
	public static readonly string Left = "Left";
	public static readonly string Right = "Right";

	public bool Swiped(string swipeName) {
		return swipeName == _swiped;
	}
	
	void Start() {
		// One slot per fingerId; Update grows it for a fingerId of 5 or more.
		touchInfoArray = new TouchInfo[5];
		_swiped = "none";
		_uiCamera = UICamera.mainCamera;
	}
	
	//Main update function
	void Update() {
		_swiped = "none";
		_rayCastHitUI = false;

		//For debugging only
		if(this.debugText != null && Input.touchCount == 4) {
			_dbgTxt = string.Empty;
			//For debugging only.
		}

		// Frames with six or more touches are skipped entirely.
		if(Input.touchCount > 0 && Input.touchCount < 6) {
			foreach(Touch touch in Input.touches) {
				if(this.debugText != null) {
					_dbgTxt += "finger " + touch.fingerId + " ,  phase " + touch.phase + " pos " + touch.position + " delta pos " + touch.deltaPosition + "\n";
				}
					
				if(touch.fingerId >= touchInfoArray.Length) {
					System.Array.Resize(ref touchInfoArray, touch.fingerId + 1);
				}
				if(touchInfoArray[touch.fingerId] == null) {
					touchInfoArray[touch.fingerId] = new TouchInfo();
				}

				//Mouse click hits GUI or not
				if(_uiCamera != null) {

					var _uiRay = _uiCamera.ScreenPointToRay(touch.position);
					RaycastHit _uiRayCastHit;
					// The UI hit flag is recomputed for each touch, so each touch is judged only
					// by its own position.
					_rayCastHitUI = Physics.Raycast(_uiRay.origin, _uiRay.direction, out _uiRayCastHit, Mathf.Infinity, _uiLayers.value);
				}
				
				//Checks if the touch has moved in swipeLength pixels and sets the swipe direction
				ManageBeginOrMovedTouchPhase(touch, _rayCastHitUI);
				
				//I do this in case the finger stops moving so android will have the phase to moved, otherwise it'll be in stationary state the hole time
				ManageEndTouchPhase(touch, _rayCastHitUI);
			}
		}

		//For debugging only
		if(debugText != null) {
			debugText.text = _dbgTxt;
		}
		//For debugging only.
	}


	//Checks the deltaposition to see if it has moved in the given direction
	void CheckDeltaPosition(Touch touch) {
		if(!this.touchInfoArray[touch.fingerId].swipeComplete) {
			_absSwipeDeltaX = Mathf.Abs(touch.deltaPosition.x);
			_absSwipeDeltaY = Mathf.Abs(touch.deltaPosition.y);

			// swipeLength is in inches: multiplied by Screen.dpi it gives pixels, for example 0.3
			// at 320 dpi needs more than 96 pixels.
			if(_absSwipeDeltaX > this.swipeLength * Screen.dpi || _absSwipeDeltaY > this.swipeLength * Screen.dpi) {

				// The larger axis decides the direction; a tie counts as vertical.
				if(_absSwipeDeltaX > _absSwipeDeltaY) {
					if(touch.deltaPosition.x > 0) {
						this._swiped = Right;
						this.touchInfoArray[touch.fingerId].swipeComplete = true;
					} else {
						this._swiped = Left;
						this.touchInfoArray[touch.fingerId].swipeComplete = true;
					}

				} else {
					if(touch.deltaPosition.y > 0) {
						this._swiped = Up;
						this.touchInfoArray[touch.fingerId].swipeComplete = true;
					} else {
						this._swiped = Down;
						this.touchInfoArray[touch.fingerId].swipeComplete = true;
					}

				}
			}
		}
	}


	//Here we track when the finger first touches the screen (begin phase), and as it's moving (moved phase), this way we can measure when it has moved in the given direction with respect to position.
	//This method also uses deltapostion as a backup incase the finger is stationary but not so for long as to be registered as stationary by Unity however still long enough to move in the given direction according to deltaposition.
	void ManageBeginOrMovedTouchPhase(Touch touch, bool uiHit) {

			if(!uiHit) {
				//The finger just started touching the screen
				if(touch.phase == TouchPhase.Began) {
					this.touchInfoArray[touch.fingerId].swapDirection = SwipeDirection.none;
					this.touchInfoArray[touch.fingerId].startPosition = touch.position;
					this.touchInfoArray[touch.fingerId].touchPosition = touch.position;
					this.touchInfoArray[touch.fingerId].timeSwipeStarted = Time.time;
					//the finger has been stationary for more than 2 fames so check deltaposition
					CheckDeltaPosition(touch);
				}
				//the finger has moved since we first touched the screen, hence the direction is set here andswipe complete set to true after the finger has move more than swipelength pixels
				if(touch.phase == TouchPhase.Moved && !this.touchInfoArray[touch.fingerId].swipeComplete) {
					// Measured from the start position, so a slow drag counts once its total
					// travel passes the threshold.
					if(Mathf.Abs(touch.position.x - this.touchInfoArray[touch.fingerId].startPosition.x) > Mathf.Abs(touch.position.y - this.touchInfoArray[touch.fingerId].startPosition.y)) {
						if(touch.position.x - this.touchInfoArray[touch.fingerId].startPosition.x > this.swipeLength * Screen.dpi) {
							this._swiped = Right;
							this.touchInfoArray[touch.fingerId].swipeComplete = true;
						}
						if(touch.position.x - this.touchInfoArray[touch.fingerId].startPosition.x < -this.swipeLength * Screen.dpi) {
							this._swiped = Left;
							this.touchInfoArray[touch.fingerId].swipeComplete = true;
						}
					} else {
						if(touch.position.y - this.touchInfoArray[touch.fingerId].startPosition.y > this.swipeLength * Screen.dpi) {
							this._swiped = Up;
							this.touchInfoArray[touch.fingerId].swipeComplete = true;
						}
						if(touch.position.y - this.touchInfoArray[touch.fingerId].startPosition.y < -this.swipeLength * Screen.dpi) {
							this._swiped = Down;
							this.touchInfoArray[touch.fingerId].swipeComplete = true;
						}

					}
				}
			}
	}

	void ManageEndTouchPhase(Touch touch, bool uiHit) {
		if(touch.phase == TouchPhase.Ended) {
			if(!uiHit) {
				//the finger has been stationary for more than 2 fames so check deltaposition
				CheckDeltaPosition(touch);
			}
			// Cleared when the finger lifts even over UI, so the next touch with this fingerId can
			// swipe again.
			this.touchInfoArray[touch.fingerId].swipeComplete = false;
		}
		if(touch.phase == TouchPhase.Canceled) {
			this.touchInfoArray[touch.fingerId].swipeComplete = false;
		}
	}
}
