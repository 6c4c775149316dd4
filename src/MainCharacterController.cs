/*
 * Runs a lane-based runner character along a chain of spline segments. It handles input, lane
 * changes, jumps, slides, forks, lianas, death, revival and an autopilot. Each frame Update moves
 * the MegaMovePlayer forward at a speed that keeps rising, steps to the next segment when the
 * spline end is passed, hands control to either player input or UpdateAutoDriving, then sweeps
 * raycasts from last frame's position to this one to catch trigger colliders. The private _state
 * value chooses the animation in UpdateAnimations, while the _jumping, _crouching and
 * _changingLane flags track actions that can overlap. Public methods such as OnJumpLandEnded,
 * OnDeadAnimationEnded and OnStartAnimationEnd move the state on when they are called.
 * ResetController prepares a run and is called by both StartRunning(false) and Revive.
 */
using UnityEngine;
using System;

[AddComponentMenu("Norreno Studios/Actors/Main Character Controller")]
[RequireComponent(typeof(MegaMovePlayer))]
public class MainCharacterController : MonoBehaviour
{
		/// <summary>
		/// Length in seconds of the autopilot and invulnerability after Revive. _autoDriveTimer
		/// counts down from it in Update, and autodriveRebornProgress turns the remaining time into
		/// a fraction.
		/// </summary>
		public const float REBORN_AUTODRIVE_TIME = 3.0f;

		public float startSpeed = 20;
		public float maxSpeed = 35;
		/// <summary>
		/// Added to _speed per second while _speedIncrementActive is true. With the defaults, going
		/// from 20 to 35 at 0.1 per second takes (35 - 20) / 0.1 = 150 seconds of running.
		/// </summary>
		public float speedIncrement = 0.1f;
		public float jumpSpeed = 0.12f;
		public int laneNumber = 3;
		/// <summary>
		/// Lane change duration at startSpeed. Update interpolates linearly down to
		/// changeLaneMinTime at maxSpeed.
		/// </summary>
		public float changeLaneStartTime = 0.15f;
		public float changeLaneMinTime = 0.08f;
		/// <summary>
		/// Passed to _mmPlayer.Jump when a crouch is asked for in mid-air. The negative default
		/// gives the character a downward push.
		/// </summary>
		public float fromJumpToCrouchSpeed = -0.2f;
		public GameObject timeManager;
		public GameObject gfx;
		public Animations animations;
		public Transform lianaAnchor;
		public Transform cameraTarget;
		/// <summary>
		/// While true, obstacle and hole triggers do not kill, and neither does reaching a fork
		/// from a lane with no exit. Revive sets it, and the end of the post-revive autopilot
		/// clears it.
		/// </summary>
		public bool invulnerable;
		/// <summary>
		/// Height above the spline of the autopilot eye sensor. It is also the offset of the first
		/// trigger sweep in UpdateTriggerCollisions.
		/// </summary>
		public float autoDrivingEyesHeight = 1.5f;
		public float autoDrivingUndergroundHeight = -0.5f;
		/// <summary>
		/// A hole trigger whose BoxCollider size.z is above this value is classed LONG_HOLE, which
		/// the autopilot tries to avoid by changing lane. A smaller one is SHORT_HOLE, which it
		/// jumps.
		/// </summary>
		public float shortHoleZSize = 10;
		
		[HideInInspector] public Segment startingSegment;
		
		public LayerMask terrainTriggerLayer;
		public LayerMask forkTriggerLayer;
		public LayerMask coinTriggerLayer;
		public Collider magnetCollider;
		
		/// <summary>
		/// While true, UpdateControls ignores all input. The beginCameraFollow trigger,
		/// StartRunning(true) and OnStartAnimationEnd clear it. ResetController and the
		/// environment-change "In" triggers set it.
		/// </summary>
		public bool inputLocked = true;

		public enum DieCauses
		{
				NONE,
				HOLE,
				COLLISION_HIGH,
				COLLISION_LOW
		};

		/// <summary>
		/// Chosen by Die. It selects the per-frame behaviour in Update's dead branch and the death
		/// animation in UpdateAnimations.
		/// </summary>
		DieCauses _dieCause = DieCauses.NONE;
		bool _isAlive;
		bool _speedIncrementActive = true;

		/// <summary>
		/// The SX states are entered for direction -1 (left input) and the DX states for +1 (right
		/// input), as set in BeginChangeLane.
		/// </summary>
		private enum State
		{
				IDLE,
				START_RUN,
				RUNNING,
				JUMPING,
				JUMP_LANDING,
				CROUCHING,
				CHANGING_LANE_SX,
				CHANGING_LANE_DX,
				CHANGING_LANE_JUMPING_SX,
				CHANGING_LANE_JUMPING_DX,
				DIEING_HOLE,
				DIEING_COLLISION,
				ON_LIANA,
				REBORNING,
				SELECTION_OUT,
				SELECTION_IN
		}

		/// <summary>
		/// The result of the autopilot sensors. FindObstacleInLane and FindWhenToJump write it into
		/// _autoDrivingObstacleType.
		/// </summary>
		private enum AutoDrivingObstacleType
		{
				NONE,
				SHORT_HOLE,
				LONG_HOLE,
				LOW_OBSTACLE,
				HIGH_OBSTACLE,
				FULL_OBSTACLE
		};

		State _state = State.IDLE;
		WorldDirector _worldDirector;
		public MainCameraManager mcManager;
		MegaMovePlayer _mmPlayer;
		SwipeDetector _swipeDetector;
		MainCharacterSounds _mainCharacterSounds;
		MainCharacterAchievement _mainCharacterAchievement;
		public int runTotalCoins {
				get { return _runTotalCoins; }
		}
		int _runTotalCoins;
		public int currentCoins {
				get { return _currentCoins; }
		}
		int _currentCoins;
		
		public int runTotalPowerUpsCollected{
				get { return _runTotalPowerUpsCollected; }
		}
		int _runTotalPowerUpsCollected;
		public int currentPowerUpsCollected{
				get { return _currentPowerUpsCollected; }
		}
		int _currentPowerUpsCollected;
	
		public int currentJumps{
				get { return _currentJumps; }
		}
		int _currentJumps;
	
		public int currentLanesChanged{
				get { return _currentLanesChanged; }
		}
	  int _currentLanesChanged;

		public int currentSlides{
				get { return _currentSlides; }
		}
		int _currentSlides;

		public float runningTime {
				get { return _runningTime; }
		}		
		float _runningTime;

		/// <summary>
		/// runTotalDistance is zeroed only by StartRunning(false) and is restored across Revive.
		/// currentDistance is zeroed by every ResetController.
		/// </summary>
		public float runTotalDistance;
		public float currentDistance;


		Segment _currentSegment;
		/// <summary>
		/// Index into _worldDirector.lanesOffsets. The autopilot steers back to lane 1 on the last
		/// segment of an environment.
		/// </summary>
		int _currentLane = 1;
	
		Material _originalMat;
		SkinnedMeshRenderer _renderer;

		float _speed;
		float _currentChangeLaneTime;

		bool _changingLane;
		bool _jumping;
		bool _crouching;
		bool _reborn;
		bool _turning;
		Vector3 _gfxFwd;

		string _jumpName;
		string _jumpLandName;

		/// <summary>
		/// Reference counts. Each Enable call must be matched by a Disable before the magnet or
		/// slow motion switches off.
		/// </summary>
		int _magnetActivations = 0;
		int _slowMoActivations = 0;
	
		Liana _currentLiana;
	
		int _currentLianaLane;

		/// <summary>
		/// Positions from the end of the last Update. The trigger sweeps cast from these to the
		/// current positions, so a trigger crossed between two frames is still hit.
		/// </summary>
		Vector3 _prevPosition;
		Vector3 _prevLianaAnchorPosition;
		Vector3 _triggerCollisionOffset;
		RaycastHit _triggerCollisionHitInfo;

		float _gfxVSpeed;
		public bool autoDriveAfterReborn = false;
		private float _autoDriveTimer;
		private bool _cutsceneMode = false;
		private float _cutsceneSpeed;
		Vector3 _menuPosition;

		/// <summary>
		/// Set to 0.5 by Revive. While REBORNING, the camera is released once it runs out, and it
		/// is then parked at float.MaxValue so the release happens only once.
		/// </summary>
		private float _unholdCameraTimer;
	
		private int _coinValueMultiplier = 1;
		private float _speedMultiplier = 1f;
	
		private Vector3 _idlePosition = new Vector3(0, 0.1f, 0);

		public LayerMask autoDrivingObstacleCollisionMask;
		/// <summary>
		/// Changes asked for during liana mode are kept in _autoDrivingRequest. They are copied
		/// into _autoDriving at the end of Update once liana mode is over, so the autopilot never
		/// switches on or off halfway through a liana.
		/// </summary>
		private bool _autoDriving;
		private bool _autoDrivingRequest;
		private float _autodriveSensorDistance = 5;
		private Vector3 _footSensor;
		private Vector3 _eyesSensor;
		private Vector3 _undergroundSensor;
		private RaycastHit _footSensorHitInfo;
		private RaycastHit _eyesSensorHitInfo;
		private RaycastHit _undergoundSensorHitInfo;
		
		private AutoDrivingObstacleType _autoDrivingObstacleType;
		private float _autoDrivingClosestObstacleDistance;

		private bool _shielded;
		/// <summary>
		/// The trigger hit most recently by the eye-height terrain sweep. OnTriggerIn is sent only
		/// when a hit differs from it, so a trigger still crossed on the next frame is not notified
		/// twice in a row.
		/// </summary>
		private Transform _lastHittedTrigger;

		private Action _selectionOutEndAnimCallback;
		private Action _selectionInEndAnimCallback;

		public bool IsInAutodriveReborn () {
		if (this.autoDriveAfterReborn == true) {
			return true;
		} else {
			return false;
		}
		}
		/// <summary>
		/// Runs from 0 right after Revive to 1 when the timer reaches 0. For example, 1.5 seconds
		/// remaining gives (3 - 1.5) / 3 = 0.5.
		/// </summary>
		public float autodriveRebornProgress {
		get { return ((REBORN_AUTODRIVE_TIME - this._autoDriveTimer) / REBORN_AUTODRIVE_TIME); }
		}
		
		/// <summary>
		/// Caches sibling components. It keeps the renderer's material as _originalMat for
		/// RestoreMaterial and the starting position as _menuPosition, which ResetController
		/// returns to.
		/// </summary>
		void Awake ()
		{
				_worldDirector = WorldDirector.instance;
				_mmPlayer = GetComponent<MegaMovePlayer> ();
				_swipeDetector = GetComponent<SwipeDetector> ();
				_mainCharacterSounds = GetComponent<MainCharacterSounds> ();
				_mainCharacterAchievement = GetComponent<MainCharacterAchievement> ();
				_prevPosition = new Vector3 ();
				_prevLianaAnchorPosition = new Vector3 ();
				_triggerCollisionOffset = new Vector3 ();
				
				_renderer = gfx.GetComponentInChildren<SkinnedMeshRenderer> ();
				_originalMat = _renderer.material;
				_menuPosition = transform.position;
	
		}
	
		void Update ()
		{
				// Frames with no elapsed time, such as while the time scale is zero, do nothing,
				// so no movement, timers or trigger sweeps run.
				if (Time.deltaTime <= 0)
						return;
				
				// In the menu states the root is pinned at _idlePosition with no rotation,
				// whatever moved it.
				if (_state == State.IDLE || _state == State.SELECTION_IN || _state == State.SELECTION_OUT) {
						transform.position = _idlePosition;
						transform.localRotation = Quaternion.identity;
				} else if (_state == State.REBORNING) {
						_gfxVSpeed += _mmPlayer.gravity * Time.deltaTime;
						gfx.transform.Translate (Vector3.down * _gfxVSpeed * Time.deltaTime, Space.Self);
						_mmPlayer.DoUpdate (false, true);
						
						_unholdCameraTimer -= Time.deltaTime;
						if (_unholdCameraTimer <= 0) {
								mcManager.UnholdCamera ();
								_unholdCameraTimer = float.MaxValue;
						}
						
						if (gfx.transform.localPosition.y <= 0) {
								gfx.transform.localPosition = new Vector3 (0, 0, 0);
								SendMessage ("OnBeginReborn");
								EnableMagnet ();
								StartRunning (true);
						}
				} else if (_isAlive) {
						_runningTime += Time.deltaTime;
						
						// When the post-revive timer runs out, the autopilot, invulnerability and
						// the magnet taken in REBORNING are all released together.
						if (autoDriveAfterReborn) {
								_autoDriveTimer -= Time.deltaTime;
								if (_autoDriveTimer < 0) {
										_autoDriving = false;
										_autoDrivingRequest = false;
										invulnerable = false;
										autoDriveAfterReborn = false;
										DisableMagnet ();
										SendMessage ("OnEndReborn");
								}
						}
						
						// Speed only ramps outside cutscenes and liana mode. The lane time is
						// interpolated from the ramped speed. Example: with start 20, max 35 and
						// _speed 27.5, the fraction is 0.5, giving (0.08 - 0.15) * 0.5 + 0.15 =
						// 0.115 seconds. Animation speed uses the multiplied speed divided by
						// startSpeed.
						if (!_cutsceneMode && !mcManager.lianaMode) {
								if (_speedIncrementActive) {
										_speed += speedIncrement * Time.deltaTime;
										_currentChangeLaneTime = (changeLaneMinTime - changeLaneStartTime) * (_speed - startSpeed) / (maxSpeed - startSpeed) + changeLaneStartTime;
								}
								_speed = Mathf.Clamp (_speed, startSpeed, maxSpeed);
								SetAnimationsSpeed (speed / startSpeed);
								_mmPlayer.MoveForward (speed);
						} else {
								SetAnimationsSpeed (1);
								_mmPlayer.MoveForward (_cutsceneSpeed);
						}
						
						// Distance is measured as the change across DoUpdate, so both counters
						// gain exactly what the spline position advanced this frame.
						float distanceBefore = _mmPlayer.distance;
						_mmPlayer.DoUpdate (false, false);
						currentDistance += _mmPlayer.distance - distanceBefore;
						runTotalDistance += _mmPlayer.distance - distanceBefore;
						
						if (_changingLane) {
								UpdateChangingLane ();
						}
						if (_jumping) {
								UpdateJumping ();
						}
						
						// Past the end of the current spline, the segment is marked used and the
						// next one becomes current. A further segment is spawned only when the new
						// current one has no successor. This relies on the next segment already
						// existing, and the player's distance is passed to the new spline.
						if (_mmPlayer.normalizedPosition > 1) {
								_currentSegment.SetAsUsed ();
								_currentSegment = _currentSegment.nextSegment;
								if (_currentSegment.nextSegment == null) {
										_worldDirector.SpawnSegment ();
								}
								_mmPlayer.SetSpline (_currentSegment.spline, _mmPlayer.distance);
						}
						
						if (!_autoDriving) {
								UpdateControls ();
						} else {
								UpdateAutoDriving ();
						}
		
						// The graphics face the root's forward direction flattened onto the
						// horizontal plane. A zero vector, which happens when the root points
						// straight up or down, makes the GameDirector reset the character. The
						// rest of the frame is then skipped, including the stored positions.
						_gfxFwd = transform.forward;
						_gfxFwd.y = 0;
						_gfxFwd.Normalize ();
						if (_gfxFwd == Vector3.zero) {
								Debug.LogWarning ("Look rotation viewing vector is zero");
								GameDirector.instance.SendMessage ("ResetCharacter");
								return;
						}
	
						gfx.transform.forward = _gfxFwd;
						
						// On a liana the root's height moves toward the liana anchor at up to 18
						// units per second.
						if (_state == State.ON_LIANA && _currentLiana != null) {
								Vector3 t = new Vector3 (transform.position.x, Mathf.MoveTowards (transform.position.y, _currentLiana.anchorPoint.position.y, 18.0f * Time.deltaTime), transform.position.z);
								transform.position = t;
						}
	
						UpdateTriggerCollisions ();
	
				} else {
						// Dead branch. A hole death drops the graphics under gravity, and both
						// collision deaths keep updating the mover with its dead flags. NONE
						// changes nothing.
						switch (_dieCause) {
						case DieCauses.HOLE:
								_gfxVSpeed += _mmPlayer.gravity * Time.deltaTime;
								gfx.transform.Translate (Vector3.down * _gfxVSpeed * Time.deltaTime, Space.Self);
								_state = State.DIEING_HOLE;
								break;
						case DieCauses.COLLISION_HIGH:
								_mmPlayer.DoUpdate (true, true);
								_state = State.DIEING_COLLISION;
								break;
						case DieCauses.COLLISION_LOW:
								_mmPlayer.DoUpdate (true, true);
								_state = State.DIEING_COLLISION;
								break;
						}
				}
				
				UpdateAnimations ();
				
				// Applies an autopilot change that was asked for during liana mode, once liana
				// mode is off.
				if (_autoDriving != _autoDrivingRequest && !mcManager.lianaMode) {
						_autoDriving = _autoDrivingRequest;
				}
		
				// Stored after all movement, so the next frame's sweeps start where this frame
				// ended.
				_prevPosition.Set (transform.position.x, transform.position.y, transform.position.z);
				_prevLianaAnchorPosition.Set (lianaAnchor.position.x, lianaAnchor.position.y, lianaAnchor.position.z);
		}

		/// <summary>
		/// Picks the clip for the current state every frame. Both changing-lane states reuse the
		/// run clip, and the jumping variants use the clip chosen randomly in BeginJump.
		/// </summary>
		void UpdateAnimations ()
		{
				switch (_state) {
				case State.IDLE:
						gfx.animation.CrossFade (animations.idleMenu.name, 0.2f, PlayMode.StopAll);
						break;
				case State.START_RUN:
						gfx.animation.CrossFade (animations.startRun.name, 0.05f, PlayMode.StopAll);
						break;
				case State.RUNNING:
						gfx.animation.CrossFade (animations.run.name, 0.05f, PlayMode.StopAll);
						break;
				case State.JUMPING:
						gfx.animation.CrossFade (_jumpName, 0.05f, PlayMode.StopAll);
						break;
				case State.JUMP_LANDING:
						gfx.animation.Play (_jumpLandName, PlayMode.StopAll);
						break;
				case State.CROUCHING:
						gfx.animation.CrossFade (animations.crouch.name, 0.1f, PlayMode.StopAll);
						break;
				case State.CHANGING_LANE_SX:
						gfx.animation.CrossFade (animations.run.name, 0.1f, PlayMode.StopAll);
						break;
				case State.CHANGING_LANE_DX:
						gfx.animation.CrossFade (animations.run.name, 0.1f, PlayMode.StopAll);
						break;
				case State.CHANGING_LANE_JUMPING_SX:
						gfx.animation.CrossFade (_jumpName, 0.1f, PlayMode.StopAll);
						break;
				case State.CHANGING_LANE_JUMPING_DX:
						gfx.animation.CrossFade (_jumpName, 0.1f, PlayMode.StopAll);
						break;
				case State.DIEING_HOLE:
						gfx.animation.CrossFade (animations.deathFall.name, 0.1f, PlayMode.StopAll);
						break;
				case State.DIEING_COLLISION:
						switch (_dieCause) {
						case DieCauses.COLLISION_HIGH:
								gfx.animation.CrossFade (animations.death.name, 0.1f, PlayMode.StopAll);
								break;
						case DieCauses.COLLISION_LOW:
								gfx.animation.CrossFade (animations.deathStumble.name, 0.1f, PlayMode.StopAll);
								break;
						}
						break;
				case State.ON_LIANA:
						gfx.animation.CrossFade (animations.liana.name, 0.1f, PlayMode.StopAll);
						break;
				case State.REBORNING:
						gfx.animation.CrossFade (_jumpName, 0.05f, PlayMode.StopAll);
						break;
				case State.SELECTION_IN:
						gfx.animation.Play (animations.selectionIn.name, AnimationPlayMode.Stop);
						break;
				case State.SELECTION_OUT:
						gfx.animation.CrossFade (animations.selectionOut.name, 0.2f, PlayMode.StopAll);
						break;
				}
		}

		/// <summary>
		/// Up is read with GetKey, not GetKeyDown. Because UpInput jumps only when grounded,
		/// holding the key jumps again on each landing.
		/// </summary>
		void UpdateControls ()
		{
				if (inputLocked)
						return;
	
				if (_swipeDetector.Swiped (SwipeDetector.Up) || Input.GetKey (KeyCode.UpArrow)) {
						UpInput ();
				}
				
				if (Input.GetKeyDown (KeyCode.LeftArrow) || _swipeDetector.Swiped (SwipeDetector.Left)) {
						LeftInput ();
				}
	
				if (Input.GetKeyDown (KeyCode.RightArrow) || _swipeDetector.Swiped (SwipeDetector.Right)) {
						RightInput ();
				}
	
				if (Input.GetKeyDown (KeyCode.DownArrow) || _swipeDetector.Swiped (SwipeDetector.Down)) {
						DownInput ();
				}
	
		}
	
	/// <summary>
	/// Up to three swept raycasts from last frame's position to this one: an eye-height sweep on
	/// the fork layer (only on forks), an eye-height sweep on the terrain layer, and a ground-level
	/// sweep on the terrain layer. A linecast for the liana anchor follows. The obstacle hits from
	/// the two terrain sweeps are resolved together at the end.
	/// </summary>
	void UpdateTriggerCollisions ()
	{
		if(_currentSegment == null)
			return;
					
		bool obstacleFeetHit = false;
		bool obstacleHeadHit = false;
		_triggerCollisionOffset.y = autoDrivingEyesHeight;
		Vector3 direction;
		RaycastHit[] hitInfos;
		Segment hitSegment;
		
		if (_currentSegment.IsAFork ()){
			Fork fork = _currentSegment as Fork;
			// The offset cancels out, so direction is just the movement since last frame. Its
			// length limits the ray so that only triggers crossed this frame are returned.
			direction = transform.position + _triggerCollisionOffset - (_prevPosition + _triggerCollisionOffset);
			hitInfos = Physics.RaycastAll (_prevPosition + _triggerCollisionOffset, direction.normalized, direction.magnitude, forkTriggerLayer);
			for (int i=0; i<hitInfos.Length; ++i) {
				if(fork){
					switch (hitInfos [i].transform.name) {
					case "forkIn":
						// Only the first forkIn hit of a turn acts. A usable lane is the current
						// one if it has an exit, otherwise lane 0, then lane 2. If neither has an
						// exit, an exception is thrown. The autopilot is always steered onto a
						// usable lane. A player in a lane without an exit dies unless
						// invulnerable.
						if (!_turning) {
							_turning = true;
							if (autoDriving || fork.directions [_currentLane] != Fork.Directions.None) {
								int selectedLane = _currentLane;
								if (fork.directions [_currentLane] == Fork.Directions.None) {
									if (fork.directions [0] != Fork.Directions.None) {
										selectedLane = 0;
									} else if (fork.directions [2] != Fork.Directions.None) {
										selectedLane = 2;
									} else {
										throw new UnityException ("Unexpected weird fork");
									}
								}
								_mmPlayer.SetSpline (fork.splines [selectedLane]);
								fork.ChooseDirection (selectedLane);
								switch (fork.directions [selectedLane]) {
								case Fork.Directions.Left: 
									// A Left branch turns the camera with +1 and a Right branch
									// with -1.
									mcManager.BeginTurning (1);
									break;
								case Fork.Directions.Right: 
									mcManager.BeginTurning (-1);
									break;
								}
							} else if (!invulnerable) {
								SendMessage ("EmitEyeCollisionParticle", SendMessageOptions.RequireReceiver);
								SendMessage ("EmitFootCollisionParticle", SendMessageOptions.RequireReceiver);
								mcManager.Shake ();
								if (_mainCharacterSounds) {
									_mainCharacterSounds.PlayHitSound ();
								}
								Die (DieCauses.COLLISION_HIGH);
							}
						}
						break;
					case "forkOut":
						if (_turning) {
							_turning = false;
							mcManager.EndTurning ();
						}
						break;
					}
				}
			}
		}
		
		direction = transform.position + _triggerCollisionOffset - (_prevPosition + _triggerCollisionOffset);
		hitInfos = Physics.RaycastAll (_prevPosition + _triggerCollisionOffset, direction.normalized, direction.magnitude, terrainTriggerLayer);
		for (int i=0; i<hitInfos.Length; ++i) {
			// The segment that owns the trigger, taken from the trigger's parent. It is used by
			// the environment-exit cases below.
			hitSegment = hitInfos [i].transform.transform.parent.GetComponent<Segment> ();
			if (_lastHittedTrigger != hitInfos [i].transform) {
				hitInfos [i].transform.SendMessage ("OnTriggerIn", SendMessageOptions.DontRequireReceiver);
			}
			_lastHittedTrigger = hitInfos [i].transform;
			switch (hitInfos [i].transform.name) {
			case "obstacleTrigger":
				// An obstacle crossed at eye height. It kills unless crouching, as resolved at the
				// end of this method.
				if (!invulnerable) {
					obstacleFeetHit = true;
				}
				break;
			case "lianaIn":
				// Liana mode stops the speed ramp in Update and moves the character at
				// _cutsceneSpeed. The recorded lane lets the autopilot line up with the liana.
				mcManager.lianaMode = true;
				_currentLianaLane = hitInfos [i].transform.GetComponent<LianaInTrigger> ().lianaLane;
				EnableSlowMo ();
				break;
			case "lianaOut":
				mcManager.lianaMode = false;
				DisableSlowMo ();
				break;
			case "beginCameraLookAt":
				mcManager.BeginFollowLookAt ();
				break;
			case "beginCameraFollow":
				_cutsceneMode = false;
				mcManager.BeginFollow ();
				inputLocked = false;
				break;
			case "terrainToBranchesIn":
				mcManager.terrainToBranchesMode = true;
				inputLocked = true;
				break;
			// Starts a jump at speed 40 and enters cutscene mode, so Update moves at
			// _cutsceneSpeed until a beginCameraFollow trigger ends it.
			case "beginJump":
				mcManager.mainCamera.StopFollowing ();
				_cutsceneMode = true;
				BeginSpecialJump(40);
				_mainCharacterSounds.PlayChangeEnvironmentSound();
				break;
			case "terrainToBranchesOut":
				// The jump flag passed on is true only when leaving environment index 0.
				if(_worldDirector.currentEnvIndex == 0){
					OnChangeEnvironMentOutTrigger (hitSegment, true);
				}else{
					OnChangeEnvironMentOutTrigger (hitSegment, false);
				}
				break;
			case "branchesToTerrainIn":
				mcManager.terrainToBranchesMode = true;
				inputLocked = true;
				break;
			case "branchesToTerrainOut":
				if(_worldDirector.currentEnvIndex == 0){
					OnChangeEnvironMentOutTrigger (hitSegment, true);
				}else{
					OnChangeEnvironMentOutTrigger (hitSegment, false);
				}
				break;
            case "tutorialTrigger":
                // Sent without options, so the tutorial trigger object must have a receiver for
                // LaunchTutorial.
                hitInfos[i].transform.SendMessage("LaunchTutorial");
                break;
			}
		}

		// Second terrain sweep at ground level.
		_triggerCollisionOffset.y = 0;
		direction = transform.position + _triggerCollisionOffset - (_prevPosition + _triggerCollisionOffset);
		hitInfos = Physics.RaycastAll (_prevPosition + _triggerCollisionOffset, direction.normalized, direction.magnitude, terrainTriggerLayer);
		for (int i=0; i<hitInfos.Length; ++i) {
			switch (hitInfos [i].transform.name) {
			case "holeTrigger":
				if (!invulnerable) {
					// Unity adds " (Instance)" to the names of instantiated materials. It is
					// removed before comparing with the water material name, which decides whether
					// to add a splash.
					if (hitInfos [i].collider.material.name.Replace (" (Instance)", string.Empty) == MaterialImpactManager.GetWaterPhysicMaterialName ()) {
						SendMessage ("EmitWaterSplashParticle", SendMessageOptions.RequireReceiver);
						if (_mainCharacterSounds) {
							_mainCharacterSounds.PlaySplashSound ();
						}
					}
					if (_mainCharacterSounds) {
						_mainCharacterSounds.PlayFallSound ();
					}
					Die (DieCauses.HOLE);
					_gfxVSpeed = 0.0f;
					// A hole death ends the method, so neither the liana check nor the obstacle
					// resolution runs in this frame.
					return;
				}
				break;
			case "obstacleTrigger":
				if (!invulnerable) {
					obstacleHeadHit = true;
				}
				break;
			}
		}
		
		// Sweeps the liana anchor from its last position. It attaches only when crossing a trigger
		// named "liana" while not already on a liana.
		if (Physics.Linecast (_prevLianaAnchorPosition, lianaAnchor.position, out _triggerCollisionHitInfo, terrainTriggerLayer)) {
			if (_state != State.ON_LIANA && _triggerCollisionHitInfo.transform.name == "liana") {
				SetToLianaMode (_triggerCollisionHitInfo.transform);
			}
		}
		
		// While shielded, hits are ignored except on the last segment of an environment. A hit at
		// both heights kills with both particles. An eye-height hit alone kills unless crouching.
		// A ground-level hit alone is a trip, COLLISION_LOW.
		if (obstacleFeetHit && obstacleHeadHit) {
			if (_shielded) {
				if (!_currentSegment.isLastOfEnvironment) {
					return;
				}
			}

			SendMessage ("EmitEyeCollisionParticle", SendMessageOptions.RequireReceiver);
			SendMessage ("EmitFootCollisionParticle", SendMessageOptions.RequireReceiver);
			if (_mainCharacterSounds) {
				_mainCharacterSounds.PlayHitSound ();
			}
			mcManager.Shake ();
			Die (DieCauses.COLLISION_HIGH);
		} else if (obstacleFeetHit) {
			if (_state != State.CROUCHING) {
				if (_shielded) {
					if (!_currentSegment.isLastOfEnvironment) {
						return;
					}
				}
				SendMessage ("EmitEyeCollisionParticle", SendMessageOptions.RequireReceiver);
				if (_mainCharacterSounds) {
					_mainCharacterSounds.PlayHitSound ();
				}
				mcManager.Shake ();
				Die (DieCauses.COLLISION_HIGH);
			}
		} else if (obstacleHeadHit) {
			if (_shielded) {
				if (!_currentSegment.isLastOfEnvironment) {
					return;
				}
			}
			SendMessage ("EmitFootCollisionParticle", SendMessageOptions.RequireReceiver);
			if (_mainCharacterSounds) {
				_mainCharacterSounds.PlayTripSound ();
			}

			mcManager.Shake ();
			Die (DieCauses.COLLISION_LOW);
		}
	}

	/// <summary>
	/// On ordinary devices the next environment is already built, so generation restarts and the
	/// camera jumps to the next segment's dummy. On low-memory devices the segment is released and
	/// _currentSegment is cleared. UpdateTriggerCollisions then skips itself until
	/// ResumeAfterEnvironmentLoading supplies the new segment. The world director is told in both
	/// cases.
	/// </summary>
	void OnChangeEnvironMentOutTrigger (Segment collisionSegment, bool jump)
	{
				if (!InGameQualityManager.lowMemoryDevice) {
						_worldDirector.ReactivateWorldGeneration ();
						mcManager.mainCamera.SetPosition (collisionSegment.nextSegment.cameraDummy);
						mcManager.terrainToBranchesMode = false;
						if (jump) {
								_mmPlayer.ResetJump ();
						}
				} else {
						_currentSegment.SetAsUsed ();
						_mmPlayer.UnloadReferences();
						_currentSegment = null;
				}

				_worldDirector.OnTriggerToNextEnvironment (jump);
		}

	/// <summary>
	/// Counterpart to the low-memory path above. It moves the camera, adopts the new segment,
	/// places the player one tenth of the way into its spline and refreshes the mover once.
	/// </summary>
	public void ResumeAfterEnvironmentLoading (Segment newSegment, bool jump)
	{
			mcManager.mainCamera.SetPosition (newSegment.cameraDummy);
			mcManager.terrainToBranchesMode = false;
			
			_currentSegment = newSegment;
			
			Debug.Log ("ResumeAfterEnvironmentLoading " + newSegment.name + " delta " + Time.deltaTime);
			
			if (jump) {
					_mmPlayer.ResetJump ();
			}
			
			_mmPlayer.SetSplineNoOffset (newSegment.spline);
			_mmPlayer.SetNormalizedPositionIntoSplince (0.1f);
			_mmPlayer.DoUpdate (false, true);
	}
	
	void BeginChangeLane (int direction, bool dontCheckTurning)
	{
		// During a fork turn, player lane changes are allowed only into an in-range lane whose
		// branch leads the same way as the current lane. The autopilot bypasses this with
		// dontCheckTurning.
		if (_turning && !dontCheckTurning) {
			Fork fork = _currentSegment as Fork;
			int newLane = _currentLane + direction;
			if (newLane >= 0 && newLane < _worldDirector.lanesOffsets.Length) {
				if (fork.directions [newLane] == Fork.Directions.None) {
					return;
				} else if (fork.directions [newLane] != fork.directions [_currentLane]) {
					return;
				}
			} else {
				Debug.Log ("Voglio andare fuori dal percorso");
				return;
			}
		}
		
		_changingLane = true;
		// The lane index changes at once, even though the sideways move is animated over time by
		// UpdateChangingLane. This is why repeated calls in the same frame move several lanes.
		_currentLane += direction;
	
		// While crouching the state stays CROUCHING, so a lane change does not cancel the slide
		// animation.
		if (!_crouching) {
			if (direction < 0) {
				if (!_jumping) {
					_state = State.CHANGING_LANE_SX;
				} else {
					_state = State.CHANGING_LANE_JUMPING_SX;
				}
			} else if (direction > 0) {
				if (!_jumping) {
					_state = State.CHANGING_LANE_DX;
				} else {
					_state = State.CHANGING_LANE_JUMPING_DX;
				}
			}
		}
	
		// Moving past an edge is clamped back, with no camera move or sound. Example: at lane 0, a
		// left input gives -1, which is clamped to 0. The character then simply settles at lane 0.
		// The change counter still goes up.
		if (_currentLane < 0) {
			_currentLane = 0;
		} else if (_currentLane >= _worldDirector.lanesOffsets.Length) {
			_currentLane = _worldDirector.lanesOffsets.Length - 1;
		} else {
			if (mcManager) {
				// The camera shifts by half the lane offset with the opposite sign.
				mcManager.MoveLateralTo (-_worldDirector.lanesOffsets [_currentLane] * 0.5f, direction);
			}
		
			if (_mainCharacterSounds != null) {
				_mainCharacterSounds.PlayChangeLaneSound ();
			}
		}
	
		_currentLanesChanged++;
	}

	void UpdateChangingLane ()
	{
				// Each frame the mover eases toward the lane's offset over _currentChangeLaneTime.
				// Once MoveLateralDamped returns true the offset is set exactly and the change
				// ends. The state goes back to RUNNING only if no jump or slide is in progress.
				if (_mmPlayer.MoveLateralDamped (_worldDirector.lanesOffsets [_currentLane], _currentChangeLaneTime, 0.05f)) {
						_mmPlayer.sideOffset = _worldDirector.lanesOffsets [_currentLane];
						_changingLane = false;
						if (!_jumping && !_crouching) {
								_state = State.RUNNING;
						}
				}
		}

	/// <summary>
	/// Ends any slide first, so jumping always cancels a crouch. One random index picks both the
	/// jump and landing clips so they stay paired, which requires animations.jumpLand to be at
	/// least as long as animations.jump.
	/// </summary>
	void BeginJump ()
	{
			EndCrouching ();
	
			if (_mainCharacterSounds != null) {
					_mainCharacterSounds.PlayJumpSound ();
			}
	
			_state = State.JUMPING;
			_jumping = true;
		
			_mmPlayer.Jump (jumpSpeed);
	
			int index = UnityEngine.Random.Range (0, animations.jump.Length);
			_jumpName = animations.jump [index].name;
			_jumpLandName = animations.jumpLand [index].name;
	
			_currentJumps++;
		}
	
		/// <summary>
		/// Same as BeginJump but with a caller-given jump speed, and it does not count toward
		/// _currentJumps.
		/// </summary>
		void BeginSpecialJump (float newJumpSpeed)
		{
			EndCrouching ();
			
			if (_mainCharacterSounds != null) {
				_mainCharacterSounds.PlayJumpSound ();
			}
			
			_state = State.JUMPING;
			_jumping = true;
			
			_mmPlayer.Jump (newJumpSpeed);
			
			int index = UnityEngine.Random.Range (0, animations.jump.Length);
			_jumpName = animations.jump [index].name;
			_jumpLandName = animations.jumpLand [index].name;
		}

	/// <summary>
	/// On touching ground, a crouch that was asked for in mid-air turns into a slide. Otherwise the
	/// landing clip and particle play, and OnJumpLandEnded later returns the state to RUNNING.
	/// </summary>
	void UpdateJumping ()
	{
				if (_mmPlayer.isGounded) {
						if (_crouching) {
								if (_mainCharacterSounds != null) {
										_mainCharacterSounds.PlaySlideSound ();
								}
								_state = State.CROUCHING;
								_currentSlides++;
						} else {
				
								_state = State.JUMP_LANDING;
								gfx.animation.Play (_jumpLandName, PlayMode.StopAll);
								SendMessage ("EmitLandingParticle");
						}
						_jumping = false;
				}
		}

	/// <summary>
	/// Repeated calls do nothing while already crouching. In mid-air it only pushes the character
	/// down, and the slide starts when UpdateJumping sees the landing.
	/// </summary>
	void BeginCrouching ()
	{
			if (_crouching)
					return;
				
			_crouching = true;
			
			if (!_jumping) {
					if (_mainCharacterSounds != null) {
				_mainCharacterSounds.PlaySlideSound ();
					}
					gfx.animation.Rewind (animations.crouch.name);
					_state = State.CROUCHING;
					_currentSlides++;
			} else {
					_mmPlayer.Jump (fromJumpToCrouchSpeed);
			}
	}
	
	void EndCrouching ()
	{
			if (_crouching) {
					gfx.animation.CrossFade (animations.run.name, 0.05f, PlayMode.StopAll);
					_state = State.RUNNING;
					_crouching = false;
			}
	}

	/// <summary>
	/// Clamped to between 1 and 2 times normal. Example: speed 35 with startSpeed 20 gives 1.75. A
	/// speed multiplier of 2 on top gives 3.5, which is clamped to 2. Only the run and landing
	/// clips are scaled.
	/// </summary>
	void SetAnimationsSpeed (float animSpeed)
	{
			animSpeed = Mathf.Clamp(animSpeed, 1f, 2f); 
			gfx.animation [animations.run.name].speed = animSpeed;
			for (int i=0; i<animations.jumpLand.Length; ++i) {
					gfx.animation [animations.jumpLand [i].name].speed = animSpeed;
			}
	}
	
	
	/// <summary>
	/// Flying mode on the mover suspends ground movement while hanging. The liana holds a reference
	/// back to this controller until OutOfLianaMode clears it.
	/// </summary>
	void SetToLianaMode (Transform lianaTrans)
	{
			_currentLiana = lianaTrans.GetComponent<Liana> ();
			_currentLiana.character = this;
			_state = State.ON_LIANA;
			_mmPlayer.flying = true;
			
			if(_currentLiana.isTheLastLiana){
				_mainCharacterSounds.PlayLastLianaSound();
			}
	}
	
	void OutOfLianaMode ()
	{
			_mmPlayer.flying = false;
			if (_currentLiana) {
					_currentLiana.character = null;
					_currentLiana = null;
			}
	}
	
	
	
	/// <summary>
	/// Also clears autoDriveAfterReborn, so Revive must set that flag again after calling
	/// ResetController.
	/// </summary>
	void ResetAutoDriving ()
	{
			autoDriveAfterReborn = false;
			
			_footSensor.Set (transform.position.x, _mmPlayer.terrainY, transform.position.z);
			_eyesSensor.Set (transform.position.x, _mmPlayer.terrainY + autoDrivingEyesHeight, transform.position.z);
			_undergroundSensor.Set (transform.position.x, _mmPlayer.terrainY + autoDrivingUndergroundHeight, transform.position.z);
			
			_autoDrivingObstacleType = AutoDrivingObstacleType.NONE;
			_autoDrivingClosestObstacleDistance = float.MaxValue;
	}

	void UpdateAutoDriving ()
	{
			// Priority order: on the last segment of an environment, steer to lane 1; at a fork,
			// leave a lane with no exit; in liana mode, line up and release; otherwise react to
			// the lane sensors. Example: at lane 2, the first case gives direction -1 and one lane
			// change.
			if (_currentSegment.isLastOfEnvironment) {
					int safeLane = 1;
					int laneChangeDirection = safeLane - _currentLane < 0 ? -1 : 1;
					int laneChangeNumber = Mathf.Abs (_currentLane - safeLane);
					for (int i = 0; i < laneChangeNumber; ++i) {
							BeginChangeLane (laneChangeDirection, true);
					}
			} else if (_currentSegment.IsAFork ()) {
					Fork fork = _currentSegment as Fork;
					if (fork.directions [_currentLane] == Fork.Directions.None) {
							GoToTheFirstFreeFork (fork);
					}
			} else if (mcManager.lianaMode) {
					if (_state == State.ON_LIANA) {
							// Lets go once the liana swings past 35 degrees.
							if (_currentLiana.angle > 35f) {
									OutOfLianaMode ();
									BeginJump ();
							}
					} else {
							if (_currentLane != _currentLianaLane) {
									if (_currentLane < _currentLianaLane) {
											BeginChangeLane (1, false);
									} else {
											BeginChangeLane (-1, false);
									}
							}

							// Before reaching the liana, jumps when a hole is within 1.1 units
							// ahead.
							if (FindWhenToJump () && _autoDrivingClosestObstacleDistance < 1.1f) {
									if (_mmPlayer.isGounded) {
										BeginJump ();
									}
							}
					}
			} else {
					// Distance thresholds: a low obstacle is jumped within 3.2, a high one is
					// crouched under within 2.8, a short hole is jumped within 1.1. A full
					// obstacle always changes lane. A long hole changes lane, or jumps when no
					// lane is free.
					FindObstacleInLane (_currentLane);
					
					switch (_autoDrivingObstacleType) {
					case AutoDrivingObstacleType.NONE:
							break;
					case AutoDrivingObstacleType.LOW_OBSTACLE:
							if (_autoDrivingClosestObstacleDistance < 3.2f) {
									if (_mmPlayer.isGounded) {
										BeginJump ();
									}
							}
							break;
					case AutoDrivingObstacleType.HIGH_OBSTACLE:
							if (_autoDrivingClosestObstacleDistance < 2.8f) {
									if (!_crouching) {
										BeginCrouching ();
									}
							}
							break;
					case AutoDrivingObstacleType.FULL_OBSTACLE:
							goToTheFirstFreeLane ();
							break;
					case AutoDrivingObstacleType.SHORT_HOLE:
							if (_autoDrivingClosestObstacleDistance < 1.1f) {
									if (_mmPlayer.isGounded) {
										BeginJump ();
									}
							}
							break;
					case AutoDrivingObstacleType.LONG_HOLE:
							if (!goToTheFirstFreeLane ()) {
									if (_mmPlayer.isGounded) {
									BeginJump ();
								   }
							}
							break;
					}
			}
	}
	
	/// <summary>
	/// -1000 means no free lane was found. Because BeginChangeLane updates _currentLane at once,
	/// the loop moves the full distance in one frame. The search runs FindObstacleInLane on other
	/// lanes, which overwrites the sensor results.
	/// </summary>
	bool goToTheFirstFreeLane ()
	{
		int freeLane = FindNearestFreeLane (_currentLane);
		if (freeLane == -1000)
			return false;
		
		int laneChangeDirection = freeLane - _currentLane < 0 ? -1 : 1;
		int laneChangeNumber = Mathf.Abs (_currentLane - freeLane);
		for (int i = 0; i < laneChangeNumber; ++i) {
			BeginChangeLane (laneChangeDirection, true);
		}
		return true;
	}
	
	/// <summary>
	/// Used by Revive. If there is no ground under the current lane, the nearest lane with ground
	/// is taken and the side offset snaps there with no animation.
	/// </summary>
	void setToTheFirstFreeLane ()
	{
		if (FindObstacleUnderYourFeet (_currentLane)) {
			int freeLane = FindNearFreeLaneUnderYourFeet (_currentLane);
			if (freeLane != -1000) {
				_mmPlayer.sideOffset = _worldDirector.lanesOffsets [freeLane];
				_currentLane = freeLane;
			}
		}
		_mmPlayer.sideOffset = _worldDirector.lanesOffsets [_currentLane];
	}
	
	/// <summary>
	/// Casts down from 100 units above the spline in the given lane, up to 1000 units. It returns
	/// true only when nothing on the mover's raycast mask is hit, meaning there is no ground.
	/// </summary>
	bool FindObstacleUnderYourFeet (int lane)
	{
		Vector3 lanePos = _mmPlayer.GetPositionWithoutLocalOffset () + transform.right * _worldDirector.lanesOffsets [lane];
		RaycastHit result;
		Vector3 footSensor = new Vector3 (lanePos.x, splineY + 100, lanePos.z);
		if (Physics.Raycast (footSensor, Vector3.down, out result, 1000, _mmPlayer.raycastMask)) {
			return false;
		}
		return true;
	}
	
	int FindNearFreeLaneUnderYourFeet (int startingLane)
	{
		int freeLaneIndex = 0;
		// Picks a random side to search first, then the other side. Example: from lane 1 with
		// direction +1, it checks 2, 3 and so on until out of range, then 0 and below.
		int direction = UnityEngine.Random.Range (0, 2) == 0 ? -1 : 1;
		if (recursiveFindNearFreeLaneUnderYourFeet (startingLane + direction, direction, out freeLaneIndex))
			return freeLaneIndex;
		if (recursiveFindNearFreeLaneUnderYourFeet (startingLane - direction, -direction, out freeLaneIndex))
			return freeLaneIndex;
		return -1000;
	}
	
	/// <summary>
	/// Walks one way from lane until it leaves the lanesOffsets range or finds a lane with ground.
	/// </summary>
	bool recursiveFindNearFreeLaneUnderYourFeet (int lane, int direction, out int freeLaneIndex)
	{
		freeLaneIndex = 0;
		if (lane < 0)
			return false;
		if (lane >= _worldDirector.lanesOffsets.Length)
			return false;
		
		if (!FindObstacleUnderYourFeet (lane)) {
			freeLaneIndex = lane;
			return true;
		}
		
		return recursiveFindNearFreeLaneUnderYourFeet (lane + direction, direction, out freeLaneIndex);
	}
	
	/// <summary>
	/// Casts three forward rays of length 5 from the given lane. The foot ray marks LOW_OBSTACLE.
	/// The eye ray marks HIGH_OBSTACLE, or FULL_OBSTACLE when the foot ray also hit within 0.1 of
	/// the same distance. The hole ray runs only if nothing else was found. The results go into
	/// shared fields, not a return value.
	/// </summary>
	void FindObstacleInLane (int lane)
	{
		Vector3 lanePos = _mmPlayer.GetPositionWithoutLocalOffset () + transform.right * _worldDirector.lanesOffsets [lane];
		_footSensor.Set (lanePos.x, splineY, lanePos.z);
		_eyesSensor.Set (lanePos.x, splineY + autoDrivingEyesHeight, lanePos.z);
		_undergroundSensor.Set (lanePos.x, splineY + autoDrivingUndergroundHeight, lanePos.z);
		
		_autoDrivingObstacleType = AutoDrivingObstacleType.NONE;
		_autoDrivingClosestObstacleDistance = float.MaxValue;
		
		// Sensor for detecting low obstacles
		if (Physics.Raycast(_footSensor, transform.forward, out _footSensorHitInfo, _autodriveSensorDistance, autoDrivingObstacleCollisionMask)) {
			if(_footSensorHitInfo.transform.name == "obstacleTrigger") {
				if(_footSensorHitInfo.distance < _autoDrivingClosestObstacleDistance) {
					_autoDrivingClosestObstacleDistance = _footSensorHitInfo.distance;
					_autoDrivingObstacleType = AutoDrivingObstacleType.LOW_OBSTACLE;
				}
			}
		}
		
		// Sensor for detecting high obstacles or full obstacles
		if (Physics.Raycast(_eyesSensor, transform.forward, out _eyesSensorHitInfo, _autodriveSensorDistance, autoDrivingObstacleCollisionMask)) {
			if(_eyesSensorHitInfo.transform.name == "obstacleTrigger") {
				if(_footSensorHitInfo.collider != null && Mathf.Abs(_footSensorHitInfo.distance - _eyesSensorHitInfo.distance) < 0.1f) {
					_autoDrivingObstacleType = AutoDrivingObstacleType.FULL_OBSTACLE;
					if(_eyesSensorHitInfo.distance < _autoDrivingClosestObstacleDistance) {
						_autoDrivingClosestObstacleDistance = _eyesSensorHitInfo.distance;
					}
				}
				else if(_eyesSensorHitInfo.distance < _autoDrivingClosestObstacleDistance) {
					_autoDrivingClosestObstacleDistance = _eyesSensorHitInfo.distance;
					_autoDrivingObstacleType = AutoDrivingObstacleType.HIGH_OBSTACLE;
				}
			}
		}
		
		// Sensor for detecting holes
		if (_autoDrivingObstacleType == AutoDrivingObstacleType.NONE) {
			if (Physics.Raycast(_undergroundSensor, transform.forward, out _undergoundSensorHitInfo, _autodriveSensorDistance, autoDrivingObstacleCollisionMask)) {
					if(_undergoundSensorHitInfo.transform.name == "holeTrigger") {
						if(_undergoundSensorHitInfo.distance < _autoDrivingClosestObstacleDistance) {
							_autoDrivingClosestObstacleDistance = _undergoundSensorHitInfo.distance;
							// Assumes hole triggers use a BoxCollider. Their length along z
							// decides between short and long holes.
							BoxCollider boxCol = _undergoundSensorHitInfo.collider as BoxCollider;
							if(boxCol.size.z > shortHoleZSize) {
								_autoDrivingObstacleType = AutoDrivingObstacleType.LONG_HOLE;
							}
							else {
								_autoDrivingObstacleType = AutoDrivingObstacleType.SHORT_HOLE;
							}
						}
					}
			}	
		}

	}
	
	/// <summary>
	/// A lane counts as free unless FindObstacleInLane classes it as FULL_OBSTACLE or LONG_HOLE.
	/// The first side searched is random, and -1000 means none.
	/// </summary>
	int FindNearestFreeLane (int startingLane)
	{
		int freeLaneIndex = 0;
		int direction = UnityEngine.Random.Range (0, 2) == 0 ? -1 : 1;
		if (recursiveFindNearestFreeLane (startingLane + direction, direction, out freeLaneIndex))
			return freeLaneIndex;
		if (recursiveFindNearestFreeLane (startingLane - direction, -direction, out freeLaneIndex))
			return freeLaneIndex;
		return -1000;
	}
	
	bool recursiveFindNearestFreeLane (int lane, int direction, out int freeLaneIndex)
	{
		freeLaneIndex = 0;
		if (lane < 0)
			return false;
		if (lane >= _worldDirector.lanesOffsets.Length)
			return false;
		
		FindObstacleInLane (lane);
		
		if (_autoDrivingObstacleType != AutoDrivingObstacleType.FULL_OBSTACLE && _autoDrivingObstacleType != AutoDrivingObstacleType.LONG_HOLE) {
			freeLaneIndex = lane;
			return true;
		}
		
		return recursiveFindNearestFreeLane (lane + direction, direction, out freeLaneIndex);
	}
	
	void GoToTheFirstFreeFork (Fork fork)
	{
		int freeLane = FindNearestFreeFork (_currentLane, fork);
		int laneChangeDirection = freeLane - _currentLane < 0 ? -1 : 1;
		int laneChangeNumber = Mathf.Abs (_currentLane - freeLane);
		for (int i = 0; i < laneChangeNumber; ++i) {
			BeginChangeLane (laneChangeDirection, true);
		}
	}
	
	/// <summary>
	/// Always searches lanes to the left first, then to the right, never the starting lane itself.
	/// It falls back to lane 0. Example: from lane 1 with exits [Left, None, Right], lane 0 is
	/// checked first and chosen.
	/// </summary>
	int FindNearestFreeFork (int startingLane, Fork fork)
	{
		int freeLaneIndex = 0;
		int direction = -1;
		
		if (recursiveFindNearestFreeFork (startingLane + direction, direction, out freeLaneIndex, fork))
			return freeLaneIndex;
		if (recursiveFindNearestFreeFork (startingLane - direction, -direction, out freeLaneIndex, fork))
			return freeLaneIndex;
		return 0;
	}
	
	bool recursiveFindNearestFreeFork (int lane, int direction, out int freeLaneIndex, Fork fork)
	{
		freeLaneIndex = 0;
		if (lane < 0)
			return false;
		if (lane >= _worldDirector.lanesOffsets.Length)
			return false;
		
		if (fork.directions [lane] != Fork.Directions.None) {
			freeLaneIndex = lane;
			return true;
		}
		
		return recursiveFindNearestFreeFork (lane + direction, direction, out freeLaneIndex, fork);
	}
	
	/// <summary>
	/// Only the underground ray is cast, 10 units ahead in the current lane. It returns true on a
	/// hole trigger and records the distance the liana logic compares against 1.1.
	/// </summary>
	bool FindWhenToJump ()
	{
		Vector3 lanePos = _mmPlayer.GetPositionWithoutLocalOffset () + transform.right * _worldDirector.lanesOffsets [_currentLane];
		_undergroundSensor.Set (lanePos.x, splineY + autoDrivingUndergroundHeight, lanePos.z);
		
		_autoDrivingObstacleType = AutoDrivingObstacleType.NONE;
		_autoDrivingClosestObstacleDistance = float.MaxValue;
		
		// Sensor for detecting holes
		if (Physics.Raycast(_undergroundSensor, transform.forward, out _undergoundSensorHitInfo, 10, autoDrivingObstacleCollisionMask)) {
				if(_undergoundSensorHitInfo.transform.name == "holeTrigger") {
					if(_undergoundSensorHitInfo.distance < _autoDrivingClosestObstacleDistance) {
						_autoDrivingClosestObstacleDistance = _undergoundSensorHitInfo.distance;
						_autoDrivingObstacleType = AutoDrivingObstacleType.LONG_HOLE;
						return true;
					}
				}
		}
		
		return false;
	}
	
	/// <summary>
	/// Restores every per-run value, except the run totals of coins, power-ups and distance.
	/// Previous positions are set after moving to _menuPosition, so the first sweep does not span
	/// from where the last run ended. It finishes by sending Reset to sibling components.
	/// </summary>
	public void ResetController ()
	{
		_mmPlayer.Reset ();
		gfx.transform.localPosition = Vector3.zero;
		gfx.transform.localRotation = Quaternion.identity;
		
		_currentSegment = startingSegment;
		transform.position = _menuPosition;
		mcManager.StopBouncing ();
		inputLocked = true;
		
		_state = State.IDLE;
		_isAlive = true;
		_changingLane = false;
		_jumping = false;
		_crouching = false;
		_turning = false;
		_speed = startSpeed;
		_currentChangeLaneTime = changeLaneStartTime;
		_speedIncrementActive = true;
		_reborn = false;
		
		gfx.animation.Play (animations.idleMenu.name);
		_gfxFwd = transform.forward;
		magnetCollider.gameObject.active = false;
		magnetCollider.enabled = false;
		_magnetActivations = 0;
		_slowMoActivations = 0;
		
		_currentCoins = 0;
		_currentPowerUpsCollected = 0;
		_currentJumps = 0;
		_currentSlides = 0;
		_currentLanesChanged = 0;
		_runningTime = 0.0f;
		currentDistance = 0;
		
		
		_autoDriving = false;
		_shielded = false;
		_autoDrivingRequest = false;

		invulnerable = false;
		_cutsceneMode = false;
		_cutsceneSpeed = startSpeed;

		_currentLianaLane = -1;
		
		_coinValueMultiplier = 1;
		_speedMultiplier = 1;
		
		_prevPosition.Set (transform.position.x, transform.position.y, transform.position.z);
		_prevLianaAnchorPosition.Set (lianaAnchor.position.x, lianaAnchor.position.y, lianaAnchor.position.z);
		_triggerCollisionOffset.y = autoDrivingEyesHeight;
		RestoreMaterial ();
		ResetAutoDriving ();
		SendMessage ("Reset");
	}

	/// <summary>
	/// false starts a fresh run: totals are cleared, the controller is reset, and START_RUN waits
	/// for OnStartAnimationEnd. true is the revival path from REBORNING: running resumes at once
	/// with input unlocked and the counters kept.
	/// </summary>
	public void StartRunning (bool immediateStart)
	{
		if (!immediateStart) {
			_runTotalCoins = 0;
			_runTotalPowerUpsCollected = 0;
			runTotalDistance = 0;
			ResetController ();
		}
		
		mcManager.StartGame (immediateStart);
		
		if (immediateStart) {
			_state = State.RUNNING;
			inputLocked = false;
		} else {
			SendMessage ("GameStarted");
			_state = State.START_RUN;
		}
	}
	
	public void GoToSelectionOut (Action selectionOutEndAnimCallback)
	{
		_state = State.SELECTION_OUT;
		_selectionOutEndAnimCallback = selectionOutEndAnimCallback;
		// Only switches state and stores the callback. OnSelectionOutAnimationEnd invokes it, and
		// the state stays SELECTION_OUT until something else changes it.
		gfx.animation.Stop (animations.selectionIn.name);
	}

	public void GoToSelectionIn (Action selectionInEndAnimCallback)
	{
		_state = State.SELECTION_IN;
		_selectionInEndAnimCallback = selectionInEndAnimCallback;
		gfx.animation.Play (animations.selectionIn.name);
	}

	public void OnJumpLandEnded ()
	{
		// Returns to running only if no slide, new jump or liana has started since the landing.
		if (!_crouching && !_jumping && _state != State.ON_LIANA) {
			_state = State.RUNNING;
		}
	}

	public void OnCrouchAnimationEnded ()
	{
		EndCrouching ();
	}

	/// <summary>
	/// The multiplier is applied after the clamp in Update, so the result can exceed maxSpeed.
	/// Example: 30 times 1.5 gives 45.
	/// </summary>
	public float speed {
		get { return _speed * _speedMultiplier; }
	}

	public float baseSpeed {
		get { return _speed; }
		set { _speed = value; }
	}

	public float changeLaneTime {
		get { return _currentChangeLaneTime; }
		set { _currentChangeLaneTime = value; }
	}

	public float verticalSpeed {
		get { return _mmPlayer.verticalSpeed; }
	}

	public float speedMultiplier {
		get { return _speedMultiplier; }
		set { _speedMultiplier = value; }
	}
	
	public float splineY {
		get { return _mmPlayer.GetPositionWithoutLocalOffset ().y; }
	}
	
	public float terrainY {
		get { return _mmPlayer.terrainY; }
	}

	public int coinValueMultiplier{
		get{return _coinValueMultiplier;}
		set{_coinValueMultiplier = value;}
	}

	public bool isAlive {
		get { return _isAlive;}
	}
	
	public bool jumping{
		get{return _jumping;}
	}
	
	public bool crouching{
		get{return _crouching;}
	}

	public bool speedIncrementActive {
		get { return _speedIncrementActive; }
		set { _speedIncrementActive = value;}
	}

	public bool reborn{
		get { return _reborn; }
		set {_reborn = value;}
	}
	
	public bool turning {
		get { return _turning; }
	}
	
	public bool autoDriving {
		get { return _autoDriving; }
		// During liana mode only the request is stored. Update applies it once liana mode ends.
		set {
			if (!mcManager.lianaMode) {
				_autoDriving = value;
				_autoDrivingRequest = _autoDriving;
			} else {
				_autoDrivingRequest = value;
			}
		}
	}

	public bool shielded{
		get { return _shielded;}
		set { _shielded = value; }
	}

	public float autoDriveTimer {
		get { return _autoDriveTimer; }
	}

	/// <summary>
	/// Clears all slow-motion holds, stops camera turning and bouncing, and sends OnDie. Speed and
	/// lane time are set back to their start values. From the next frame Update runs its dead
	/// branch, based on _dieCause.
	/// </summary>
	public void Die (DieCauses dieCause)
	{
		DisableAndResetSlowMo ();

		_isAlive = false;
		_dieCause = dieCause;
		
		mcManager.EndTurning ();
		mcManager.StopBouncing ();
		mcManager.Died ();
		
		SendMessage ("OnDie");
		
		_speed = startSpeed;
		_currentChangeLaneTime = changeLaneStartTime;
	}
	
	/// <summary>
	/// Detaches from the liana first, then falls as in a hole death, starting with zero vertical
	/// speed.
	/// </summary>
	public void DieOnLiana ()
	{
		OutOfLianaMode ();
		Die (DieCauses.HOLE);
		_gfxVSpeed = 0.0f;
	}

	public void EnableMagnet ()
	{
		_magnetActivations++;
		magnetCollider.gameObject.active = true;
		magnetCollider.enabled = true;
	}

	public void DisableMagnet ()
	{
		// Clamped at zero, so surplus Disable calls cannot leave a debt. Example: two enables and
		// one disable keep the magnet active.
		_magnetActivations--;
		if (_magnetActivations <= 0) {
			_magnetActivations = 0;
			magnetCollider.gameObject.active = false;
			magnetCollider.enabled = false;
		}
	}

	public void EnableSlowMo ()
	{
		_slowMoActivations++;
		if (timeManager != null) {
			// Each enable sends the 0.5 scale, and only the last matching disable sends 1.0 back.
			timeManager.SendMessage ("SetInGameTileScale", 0.5f);
		}
	}
	
	public void DisableSlowMo ()
	{
		_slowMoActivations--;
		if (_slowMoActivations <= 0) {
			_slowMoActivations = 0;
			if (timeManager != null) {
				timeManager.SendMessage ("SetInGameTileScale", 1.0f);
			}
		}
	}
	
	/// <summary>
	/// Zeroing the count first makes the following DisableSlowMo restore the normal scale whatever
	/// the count was.
	/// </summary>
	public void DisableAndResetSlowMo ()
	{
		_slowMoActivations = 0;
		DisableSlowMo();
	}

	public void CollectCoin (int value)
	{
		// The double-fruits power-up gives the fruit's value again, to the coins as well.
		GameData.instance.coins += value * (_coinValueMultiplier - 1);
		// Example: value 1 with multiplier 2 adds 1 extra to GameData and 2 to both run counters.
		// With multiplier 1, the line above adds nothing.
		value *= _coinValueMultiplier;
		_currentCoins += value;
		_runTotalCoins += value;
		if (_mainCharacterAchievement != null) {
			_mainCharacterAchievement.CoinCollected ();
		}
		if (_mainCharacterSounds != null) {
			_mainCharacterSounds.PlayCoinCollectedSound ();
		}
	}
	
	public void CollectPowerUp (int value)
	{
		_runTotalPowerUpsCollected += value;
		_currentPowerUpsCollected += value;
		
	}
	
	/// <summary>
	/// With a reborn set, one extra life is spent and Revive runs. Otherwise the game ends, if a
	/// GameDirector is active. The material is restored either way.
	/// </summary>
	public void OnDeadAnimationEnded ()
	{
		_crouching = false;

		SendMessage ("Died");
		
		if (_reborn) {
			// Reviving spends one extra life bonus, clamped between 0 and its maximum.
			GameData.instance.bonuses [(int)BonusTypes.ExtraLife].owned = Mathf.Clamp(GameData.instance.bonuses [(int)BonusTypes.ExtraLife].owned - 1, 0, GameData.instance.bonuses[(int)BonusTypes.ExtraLife].maxPermitted);
			Revive ();
		} else {
			if(GameDirector.ThereIsAnActiveInstance()){
				GameDirector.instance.OnGameOver();
			}
		}
		
		RestoreMaterial ();
	}
	
	public void OnStartAnimationEnd ()
	{
		_state = State.RUNNING;
		inputLocked = false;
		SendMessage ("BeginRun");
	}
	
	public void OnSelectionInAnimationEnd ()
	{
		// The callback is cleared after running, so each selection animation fires its callback at
		// most once.
		if (_selectionInEndAnimCallback != null) {
			_selectionInEndAnimCallback ();
		}
		_selectionInEndAnimCallback = null;
		_state = State.IDLE;
	}
	
	public void OnSelectionOutAnimationEnd ()
	{
		if (_selectionOutEndAnimCallback != null) {
			_selectionOutEndAnimCallback ();
		}
		_selectionOutEndAnimCallback = null;
	}

	/// <summary>
	/// Also applies the material to active MeshRenderers under the skinned renderer's parent.
	/// RestoreMaterial reverses both.
	/// </summary>
	public void SetMaterial (Material mat)
	{
			_renderer.material = mat;
			
			MeshRenderer[] renderers = _renderer.transform.parent.GetComponentsInChildren<MeshRenderer> (false);
			foreach (MeshRenderer meshRenderer in renderers) {
					meshRenderer.material = mat;
			}
	}

	public void RestoreMaterial ()
	{
			_renderer.material = _originalMat;
			
			MeshRenderer[] renderers = _renderer.transform.parent.GetComponentsInChildren<MeshRenderer> (false);
			foreach (MeshRenderer meshRenderer in renderers) {
					meshRenderer.material = _originalMat;
			}
	}

	public Material GetMaterial ()
	{
			return _renderer.material;
	}

	public void Revive ()
	{
			// The segment is kept because ResetController replaces _currentSegment with
			// startingSegment. At a fork, a lane with an exit is chosen before the reset.
			Segment currentSegment = _currentSegment;
	
			if (currentSegment.IsAFork ()) {
					Fork fork = currentSegment as Fork;
					int newLane = FindNearestFreeFork (1, fork);
					_currentLane = newLane;
					fork.ChooseDirection (newLane);
			}
	
				float distSoFar = runTotalDistance;
				mcManager.HoldCamera ();
				mcManager.ResetFollowLerp ();
				_unholdCameraTimer = 0.5f;
				
				// Flags for the post-revive autopilot and invulnerability are set after this call,
				// because ResetController clears them.
				ResetController ();
				runTotalDistance = distSoFar;
				
				_currentSegment = currentSegment;
				
				// The player is put back 30% into the last segment of an environment, and 90% into
				// any other.
				if (currentSegment.isLastOfEnvironment) {
						_mmPlayer.SetNormalizedPositionIntoSplince (0.3f);
				} else {
						_mmPlayer.SetNormalizedPositionIntoSplince (0.9f);
				}
				
				mcManager.ResetDie ();
				_state = State.REBORNING;
				
				_jumpName = animations.jump [0].name;
				_jumpLandName = animations.jumpLand [0].name;
				
				// The graphics start 50 units up and fall back in Update's REBORNING branch.
				gfx.transform.localPosition = new Vector3 (0, 50, 0);
				
				_gfxVSpeed = 0;
				
				_autoDriveTimer = REBORN_AUTODRIVE_TIME;
				_autoDriving = true;
				_autoDrivingRequest = true;
				autoDriveAfterReborn = true;
				SendMessage ("OnResurrect");
				invulnerable = true;
				
				// The mover is refreshed before the lane check so that FindObstacleUnderYourFeet
				// casts from the revived position.
				_mmPlayer.DoUpdate (false, true);
				
				setToTheFirstFreeLane ();
				_mmPlayer.sideOffset = _worldDirector.lanesOffsets [_currentLane];
	}

	public void UpInput ()
	{
			// Releasing a liana always jumps, even though the character is not grounded. Otherwise
			// a jump needs ground.
			if (_state == State.ON_LIANA) {
					OutOfLianaMode ();
					BeginJump ();
			} else if(_mmPlayer.isGounded){
					BeginJump ();
			}
		
	}

	public void LeftInput ()
	{
			// A lane input while hanging first lets go of the liana, then changes lane.
			if (_state == State.ON_LIANA) {
					OutOfLianaMode ();
			}
		
		BeginChangeLane (-1, false);
		
	}

	public void RightInput ()
	{
			if (_state == State.ON_LIANA) {
					OutOfLianaMode ();
			}
		BeginChangeLane (1, false);
		
	}

	public void DownInput ()
	{
			// Both branches crouch. The liana case first lets go, and since the character is then
			// in mid-air, the crouch becomes a downward push.
			if (_state == State.ON_LIANA) {
					OutOfLianaMode ();
					BeginCrouching ();
			} else {
					BeginCrouching ();
			}
	}

}
