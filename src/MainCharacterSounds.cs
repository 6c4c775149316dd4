/*
 * Plays the character's sounds through audioSource, and coin pickups through coinAudioSource.
 * Footstep, landing and slide clips come from MaterialImpactManager, chosen by the
 * MegaMovePlayer's groundMaterial. Other events pick a random clip from an array through
 * Functions.PlayRandom, and hit and trip add a second clip from GameDirector's shared arrays. Coin
 * pickups climb in pitch while they come quickly, and the pitch falls back to minCoinPitch once
 * pitchResetTime passes without a pickup.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Actors/Main Character Sounds")]
[RequireComponent(typeof(MegaMovePlayer))]
public class MainCharacterSounds : MonoBehaviour {

	private MegaMovePlayer _mmPlayer;
	private float _pitch;
	private float _pitchResetTimer;

	public AudioSource audioSource;
	public AudioSource coinAudioSource;
	public AudioClip[] changeLaneSounds;
	public AudioClip[] jumpSounds;
	public AudioClip[] fallSounds;
	public AudioClip coinCollected;
	public AudioClip startingSound;
	public AudioClip[] hitSounds;
	public AudioClip[] tripSounds;

	/// <summary>
	/// With the defaults, rapid coins play at 0.95, 0.97, 0.99 and so on, reaching the 1.5 cap on
	/// the 29th pickup.
	/// </summary>
	public float pitchStep = 0.02f;
	public float maxCoinPitch = 1.5f;
	public float minCoinPitch = 0.95f;
	public float pitchResetTime = 1f;

	void Start() {
		_mmPlayer = GetComponent<MegaMovePlayer>();
	}

	void Update() {
		// The timer keeps falling after it expires, so the pitch stays pinned at minCoinPitch
		// until a coin sets the timer again.
		_pitchResetTimer -= Time.deltaTime;
		if(_pitchResetTimer <= 0) {
			_pitch = minCoinPitch;
		}
	}

	public void GameStarted() {
		_pitch = minCoinPitch;
		// A zero timer means the next Update also holds the pitch at the minimum.
		_pitchResetTimer = 0;
		if(startingSound != null) {
			audioSource.PlayOneShot(startingSound);
		}
	}

	public void PlayLeftStepSound() {
		audioSource.PlayOneShot(MaterialImpactManager.GetPlayerFootstepSound(_mmPlayer.groundMaterial));
	}

	public void PlayRightStepSound() {
		audioSource.PlayOneShot(MaterialImpactManager.GetPlayerFootstepSound(_mmPlayer.groundMaterial));
	}

	public void PlayLandingSound() {
		audioSource.PlayOneShot(MaterialImpactManager.GetPlayerLandingSound(_mmPlayer.groundMaterial));
	}

	public void PlaySlideSound() {
		audioSource.PlayOneShot(MaterialImpactManager.GetPlayerSlideSound(_mmPlayer.groundMaterial));
	}

	public void PlayChangeLaneSound() {
		Functions.PlayRandom(audioSource, changeLaneSounds);
	}

	public void PlayJumpSound() {
		Functions.PlayRandom(audioSource, jumpSounds);
	}

	public void PlayHitSound() {
		Functions.PlayRandom(audioSource, hitSounds);
		Functions.PlayRandom(audioSource, GameDirector.instance.hitSounds);
 	}

	public void PlayTripSound() {
		Functions.PlayRandom(audioSource, tripSounds);
		Functions.PlayRandom(audioSource, GameDirector.instance.tripSounds);
	}

	public void PlaySplashSound() {
		Functions.PlayRandom(audioSource, GameDirector.instance.splashSounds);
	}

	public void PlayFallSound() {
		Functions.PlayRandom(audioSource, fallSounds);
	}

	/// <summary>
	/// The last-liana and environment-change events reuse startingSound and play nothing when it is
	/// unassigned.
	/// </summary>
	public void PlayLastLianaSound() {
		if(startingSound != null) {
			audioSource.PlayOneShot(startingSound);
		}
	}

	public void PlayChangeEnvironmentSound() {
		if(startingSound != null) {
			audioSource.PlayOneShot(startingSound);
		}
	}

	public void PlayCoinCollectedSound() {
		// Pitch is set on the separate coin source, so audioSource's pitch for other sounds is
		// untouched. The raised value is used by the next pickup, and refreshing the timer keeps
		// the climb going.
		coinAudioSource.pitch = _pitch;
		coinAudioSource.PlayOneShot(coinCollected);
		_pitch += pitchStep;
		if(_pitch > maxCoinPitch){
			_pitch = maxCoinPitch;
		}
		_pitchResetTimer = pitchResetTime;
	}
}
