/*
 * Moves the camera in LateUpdate through a state machine. It first updates the spline follower and
 * the MainCameraManager it was given, then acts on the current state. In Intro it turns toward the
 * intro look-at point. In Game it chases the MainCameraManager transform with an accelerating
 * lerp. In Holded it stays put. In Cutscene it copies the target position and slerps toward the
 * look-at point. The Start and Set methods supply the target and the state, and Reset restores the
 * pose captured in Awake.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Camera/Camera Manager")]
public class CameraManager : MonoBehaviour {
#region enum

	public enum State
	{
		Idle,
		Intro,
		Game,
		Holded,//state in game when a modal panel is showed, it keep the camera to position and orientation
		Cutscene
	}

#endregion

#region public fields

	public float startingLerpSpeed;
	public float lerpIncrementPerSecond = 8f;
	public float cutsceneLerpSpeed = 5f;
	public float lerpLimit = 20f;
	public float lookAtLerpSpeed = 40f;

	public FollowCharacterSpline followCharacterSpline;

#endregion


#region private fields

	MainCameraManager _mainCameraManager;
	
	State _state
	{
		get
		{
			return _genericState;
		}
		set
		{
			_genericState = value;
		}
	}
	State _genericState;
	
	float _lerpSpeed;
	Vector3 _startingPosition;
	Quaternion _startingRotation;
	Vector3 _tempPos;
#endregion

#region MONO
	void Awake()
	{
		// Captured once, so Reset can put the camera back where the scene placed it.
		_startingPosition = transform.position;
		_startingRotation = transform.rotation;

		_tempPos = new Vector3();
	}
#endregion

#region UPDATE

	void LateUpdate ()
	{
		// The targets are updated before the camera reads them, so the camera follows this frame's
		// positions.
		if(followCharacterSpline != null)
			followCharacterSpline.DoUpdate();

		if(_mainCameraManager != null)
			_mainCameraManager.DoUpdate();

		switch(_state)
		{
		case State.Idle:

			break;
			
		case State.Intro:

			if(_mainCameraManager != null)
			{
				Quaternion toLOokAt = Quaternion.LookRotation(_mainCameraManager.GetPositionToLookAtInIntro() - transform.position);
				transform.rotation = Quaternion.Slerp(transform.rotation, toLOokAt, Time.deltaTime * lookAtLerpSpeed);
			}
			break;

		case State.Game:

				if(_mainCameraManager != null)
				{
		
					_tempPos.Set(_mainCameraManager.transform.position.x, _mainCameraManager.transform.position.y, _mainCameraManager.transform.position.z);
		
					// Speed grows by lerpIncrementPerSecond every second. With the default 8 per
					// second, starting from 0, it reaches lerpLimit 20 after 2.5 s, and from then
					// on the else branch snaps. The clamp at lerpLimit + 100 keeps the value
					// bounded.
					_lerpSpeed = Mathf.Clamp(_lerpSpeed + lerpIncrementPerSecond * Time.deltaTime, 0, lerpLimit + 100f);
		
					if(_lerpSpeed < lerpLimit)
					{
						// The lerp factor is speed times deltaTime. At speed 10 and 60 fps the
						// camera closes about a sixth of the remaining gap each frame.
						transform.position = Vector3.Lerp(transform.position, _tempPos, _lerpSpeed * Time.deltaTime);
						transform.rotation = Quaternion.Lerp(transform.rotation, _mainCameraManager.transform.rotation, _lerpSpeed * Time.deltaTime);
					}
					else
					{	
						transform.position = _tempPos;
						transform.rotation = _mainCameraManager.transform.rotation;
					}

				}

			break;

		case State.Holded:
			break;
		
		case State.Cutscene:
		
				// Position copies the target exactly, and only the rotation is smoothed.
				_tempPos.Set(_mainCameraManager.transform.position.x, _mainCameraManager.transform.position.y, _mainCameraManager.transform.position.z);
		
				transform.position = _tempPos;

				Quaternion toLook = Quaternion.LookRotation(_mainCameraManager.GetPositionToLookAtInIntro() - transform.position);
			
				transform.rotation = Quaternion.Slerp(transform.rotation, toLook, Time.deltaTime * lookAtLerpSpeed);
			break;
		}		
	}
#endregion

#region PUBLIC API
	public void Reset()
	{
		transform.position = _startingPosition;
		transform.rotation = _startingRotation;
		// Also returns to Idle. Idle moves nothing, but the targets are still updated each frame.
		_lerpSpeed = startingLerpSpeed;
		_state = State.Idle;
	}
	
	
	public void SetCameraManager(MainCameraManager mainCameraManager)
	{
		_mainCameraManager = mainCameraManager;		
	}
	
	public void StartIntro(MainCameraManager mainCameraManager)
	{
		_mainCameraManager = mainCameraManager;
		_state = State.Intro;
		ResetFollowLerp();
	}
	
	/// <summary>
	/// Neither this method nor StartFollowing resets the lerp speed, so following continues at
	/// whatever value was left before.
	/// </summary>
	public void ImmediateStart(MainCameraManager mainCameraManager)
	{
		_mainCameraManager = mainCameraManager;
		_state = State.Game;
	}
	
	public void StartFollowing(MainCameraManager mainCameraManager)
	{
		_mainCameraManager = mainCameraManager;
		_state = State.Game;
	}

	/// <summary>
	/// Enters Game, not Cutscene, and seeds the follow speed with cutsceneLerpSpeed.
	/// </summary>
	public void StartFollowingCutscene(MainCameraManager mainCameraManager)
	{
		_mainCameraManager = mainCameraManager;
		_state = State.Game;
		_lerpSpeed = cutsceneLerpSpeed;
	}

	public void ResetFollowLerp()
	{
		_lerpSpeed = startingLerpSpeed;
	}

	public State state
	{
		get { return _state; }
	}

	public void StopFollowing()
	{
		_state = State.Holded;
	}

	public void SetToGameState()
	{
		_state = State.Game;
	}

	public void StartCutscene()
	{
		_state = State.Cutscene;
	}
	
	public void SetPosition(Transform targetTransform)
	{
		transform.position = targetTransform.position;
		transform.rotation = targetTransform.rotation;
	}

	
#endregion
}
