/*
 * A swinging liana. While a character hangs on it, it points at the character's anchor and kills
 * the character once it tilts more than deadAngle degrees from its resting pitch. With no
 * character, it eases back to rest.
 */
using System;
using UnityEngine;

[AddComponentMenu("Norreno Studios/Environment/Liana")]
public class Liana : MonoBehaviour
{
	public Transform anchorPoint;

	public bool isTheLastLiana;

	public float deadAngle = 25f;

	private MainCharacterController _character;

	private Quaternion _startingRotation;

	private float _angle;

	private void Awake()
	{
		this.character = null;
	}

	private void OnEnable()
	{
		this._angle = 0f;
		this.character = null;
		this._startingRotation = Quaternion.Euler(90f, 0f, 0f);
		base.transform.localRotation = this._startingRotation;
	}

	private void Update()
	{
		// Paused frames leave the liana untouched.
		if (Time.timeScale <= 0f)
		{
			return;
		}
		if (this._character != null)
		{
			base.transform.forward = this._character.lianaAnchor.position - base.transform.position;
			this._angle = Mathf.Abs(base.transform.localRotation.eulerAngles.x - this._startingRotation.eulerAngles.x);
			if (this._angle > this.deadAngle)
			{
				this._character.DieOnLiana();
			}
		}
		else
		{
			// Turns 5 degrees per second, so recovering from a 25 degree tilt takes about 5
			// seconds.
			base.transform.localRotation = Quaternion.RotateTowards(base.transform.localRotation, this._startingRotation, 5f * Time.deltaTime);
		}
	}

	public MainCharacterController character
	{
		set
		{
			this._character = value;
		}
	}

	public float angle
	{
		get
		{
			return this._angle;
		}
	}
}
