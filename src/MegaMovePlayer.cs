using UnityEngine;

/// <summary>
/// The character's motor. It moves the character along the current spline at the speed given by
/// MoveForward, keeps the lane's side offset, jumps under gravity and lands on the ground found
/// below with raycastMask. DoUpdate places the transform. The spline followed is the target of the
/// MegaShapeFollow on the same object, which GameDirector points at each run's starting segment.
/// </summary>
[RequireComponent(typeof(MegaShapeFollow))]
public class MegaMovePlayer : MonoBehaviour
{
	public float gravity = 40f;
	public LayerMask raycastMask;
	
	// Distance travelled along the current spline.
	public float distance;
	// Offset to the right of the spline, set to the lane's offset.
	public float sideOffset;
	// While flying (on a liana) gravity does not act and the height is left to the caller.
	public bool flying;
	
	// The ground is looked for from this high above the spline.
	public float groundProbeHeight = 30f;
	
	private MegaShapeFollow _follow;
	private float _speed;
	private float _height;
	private float _verticalSpeed;
	private bool _grounded = true;
	private float _terrainY;
	private float _lateralVelocity;
	private PhysicMaterial _groundMaterial;
	private Vector3 _splinePosition;
	
	private MegaShape currentSpline {
		get { return Follow.Targets[0].shape; }
		set { Follow.Targets[0].shape = value; }
	}
	
	private MegaShapeFollow Follow {
		get {
			if (_follow == null) {
				_follow = GetComponent<MegaShapeFollow>();
			}
			return _follow;
		}
	}
	
	public bool isGounded {
		get { return _grounded; }
	}
	
	public float terrainY {
		get { return _terrainY; }
	}
	
	public float verticalSpeed {
		get { return _verticalSpeed; }
	}
	
	/// <summary>
	/// 0 at the start of the spline and 1 at its end; past 1 the character has left it.
	/// </summary>
	public float normalizedPosition {
		get { return (currentSpline == null || currentSpline.length <= 0) ? 0 : distance / currentSpline.length; }
	}
	
	public PhysicMaterial groundMaterial {
		get { return _groundMaterial; }
	}
	
	/// <summary>
	/// Back to the start of the spline followed, standing. The side offset is kept, as the
	/// controller keeps its lane.
	/// </summary>
	public void Reset() {
		distance = 0;
		_speed = 0;
		_verticalSpeed = 0;
		_grounded = true;
		_lateralVelocity = 0;
		flying = false;
		_splinePosition = currentSpline != null ? currentSpline.PositionAt(0) : transform.position;
		_height = _splinePosition.y;
		_terrainY = _height;
	}
	
	/// <summary>
	/// The speed to run at from now on, in units per second.
	/// </summary>
	public void MoveForward(float speed) {
		_speed = speed;
	}
	
	/// <summary>
	/// Advances by this frame's run unless stopped, finds the ground and places the transform. With
	/// snapToGround the feet are put on the ground at once, with no jump or fall.
	/// </summary>
	public void DoUpdate(bool stopped, bool snapToGround) {
		if (currentSpline == null)
			return;
		
		float dt = Time.deltaTime;
		if (!stopped) {
			distance += _speed * dt;
		}
		
		_splinePosition = currentSpline.PositionAt(distance);
		Vector3 forward = currentSpline.DirectionAt(distance);
		forward.y = 0;
		if (forward.sqrMagnitude < 0.0001f) {
			forward = transform.forward;
		}
		Vector3 right = Vector3.Cross(Vector3.up, forward).normalized;
		Vector3 position = _splinePosition + right * sideOffset;
		
		RaycastHit hit;
		if (Physics.Raycast(new Vector3(position.x, _splinePosition.y + groundProbeHeight, position.z), Vector3.down, out hit, groundProbeHeight * 2, raycastMask)) {
			_terrainY = hit.point.y;
			_groundMaterial = hit.collider.material;
		} else {
			_terrainY = _splinePosition.y;
		}
		
		if (flying) {
			_height = transform.position.y;
			_verticalSpeed = 0;
			_grounded = false;
		} else if (snapToGround) {
			_height = _terrainY;
			_verticalSpeed = 0;
			_grounded = true;
		} else {
			if (_grounded && _terrainY < _height - 0.5f) {
				// The ground dropped away below the feet.
				_grounded = false;
			}
			if (_grounded) {
				_height = _terrainY;
			} else {
				_verticalSpeed -= gravity * dt;
				_height += _verticalSpeed * dt;
				if (_height <= _terrainY && _verticalSpeed <= 0) {
					_height = _terrainY;
					_verticalSpeed = 0;
					_grounded = true;
				}
			}
		}
		
		transform.position = new Vector3(position.x, _height, position.z);
		transform.rotation = Quaternion.LookRotation(forward);
	}
	
	/// <summary>
	/// Leaves the ground with this upward speed; a negative speed in the air pushes down.
	/// </summary>
	public void Jump(float speed) {
		_verticalSpeed = speed;
		_grounded = false;
	}
	
	/// <summary>
	/// Ends a jump at once: the character stands on the last ground found.
	/// </summary>
	public void ResetJump() {
		_verticalSpeed = 0;
		_height = _terrainY;
		_grounded = true;
	}
	
	/// <summary>
	/// Moves the side offset towards target, taking about smoothTime; true once within tolerance.
	/// </summary>
	public bool MoveLateralDamped(float target, float smoothTime, float tolerance) {
		sideOffset = Mathf.SmoothDamp(sideOffset, target, ref _lateralVelocity, smoothTime);
		return Mathf.Abs(sideOffset - target) < tolerance;
	}
	
	/// <summary>
	/// Goes on along the next spline, carrying what was run past the end of the current one.
	/// </summary>
	public void SetSpline(MegaShape spline, float distanceOnCurrent) {
		distance = distanceOnCurrent - (currentSpline != null ? currentSpline.length : 0);
		currentSpline = spline;
	}
	
	/// <summary>
	/// Switches to a branch that starts with the current spline, at the same distance.
	/// </summary>
	public void SetSpline(MegaShape spline) {
		currentSpline = spline;
	}
	
	/// <summary>
	/// Starts on a spline from its beginning, carrying nothing.
	/// </summary>
	public void SetSplineNoOffset(MegaShape spline) {
		currentSpline = spline;
		distance = 0;
	}
	
	public void SetNormalizedPositionIntoSplince(float normalizedPosition) {
		if (currentSpline != null) {
			distance = normalizedPosition * currentSpline.length;
		}
	}
	
	/// <summary>
	/// Drops the references into the environment being unloaded.
	/// </summary>
	public void UnloadReferences() {
		currentSpline = null;
		_groundMaterial = null;
	}
	
	/// <summary>
	/// The point on the spline under the character, without the side offset or the jump.
	/// </summary>
	public Vector3 GetPositionWithoutLocalOffset() {
		return currentSpline != null ? currentSpline.PositionAt(distance) : _splinePosition;
	}
}
