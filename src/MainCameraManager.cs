/*
 * Drives the camera rig's local position and rotation under a parent that follows the character,
 * and forwards intro, follow, cutscene and hold requests to the CameraManager. DoUpdate is called
 * from outside each frame and picks one of three branches: death, normal running, or the
 * terrain-to-branches mode. In the normal branch, lane changes, crouching, jumping, a looping
 * bounce curve, lane-change tilt and turning tilt are blended into a pose. ShakeUpdate then writes
 * that pose to the transform, and UpdateLianaMode adds its offset and rotation on top.
 * MoveLateralTo, BeginTurning, Shake, Died and the mode properties only set targets, which
 * DoUpdate eases toward over later frames.
 */
using System;
using UnityEngine;

[AddComponentMenu("Norreno Studios/Actors/Main Camera Manager")]
public class MainCameraManager : MonoBehaviour
{
	public CameraManager mainCamera;
	public Transform cameraTarget;

    /// <summary>
    /// Also used as the smoothing time that returns the camera to its starting position after
    /// death.
    /// </summary>
    public float changeLaneSmoothTime = 0.1f;

	/// <summary>
	/// Length in seconds of one bounce cycle; a value of zero or less is replaced with 1 the first
	/// time DoUpdate bounces.
	/// </summary>
	public float bouncingDuration = 1.0f;
    public float bouncingScale = 1.0f;
    public AnimationCurve bouncingCurve;

    public float yLerpSpeed = 10.0f;

    /// <summary>
    /// Multiplied by the lane-change direction, so direction -1 with magnitude 5 gives a -5 degree
    /// roll target.
    /// </summary>
    public float changeLaneTiltMagnitude = 5.0f;
	public float changeLaneTiltLerpTime = 0.035f;

    public float turningTiltMagnitude = 5.0f;
    public float turningTiltLerpTime = 0.3f;
    
    /// <summary>
    /// Subtracted from both shake intensities each second; with shakeIntensity 0.3 and decay 0.2,
    /// position shake lasts 1.5 seconds.
    /// </summary>
    public float shakeDecay = 0.2f;
    public float shakeIntensity = 0.3f;
    public float rotationShakeIntensity = 0.3f;

	public float introTime = 0.45f;

    public float jumpingSmoothTime = 0.2f;
    /// <summary>
    /// Euler angles the camera eases to after Died, using crouchingSmoothTime rather than
    /// jumpingSmoothTime.
    /// </summary>
    public Vector3 onDieLocalRotation;
    public Vector3 jumpingTargetAngle;

    public float crouchingSmoothTime = 0.2f;
    public Vector3 crouchingLocalPosition;
    public Vector3 crouchingTargetAngle;

    /// <summary>
    /// Added on top of the already computed local pose while lianaMode is on, not used as an
    /// absolute position.
    /// </summary>
    public Vector3 lianaModeOffset = new Vector3(1.3f, 0.0f, 0.0f);
    public Vector3 lianaModeRotation = new Vector3(0.0f, 350.0f, 0.0f);

    /// <summary>
    /// Unlike the liana offset, this becomes the direct target of _localPosition while
    /// terrainToBranchesMode is on.
    /// </summary>
    public Vector3 jungleToBranchesModeOffset = new Vector3(1.3f, 0.0f, 0.0f);
    public Vector3 jungleToBranchesModeRotation = new Vector3(0.0f, 350.0f, 0.0f);

    private FollowCharacterSpline _followCharacterSpline;
    
    private Vector3 _startingLocalPosition;
    private bool _died;

    /// <summary>
    /// Only the x component is ever changed after Reset, by MoveLateralTo.
    /// </summary>
    private Vector3 _targetPosition;

    /// <summary>
    /// Working Euler angles; _localRotation is rebuilt from them every frame instead of being
    /// smoothed as a quaternion.
    /// </summary>
    private Vector3 _eulerRotation;
    private Quaternion _localRotation;
    private Quaternion _startingLocalRotation;

    /// <summary>
    /// Lane-change roll target and its smoothed value; the target is cleared once the smoothed
    /// value comes within 0.1 of it, so the roll swings out and then back.
    /// </summary>
    private float _tiltTargetEulerRotation;
    private float _currentTiltTargetEulerRotation;

    /// <summary>
    /// Turning roll target and its smoothed value; the target stays set only while _turning is
    /// true.
    /// </summary>
    private float _tiltTurningEulerRotation;
    private float _currentTiltTurningEulerRotation;

    /// <summary>
    /// Position inside the current bounce cycle, kept between 0 and bouncingDuration.
    /// </summary>
    private float _timer;
    private bool _bouncing;
    private bool _turning;

    /// <summary>
    /// Counts down during the intro state; once it drops below zero DoUpdate asks the camera to
    /// start following.
    /// </summary>
    private float _introTimer;

    /// <summary>
    /// SmoothDamp velocity state; each value is tied to one smoothed quantity and carries over
    /// between frames and between branches.
    /// </summary>
    private float _vel1;
    private float _vel2;
    private Vector3 _velVect;
    private Vector3 _velVect2;
    private Vector3 _velVect3;

    private float _shakeIntensity;
    private float _shakeRotIntensity;
    private Vector3 _shakeLocalPos;
    private Quaternion _shakeRotOffset;
    private Vector3 _localPosition;

    private bool _lianaMode;
    private bool _terrainToBranchesMode;
    /// <summary>
    /// Liana offset and rotation eased toward their targets and reapplied on top of the pose each
    /// frame.
    /// </summary>
    private Vector3 _offsetAccum;
    private Vector3 _offsetTarget;

    private Quaternion _rotationAccum;
    private Quaternion _rotationTarget;

	// Use this for initialization
	void Start () 
	{
        // Needs a FollowCharacterSpline on the direct parent; DoUpdate reads the character's state
        // through it.
        _followCharacterSpline = transform.parent.GetComponent<FollowCharacterSpline>();
        _startingLocalPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
        _startingLocalRotation = transform.localRotation;

        // Reset depends on the starting pose captured on the two lines above.
        Reset();
    }

    public void Reset()
    {
        // Puts the CameraManager back to its own initial state along with this rig.
        mainCamera.Reset();

        _localPosition = _startingLocalPosition;
        _targetPosition = _startingLocalPosition;

        _localRotation = _startingLocalRotation;
        _eulerRotation = _startingLocalRotation.eulerAngles;

        _died = false;
        _tiltTargetEulerRotation = 0.0f;
        _currentTiltTargetEulerRotation = 0.0f;
        _tiltTurningEulerRotation = 0.0f;
        _currentTiltTurningEulerRotation = 0.0f;

        _bouncing = false;
        _turning = false;

        _timer = 0.0f;

        _velVect = Vector3.zero;
        _velVect2 = Vector3.zero;
        _velVect3 = Vector3.zero;

        _offsetAccum = Vector3.zero;
        _offsetTarget = Vector3.zero;
        _rotationAccum = Quaternion.identity;
        _rotationTarget = Quaternion.identity;

        _vel1 = 0.0f;
        _vel2 = 0.0f;

        // Set through the property so the liana offset and rotation targets are cleared as well.
        lianaMode = false;
        // The field is written directly, which clears the flag without the cutscene start that the
        // property setter triggers.
        _terrainToBranchesMode = false;
    }
	
	public void DoUpdate () 
	{
        // With time stopped, the camera keeps its pose: no smoothing, countdown or shake decay
        // runs.
        if (Time.timeScale <= 0.0f)
        {
            return;
        }

        if (mainCamera.state == CameraManager.State.Intro)
        {
            _introTimer -= Time.deltaTime;
            if (_introTimer < 0.0f)
            {
                mainCamera.StartFollowing(this);
            }
        }

        // Death takes priority over the other modes, so nothing else moves the camera until
        // ResetDie or Reset clears the flag.
        if(_died)
        {
            _localPosition = Vector3.SmoothDamp(_localPosition, _startingLocalPosition, ref _velVect, changeLaneSmoothTime);
            // Shares _velVect3 with the rotation smoothing of the normal branch, so the rotation
            // keeps its speed when death begins.
            _eulerRotation = Vector3.SmoothDamp(_eulerRotation, onDieLocalRotation, ref _velVect3, crouchingSmoothTime);
            _localRotation.eulerAngles = _eulerRotation;
            ShakeUpdate();
        }
        else if(!_terrainToBranchesMode)
        {
            _localPosition = Vector3.SmoothDamp(_localPosition, _targetPosition, ref _velVect, changeLaneSmoothTime);
            // The crouch pull runs after the lane smoothing in the same frame, drawing the
            // position toward crouchingLocalPosition while the character crouches without turning.
            if (_followCharacterSpline.mainCharController.crouching && !_followCharacterSpline.mainCharController.turning)
            {
                _localPosition = Vector3.SmoothDamp(_localPosition, crouchingLocalPosition, ref _velVect2, crouchingSmoothTime);
            }

            if (_bouncing)
            {
                if (bouncingDuration <= 0.0f)
                {
                    bouncingDuration = 1.0f;
                }

                _timer += Time.deltaTime;
                // Wraps the timer into one cycle; with duration 1.0 a timer of 1.3 becomes 0.3,
                // and a long frame that adds several cycles loops until the remainder is left.
                while (_timer > bouncingDuration)
                {
                    _timer = _timer - bouncingDuration;
                }
            }
            else
            {
                // Without bouncing, the timer stays at 0 and the curve is read at its start.
                _timer = 0.0f;
            }

            // Order of choice: crouching (when not turning) first, then a rising jump, and
            // otherwise the starting angles.
            if (_followCharacterSpline.mainCharController.crouching && !_followCharacterSpline.mainCharController.turning)
            {
                _eulerRotation = Vector3.SmoothDamp(_eulerRotation, crouchingTargetAngle, ref _velVect3, crouchingSmoothTime);
            }
            else if (_followCharacterSpline.mainCharController.jumping)
            {
                // The forward pitch is only aimed for while verticalSpeed is positive; on the way
                // down the camera eases back to its starting angles.
                if (_followCharacterSpline.mainCharController.verticalSpeed > 0.0f)
                {
                    _eulerRotation = Vector3.SmoothDamp(_eulerRotation, jumpingTargetAngle, ref _velVect3, jumpingSmoothTime);
                }
                else
                {
                    _eulerRotation = Vector3.SmoothDamp(_eulerRotation, _startingLocalRotation.eulerAngles, ref _velVect3, jumpingSmoothTime);
                }
            }
            else
            {
                _eulerRotation = Vector3.SmoothDamp(_eulerRotation, _startingLocalRotation.eulerAngles, ref _velVect3, jumpingSmoothTime);
            }

            // The roll is rebuilt each frame from the starting roll plus the bounce curve, so any
            // roll the SmoothDamp above produced is discarded.
            _eulerRotation.z = _startingLocalRotation.eulerAngles.z + bouncingCurve.Evaluate(_timer / bouncingDuration) * bouncingScale;
            _eulerRotation.y = 0.0f;

            _currentTiltTargetEulerRotation = Mathf.SmoothDamp(_currentTiltTargetEulerRotation, _tiltTargetEulerRotation, ref _vel1, changeLaneTiltLerpTime);
            if (Mathf.Abs(_currentTiltTargetEulerRotation - _tiltTargetEulerRotation) < 0.1f)
            {
                _tiltTargetEulerRotation = 0.0f;
            }
            
            // Clearing the target only when not turning lets EndTurning ease the roll back to zero
            // over turningTiltLerpTime.
            if (!_turning)
            {
                _tiltTurningEulerRotation = 0.0f;
            }
            _currentTiltTurningEulerRotation = Mathf.SmoothDamp(_currentTiltTurningEulerRotation, _tiltTurningEulerRotation, ref _vel2, turningTiltLerpTime);
            
            // Both tilts add to the bounce roll, so lane-change and turning rolls can stack.
            _eulerRotation.z += _currentTiltTargetEulerRotation + _currentTiltTurningEulerRotation;

            _localRotation.eulerAngles = _eulerRotation;

            // ShakeUpdate assigns the transform outright, so it has to run before UpdateLianaMode,
            // which adds to that result.
            ShakeUpdate();
            UpdateLianaMode();
        }
        else
        {
            // In this mode only the position eases toward the offset target; rotation, shake and
            // liana blending are not updated.
            UpdateOffsetMode();
        }
    }
    
    /// <summary>
    /// Writes the final local pose to the transform, with random jitter while either shake
    /// intensity is above zero.
    /// </summary>
    void ShakeUpdate()
    {
        if (_shakeIntensity > 0.0f || _shakeRotIntensity > 0.0f)
        {
            _shakeLocalPos = _localPosition + UnityEngine.Random.insideUnitSphere * _shakeIntensity;
            // Each quaternion component is moved by a random amount within plus or minus 0.2 times
            // the rotation intensity; with intensity 0.3 that is up to 0.06 per component.
            _shakeRotOffset = new Quaternion(
                _localRotation.x + UnityEngine.Random.Range(-_shakeRotIntensity, _shakeRotIntensity) * 0.2f, 
                _localRotation.y + UnityEngine.Random.Range(-_shakeRotIntensity, _shakeRotIntensity) * 0.2f, 
                _localRotation.z + UnityEngine.Random.Range(-_shakeRotIntensity, _shakeRotIntensity) * 0.2f, 
                _localRotation.w + UnityEngine.Random.Range(-_shakeRotIntensity, _shakeRotIntensity) * 0.2f);

            _shakeIntensity = Mathf.Clamp(_shakeIntensity - shakeDecay * Time.deltaTime, 0.0f, float.MaxValue);
            _shakeRotIntensity = Mathf.Clamp(_shakeRotIntensity - shakeDecay * Time.deltaTime, 0.0f, float.MaxValue);
        }
        else
        {
            _shakeLocalPos = _localPosition;
            _shakeRotOffset = _localRotation;
        }

        transform.localPosition = _shakeLocalPos;
        transform.localRotation = _shakeRotOffset;
    }

    void UpdateLianaMode()
    {
        // A factor of 5 times deltaTime closes about 10 percent of the remaining gap per frame at
        // 0.02 seconds per frame, so the offset eases in rather than snapping.
        _offsetAccum = Vector3.Lerp(_offsetAccum, _offsetTarget, 5.0f * Time.deltaTime);
        transform.localPosition += _offsetAccum;

        _rotationAccum = Quaternion.Lerp(_rotationAccum, _rotationTarget, 5.0f * Time.deltaTime);
        // Multiplying applies the liana rotation on top of the rotation ShakeUpdate has just set.
        transform.localRotation *= _rotationAccum;
    }

    void UpdateOffsetMode()
    {
        // At 0.02 seconds per frame this moves the local position 6 percent of the way to the
        // offset target each frame.
        _localPosition = Vector3.Lerp(_localPosition, _offsetTarget, 3.0f * Time.deltaTime);
        transform.localPosition = _localPosition;
    }

    public void StartGame(bool immediateStart)
    {
	    // Used only once the camera enters its intro state; the immediate start path may never
	    // read it.
	    _introTimer = introTime;
        
        if(immediateStart)
        {
            mainCamera.ImmediateStart(this);
        }
        else
        {
            mainCamera.StartIntro(this);
        }
        // Bouncing starts with every game start, whether or not the intro is skipped.
        StartBouncing();
    }

    public void BeginFollowLookAt()
    {
	    // A maximum timer keeps DoUpdate from ending the intro by itself; another call has to move
	    // the camera out of it.
	    _introTimer = float.MaxValue; 
        mainCamera.StartIntro(this);
    }
    
    public void BeginFollow()
    {
        mainCamera.StartFollowingCutscene(this);
    }
    
    /// <summary>
    /// Only the target x changes; the position reaches it over changeLaneSmoothTime, and the
    /// direction sign picks the roll side.
    /// </summary>
    public void MoveLateralTo(float x, int direction)
    {
        _targetPosition.x = x;
        _tiltTargetEulerRotation = changeLaneTiltMagnitude * direction;
    }

    public void StopBouncing()
    {
        _bouncing = false;
    }

    public void StartBouncing()
    {
        _bouncing = true;
    }

    public void BeginTurning(int direction)
    {
        _turning = true;
        // The roll target stays at this value until EndTurning clears _turning and the next
        // DoUpdate zeros it.
        _tiltTurningEulerRotation = turningTiltMagnitude * direction;
    }

    public void EndTurning()
    {
        _turning = false;
    }

    /// <summary>
    /// Only sets starting intensities; ShakeUpdate applies the jitter and decays them each frame,
    /// overwriting the two values cleared here.
    /// </summary>
    public void Shake()
    {
        _shakeLocalPos = Vector3.zero;
        _shakeRotOffset = Quaternion.identity;
        _shakeIntensity = shakeIntensity;
        _shakeRotIntensity = rotationShakeIntensity;
    }

    public bool lianaMode
    {
        get { return _lianaMode; }
        // Setting the flag only changes the targets; UpdateLianaMode eases the accumulated offset
        // and rotation toward them.
        set
        {
            _lianaMode = value;

            if (_lianaMode)
            {
                _offsetTarget = lianaModeOffset;
                _rotationTarget = Quaternion.Euler(lianaModeRotation);
            }
            else
            {
                _offsetTarget = Vector3.zero;
                _rotationTarget = Quaternion.identity;
            }
        }
    }

    public bool terrainToBranchesMode
    {
        get { return _terrainToBranchesMode; }
        set
        {
            _terrainToBranchesMode = value;

            if (_terrainToBranchesMode)
            {
                // Turning the mode on also puts the CameraManager into its cutscene state, while
                // turning it off does not call the CameraManager.
                mainCamera.StartCutscene();
                _offsetTarget = jungleToBranchesModeOffset;
                _rotationTarget = Quaternion.Euler(jungleToBranchesModeRotation);
            }
            else
            {
                _offsetTarget = Vector3.zero;
                _rotationTarget = Quaternion.identity;
            }
        }
    }

    /// <summary>
    /// Writes the fields directly, so the CameraManager gets no cutscene call and the accumulated
    /// liana offset still eases back to zero.
    /// </summary>
    public void ResetDie()
    {
        _offsetTarget = Vector3.zero;
        _rotationTarget = Quaternion.identity;

        _lianaMode = false;
        _terrainToBranchesMode = false;

        _died = false;
    }

    public void Died()
    {
        _died = true;
    }

    public Vector3 GetPositionToLookAtInIntro()
    {
        return cameraTarget.position;
    }

    public void ResetFollowLerp()
    {
        mainCamera.ResetFollowLerp();
    }

    /// <summary>
    /// Holding stops the CameraManager from following; UnholdCamera puts it back into its game
    /// state.
    /// </summary>
    public void HoldCamera()
    {
        mainCamera.StopFollowing();
    }

    public void UnholdCamera()
    {
        mainCamera.SetToGameState();
    }
}
