/*
 * Plays a random clip on the attached AudioSource every minTime to maxTime seconds, never over a
 * clip still playing.
 */
using System;
using UnityEngine;

[AddComponentMenu("Norreno Studios/Utils/Play Radom Sound Every Random Time")]
public class PlayRadomSoundEveryRandomTime : MonoBehaviour
{
	public AudioClip[] sounds;

	public float minTime = 1f;

	public float maxTime = 2.5f;

	private float _timer;

	private void OnEnable()
	{
		base.audio.playOnAwake = false;
		this._timer = UnityEngine.Random.Range(this.minTime, this.maxTime);
	}

	private void Update()
	{
		this._timer -= Time.deltaTime;
		// While the source is busy, the timer keeps going negative, and the next clip starts as
		// soon as playback stops.
		if (this._timer <= 0f && !base.audio.isPlaying)
		{
			base.audio.PlayOneShot(this.sounds[UnityEngine.Random.Range(0, this.sounds.Length)]);
			this._timer = UnityEngine.Random.Range(this.minTime, this.maxTime);
		}
	}
}
