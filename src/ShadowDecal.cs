/*
 * Keeps a shadow decal on the ground under the character, updating in LateUpdate after the frame's
 * movement. The decal sits at the controller's terrainY plus yOffset, directly under characterBip,
 * and shrinks as the character rises.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Actors/Shadow Decal")]
[RequireComponent(typeof(MainCharacterController))]
public class ShadowDecal : MonoBehaviour {

	public Transform shadow;
	public Transform characterBip;

	public float scaleFactor = 2.0f;
	public float startScale = 1.2f;
	public float yOffset = 0.02f;

	private MainCharacterController _mcController;
	private Vector3 _pos;
	private float _scale;

	void Awake() {
		_mcController = GetComponent<MainCharacterController>();
	}

	void Start() {
		_pos = shadow.position;
		_scale = 1;
	}

	void LateUpdate() {
		// Height above the terrain divided by scaleFactor, clamped to startScale. At 1 unit up
		// with the defaults, h is 0.5 and the scale is 0.7; from 2.4 units up the scale is 0.
		float h = Mathf.Clamp((transform.position.y - _mcController.terrainY)/scaleFactor, 0, startScale);
		_scale = startScale - h;
		if(_scale < 0) {
			_scale = 0;
		}
		shadow.localScale = Vector3.one * _scale;

		_pos = characterBip.position;
		_pos.y = _mcController.terrainY + yOffset;
		shadow.position = _pos;
	}
}
