/*
 * Runs at most one timed power-up on the character: shield, magnet, double coins or burst. An
 * Activate call does nothing while another power-up is running. Otherwise it clears leftover
 * effects, blocks bonus spawning on CoinManager and sets the duration from PowerUpManager's base
 * plus the upgrade's currentDuration, with double coins using the base alone. It then changes the
 * controller. Update counts the timer down and UpdatePowerUp dispatches on the type, giving
 * end-of-timer feedback. Once the timer reaches zero it calls the matching Deactivate, which puts
 * the controller back and sets the type to None.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Actors/Main Character PowerUp Effects")]
[RequireComponent(typeof(MainCharacterController))]
public class MainCharacterPowerUpEffects : MonoBehaviour {

	public ParticleSystem magnetFeedbackEffect;
	public ParticleSystem doubleCoinsFeedbackEffect;
	public Material shieldFeedbackEffect;
	public Material burstFeedbackEffect;

	public bool useCheatKeys = false;

	public MagnetDurationUpgrade magnetUpgrade;
	public ShieldDurationUpgrade shieldUpgrade;
	public BurstDurationUpgrade burstUpgrade;
	
	private MainCharacterController _mcController;
	private PowerUpManager _powerUpManager;
	
	private PowerUpTypes _currentPowerUp;
	/// <summary>
	/// Seconds left on the active power-up; -1 while none runs.
	/// </summary>
	private float _currentPowerUpTimer;
	/// <summary>
	/// Duration set at activation and kept for currentPowerUpProgress.
	/// </summary>
	private float _currentPowerFullDuration;
	/// <summary>
	/// Controller values saved by ActivateBurst and written back by DeactivateBurst.
	/// </summary>
	private float _prevBaseSpeed;
	private float _prevChangeLaneTime;
	/// <summary>
	/// The magnet effect's inspector emission rate, read in Awake before UpdatePowerUp can lower it
	/// to 10.
	/// </summary>
	private float _magnetParticleEmissionRate;

	private float _materialBlinkTimer;


	/// <summary>
	/// Seconds between material toggles in the last three seconds: below 1 s left it toggles every
	/// 0.05 s, below 2 s every 0.1 s, otherwise every 0.25 s.
	/// </summary>
	private static readonly float MIN_BLINK_FREQ = 0.05f;
	private static readonly float MID_BLINK_FREQ = 0.1f;
	private static readonly float MAX_BLINK_FREQ = 0.25f;
	
	void Awake() {
		_powerUpManager = PowerUpManager.instance;
		_mcController = GetComponent<MainCharacterController>();
		magnetFeedbackEffect.Stop();
		_magnetParticleEmissionRate = magnetFeedbackEffect.emissionRate;
		doubleCoinsFeedbackEffect.Stop();
	}

	void Start() {
		// Start runs after Awake, so _mcController is already set when Reset writes to it.
		Reset();
	}

	void Update() {
		if(useCheatKeys) {
			UpdateCheatKeys();
		}
		if(currentPowerUp != PowerUpTypes.None) {
			// The decrement comes before UpdatePowerUp, so the frame that takes the timer to zero
			// also deactivates it: 0.01 s left minus a 0.016 s frame gives -0.006 and ends the
			// power-up.
			_currentPowerUpTimer -= Time.deltaTime;
			UpdatePowerUp();
		}
	}

	public void Reset() {
		_currentPowerUp = PowerUpTypes.None;
		_currentPowerUpTimer = -1;
		_prevBaseSpeed = 0;
		_prevChangeLaneTime = 0;
		_mcController.coinValueMultiplier = 1;
		doubleCoinsFeedbackEffect.Stop();
		magnetFeedbackEffect.Stop();
	}

	public PowerUpTypes currentPowerUp {
		get { return _currentPowerUp; }
	}

	public float currentPowerUpTimer {
		get { return _currentPowerUpTimer; }
	}

	/// <summary>
	/// Fraction used, rising from 0 at activation: a 10 s power-up with 7.5 s left gives (10 - 7.5)
	/// / 10 = 0.25.
	/// </summary>
	public float currentPowerUpProgress { 
		get { return (_currentPowerFullDuration - _currentPowerUpTimer) / _currentPowerFullDuration; }
	}

	private void UpdateCheatKeys() {
		// The else-if chain allows one cheat per frame, and the cheat is ignored while any
		// power-up is active.
		if(Input.GetKeyDown(KeyCode.V)) {
			ActivateShield();
		} else if(Input.GetKeyDown(KeyCode.B)) {
			ActivateMagnet();
		} else if(Input.GetKeyDown(KeyCode.N)) {
			ActvateDubleCoins();
		} else if(Input.GetKeyDown(KeyCode.M)) {
			ActivateBurst();
		}
	}

	private void UpdatePowerUp() {
		switch(_currentPowerUp) {
			case PowerUpTypes.Magnet: 
				// In the last two seconds the particle rate drops to 10 as a warning;
				// ActivateMagnet restores the saved rate the next time it runs.
				if(_currentPowerUpTimer < 2) {
					magnetFeedbackEffect.emissionRate = 10;
				}
				if(_currentPowerUpTimer <= 0) {
					DeactivateMagnet();
				}
			break;
			case PowerUpTypes.DoublesCoins: 
				if(_currentPowerUpTimer < 2) {
					doubleCoinsFeedbackEffect.emissionRate = 10;
				}
				if(_currentPowerUpTimer <= 0) {
					DeactvateDubleCoins();
				}
			break;
			case PowerUpTypes.Shield: 
				// Shield and burst warn by blinking the character material instead of using
				// particles.
				UpdateMaterialBlink(shieldFeedbackEffect);
				if(_currentPowerUpTimer <= 0) {
					DeactivateShield();
				}
			break;
			case PowerUpTypes.Burst: 
				UpdateMaterialBlink(burstFeedbackEffect);
				if(_currentPowerUpTimer <= 0) {
					DeactivateBurst();
				}
			break;
		}
	}
	
	/// <summary>
	/// Puts back the controller fields that a power-up may change, so each Activate starts from
	/// plain state; Died uses it as well.
	/// </summary>
	private void DeactivateAllEffects() {
		_mcController.RestoreMaterial();
		_mcController.coinValueMultiplier = 1;
		_mcController.autoDriving = false;
		_mcController.speedMultiplier = 1;
		CoinManager.instance.denyBonusSpawining = false;
		magnetFeedbackEffect.Stop();
		doubleCoinsFeedbackEffect.Stop();
	}

	public void ActivateShield() {
		if(currentPowerUp == PowerUpTypes.None) {
			DeactivateAllEffects();
			CoinManager.instance.denyBonusSpawining = true;
			_currentPowerUp = PowerUpTypes.Shield;
			// For example, a base of 5 s and an upgrade currentDuration of 3 s give an 8 s shield.
			_currentPowerFullDuration = _powerUpManager.shieldBaseDuration + shieldUpgrade.currentDuration;
			_currentPowerUpTimer = _currentPowerFullDuration;
			_mcController.shielded = true;
			_mcController.SetMaterial(shieldFeedbackEffect);
			// A zero blink timer makes the first toggle happen on the first frame with less than
			// three seconds left.
			_materialBlinkTimer = 0;
		}
	}

	private void DeactivateShield() {
		_mcController.RestoreMaterial();
		_currentPowerUp = PowerUpTypes.None;
		_currentPowerUpTimer = -1;
		_mcController.shielded = false;
		CoinManager.instance.denyBonusSpawining = false;
	}

	public void ActivateMagnet() {
		if(currentPowerUp == PowerUpTypes.None) {
			DeactivateAllEffects();
			// Undoes the drop to 10 that UpdatePowerUp makes near the end of a previous magnet.
			magnetFeedbackEffect.emissionRate = _magnetParticleEmissionRate;
			magnetFeedbackEffect.Play();
			CoinManager.instance.denyBonusSpawining = true;

			_currentPowerUp = PowerUpTypes.Magnet;
			_currentPowerFullDuration = _powerUpManager.magnetBaseDuration + magnetUpgrade.currentDuration;
			_currentPowerUpTimer = _currentPowerFullDuration;
			
			_mcController.EnableMagnet();
		}
	}

	private void DeactivateMagnet() {
		_currentPowerUp = PowerUpTypes.None;
		_currentPowerUpTimer = -1;

		_mcController.DisableMagnet();
		CoinManager.instance.denyBonusSpawining = false;
		magnetFeedbackEffect.Stop();
	}

	public void ActvateDubleCoins() {
		if(currentPowerUp == PowerUpTypes.None) {
			DeactivateAllEffects();
			// The double-coins effect takes the rate saved from the magnet effect, which also
			// undoes any earlier drop to 10.
			doubleCoinsFeedbackEffect.emissionRate = _magnetParticleEmissionRate;
			doubleCoinsFeedbackEffect.Play();
			CoinManager.instance.denyBonusSpawining = true;
			_currentPowerUp = PowerUpTypes.DoublesCoins;
			// No upgrade term here: double coins lasts the base duration.
			_currentPowerFullDuration = _powerUpManager.doubleCoinsBaseDuration;
			_currentPowerUpTimer = _currentPowerFullDuration;

			_mcController.coinValueMultiplier = 2;
		}
	}

	private void DeactvateDubleCoins() {
		_currentPowerUp = PowerUpTypes.None;
		_currentPowerUpTimer = -1;
		_mcController.coinValueMultiplier = 1;
		CoinManager.instance.denyBonusSpawining = false;
		doubleCoinsFeedbackEffect.Stop();
	}

	public void ActivateBurst() {
		if(currentPowerUp == PowerUpTypes.None) {
			// The flag is cleared before OnEndReborn is sent, so any handler of that message
			// already sees it as false.
			_mcController.autoDriveAfterReborn = false;
			_mcController.SendMessage("OnEndReborn");
			DeactivateAllEffects();
			CoinManager.instance.denyBonusSpawining = true;
			_currentPowerUp = PowerUpTypes.Burst;
			_currentPowerFullDuration = _powerUpManager.burstBaseDuration + burstUpgrade.currentDuration;
			_currentPowerUpTimer = _currentPowerFullDuration;
			_mcController.EnableMagnet();

			// Saved before being overridden. baseSpeed goes back to startSpeed, speedMultiplier
			// becomes 1.8 and speed increments stop for the duration.
			_prevBaseSpeed = _mcController.baseSpeed;
			_prevChangeLaneTime = _mcController.changeLaneTime;
			_mcController.baseSpeed = _mcController.startSpeed;
			_mcController.changeLaneTime = _mcController.changeLaneMinTime;
			_mcController.speedMultiplier = 1.8f;
			_mcController.speedIncrementActive = false;
			_mcController.invulnerable = true;
			_mcController.autoDriving = true;
			_mcController.SetMaterial(burstFeedbackEffect);
			_materialBlinkTimer = 0;
		}
	}

	/// <summary>
	/// Undoes ActivateBurst: it restores the saved speed and lane time, re-enables speed
	/// increments, and ends invulnerability and auto-driving.
	/// </summary>
	private void DeactivateBurst() {
		_mcController.RestoreMaterial();
		_currentPowerUp = PowerUpTypes.None;
		_currentPowerUpTimer = -1;
		_mcController.DisableMagnet();
		_mcController.baseSpeed = _prevBaseSpeed;
		_mcController.changeLaneTime = _prevChangeLaneTime;
		_mcController.speedMultiplier = 1;
		_mcController.speedIncrementActive = true;
		_mcController.invulnerable = false;
		_mcController.autoDriving = false;
		_mcController.DisableMagnet();
		CoinManager.instance.denyBonusSpawining = false;
	}

	//set timer so blinking frequency increases with time left
	private void UpdateMaterialBlink(Material mat) {
		//fast blink at last seconds
		if(_currentPowerUpTimer < 3) {
			// The blink timer runs only in the last three seconds. Each time it expires the
			// material toggles, and the next interval is chosen from the time left.
			_materialBlinkTimer -= Time.deltaTime;
			if(_materialBlinkTimer <= 0) {
				// A name equal to the material's name plus " (Instance)" is taken to mean the
				// power-up material is showing, so the controller's own material is restored;
				// otherwise the power-up material is set again.
				if(_mcController.GetMaterial().name == mat.name + " (Instance)" ) {
					_mcController.RestoreMaterial();
				} else {
					_mcController.SetMaterial(mat);
				}

				// With 2.5 s left the next toggle is 0.25 s away, at 1.5 s it is 0.1 s away and at
				// 0.5 s it is 0.05 s away.
				if(_currentPowerUpTimer < 1) {
					_materialBlinkTimer = MIN_BLINK_FREQ;
				} else if(_currentPowerUpTimer < 2) {
					_materialBlinkTimer = MID_BLINK_FREQ;
				} else {
					_materialBlinkTimer = MAX_BLINK_FREQ;
				}
			}
		}
	}
	
	public void Died() {
		DeactivateAllEffects();
	}
}
