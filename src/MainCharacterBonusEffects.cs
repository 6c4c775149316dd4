/*
 * Runs the four purchasable run bonuses on the character: rolling start, extra life, slow motion
 * and mango salad. Init reads owned counts from GameData at the start of a run, using one rolling
 * start and arming extra life, while slow motion and mango salad only become available for later
 * activation. Update then checks each active bonus every frame, ending it by distance or timer and
 * blinking a feedback material before rolling start or the extra-life auto drive ends. Activation
 * changes settings on the MainCharacterController and is undone by the matching Deactivate call,
 * and _bonusArray records which bonuses are on. Reset clears all of this between runs.
 */
using UnityEngine;

[RequireComponent(typeof(MainCharacterController))]
[AddComponentMenu("Norreno Studios/Actors/Main Character Bonus Effects")]
public class MainCharacterBonusEffects : MonoBehaviour
{
	/// <summary>
	/// Size of _bonusArray, which is indexed by casting BonusTypes values to int.
	/// </summary>
	public const int bonusNumber = 4;

    /// <summary>
    /// When on, the H, J, K and L keys switch bonuses on directly.
    /// </summary>
    public bool useCheatKeys;
    public Material rollingStartFeedbackEffect;
    public Material extraLifeFeedbackEffect;
    public ParticleSystem mangoSaladFeedbackEffect;

    private GameData _gd;
    private MainCharacterController _mcController;

    private float _slowMotionTimer;
    /// <summary>
    /// Full slow-motion duration, kept so slowMotionProgress can report a fraction.
    /// </summary>
    private float _slowMotionFullValue;
    private bool _slowMotionAvailable;
    public bool slowMotionAvailable
    {
        get { return _slowMotionAvailable; }
    }
    
    /// <summary>
    /// Distance the rolling start lasts, and the run distance where it began; progress is measured
    /// as the difference.
    /// </summary>
    private float _rollingDistance;
    private float _startingDistance;
    
    /// <summary>
    /// Controller values saved when rolling start begins and written back when it ends.
    /// </summary>
    private float _prevBaseSpeed;
    private float _prevChangeLaneTime;
        
    /// <summary>
    /// True between OnBeginReborn and OnEndReborn, while the extra-life blink may run.
    /// </summary>
    private bool _reborning;

    private bool _mangoSaladAvailable;
    private float _mangoSaladTimer;
    /// <summary>
    /// The inspector emission rate, saved so activation can restore it after the end-of-bonus
    /// slowdown.
    /// </summary>
    private float _mangoSaladParticleEmissionRate;

    private bool[] _bonusArray = new bool[bonusNumber];
    /// <summary>
    /// Set by Init so that BeginRun, not Init, starts the rolling start.
    /// </summary>
    private bool _activateRollingStart;

    /// <summary>
    /// One blink timer is shared by the rolling start and extra-life blinks.
    /// </summary>
    private float _materialBlinkTimer;

    /// <summary>
    /// Seconds between material toggles; the smaller value blinks fastest, near the end of a bonus.
    /// </summary>
    private static readonly float MIN_BLINK_FREQ = 0.05f;
    private static readonly float MID_BLINK_FREQ = 0.1f;
    private static readonly float MAX_BLINK_FREQ = 0.25f;

	// Use this for initialization
	void Awake () 
	{
        _gd = GameData.instance;
        _mcController = GetComponent<MainCharacterController>();

        mangoSaladFeedbackEffect.Stop();
        // Read after Stop so the configured rate is kept before any change.
        _mangoSaladParticleEmissionRate = mangoSaladFeedbackEffect.emissionRate;
    }
	
	// Update is called once per frame
	void Update () 
	{
        if(useCheatKeys)
        {
            UpdateCheatKeys();
        }

        // Rolling Start
        if (_bonusArray[(int)BonusTypes.RollingStart])
        {
            // Blinking starts 200 units before the end; with a 1000-unit rolling start, toggles
            // come every 0.25 s from 800, every 0.1 s from 900 and every 0.05 s from 950, and the
            // bonus ends at 1000.
            if (_mcController.runTotalDistance - _startingDistance >= _rollingDistance - 200)
            {
                _materialBlinkTimer -= Time.deltaTime;
                if(_materialBlinkTimer <= 0.0f)
                {
                    // Unity adds " (Instance)" to the name of a material copied onto a renderer,
                    // so this finds out whether the feedback material is showing right now.
                    if (_mcController.GetMaterial().name == rollingStartFeedbackEffect.name + " (Instance)")
                    {
                        _mcController.RestoreMaterial();
                    }
                    else
                    {
                        _mcController.SetMaterial(rollingStartFeedbackEffect);
                    }

                    if (_mcController.runTotalDistance - _startingDistance >= _rollingDistance - 50)
                    {
                        _materialBlinkTimer = MIN_BLINK_FREQ;
                    }
                    else if (_mcController.runTotalDistance - _startingDistance >= _rollingDistance - 100)
                    {
                        _materialBlinkTimer = MID_BLINK_FREQ;
                    }
                    else
                    {
                        _materialBlinkTimer = MAX_BLINK_FREQ;
                    }
                }
            }
            if (_mcController.runTotalDistance - _startingDistance >= _rollingDistance)
            {
                DeactivateRollingStart();
            }
        }

        // Slow Motion
        if (_bonusArray[(int)BonusTypes.SlowMotion])
        {
            _slowMotionTimer -= Time.deltaTime;
            if (_slowMotionTimer < 0.0f)
            {
                DeactivateSlowMotion();
            }
        }
        else
        {
            _slowMotionTimer -= Time.deltaTime;
        }
        
        // Mango Salad
        if (_bonusArray[(int)BonusTypes.MangoSalad])
        {
            _mangoSaladTimer -= Time.deltaTime;

            // Lower particle emission in the last two seconds signals that the bonus is running
            // out.
            if (_mangoSaladTimer < 2.0f)
            {
                mangoSaladFeedbackEffect.emissionRate = 10;
            }

            if (_mangoSaladTimer < 0.0f)
            {
                DeactivateMangoSalad();
            }
        }

        // Extra Life
        if (_reborning)
        {
            // Blinking starts when fewer than 3 seconds of auto drive remain, every 0.25 s, then
            // 0.1 s under 2 seconds and 0.05 s under 1 second.
            if (_mcController.autoDriveTimer < 3.0f)
            {
                _materialBlinkTimer -= Time.deltaTime;
                if (_materialBlinkTimer <= 0.0f)
                {
                    if (_mcController.GetMaterial().name == extraLifeFeedbackEffect.name + " (Instance)")
                    {
                        _mcController.RestoreMaterial();
                    }
                    else
                    {
                        _mcController.SetMaterial(extraLifeFeedbackEffect);
                    }

                    if (_mcController.autoDriveTimer < 1.0f)
                    {
                        _materialBlinkTimer = MIN_BLINK_FREQ;
                    }
                    else if (_mcController.autoDriveTimer < 2.0f)
                    {
                        _materialBlinkTimer = MID_BLINK_FREQ;
                    }
                    else
                    {
                        _materialBlinkTimer = MAX_BLINK_FREQ;
                    }
                }
            }
        }
	}

    void UpdateCheatKeys()
    {
        // The else-if chain handles at most one key per frame.
        if(Input.GetKeyDown(KeyCode.H))
        {
            ActivateRollingStart();
        }
        else if (Input.GetKeyDown(KeyCode.J))
        {
            ActivateExtraLife();
        }
        else if (Input.GetKeyDown(KeyCode.K))
        {
            ActivateMangoSalad();
        }
        else if (Input.GetKeyDown(KeyCode.L))
        {
            ActivateSlowMotion();
        }
    }

    public float slowMotionProgress
    {
        get
        {
            if (_bonusArray[(int)BonusTypes.SlowMotion])
            {
                // Fraction of slow motion used; a 10-second duration with 4 seconds left gives
                // 0.6. It reports 1 when slow motion is off.
                return (_slowMotionFullValue - _slowMotionTimer) / _slowMotionFullValue;
            }
            else
            {
                return 1.0f;
            }
        }
    }

    public float rollingStartProgress
    {
        get
		{
			if (_bonusArray[(int)BonusTypes.RollingStart])
            {
                // Fraction of the rolling-start distance covered so far; 1 when the bonus is off.
                return (_mcController.runTotalDistance - _startingDistance) / _rollingDistance;
            }
            else
            {
                return 1.0f;
            }
        }
    }

    public void Reset()
    {
        // Turns every bonus flag off directly, without calling any Deactivate method.
        for (int i = 0; i < _bonusArray.Length; ++i)
        {
            _bonusArray[i] = false;
        }

        _slowMotionTimer = 0.0f;

        _rollingDistance = 0.0f;
        _startingDistance = 0.0f;

        _prevBaseSpeed = 0.0f;
        _prevChangeLaneTime = 0.0f;

        _mangoSaladTimer = 0.0f;

        _reborning = false;
        _slowMotionAvailable = false;
        _mangoSaladAvailable = false;

        mangoSaladFeedbackEffect.Stop();
        
        // Clears the shared flag as well, since it lives in GameData.
        _gd.mangoSaladActive = false;
    }

    public void Init(bool isTutorial)
    {
		_activateRollingStart = false;
        // Tutorial runs leave the bonus state as Reset left it.
        if (isTutorial)
        {
            return;
        }

        // Owning at least one mango salad only makes it available; it starts only when
        // ActivateMangoSalad runs.
        if (_gd.bonuses[(int)BonusTypes.MangoSalad].owned > 0)
        {
            _mangoSaladAvailable = true;
        }
        else
        {
            _mangoSaladAvailable = false;
        }

        if (_gd.bonuses[(int)BonusTypes.ExtraLife].owned > 0)
        {
            // Extra life is armed at once, and no owned count is spent here.
            ActivateExtraLife();
        }

        if (_gd.bonuses[(int)BonusTypes.SlowMotion].owned > 0)
        {
            _slowMotionAvailable = true;
        }
        else
        {
            _slowMotionAvailable = false;
        }

        if (_gd.bonuses[(int)BonusTypes.RollingStart].owned > 0)
        {
            _activateRollingStart = true;
            // Uses one rolling start, keeping the count between 0 and maxPermitted; Save then
            // stores the new count.
            _gd.bonuses[(int)BonusTypes.RollingStart].owned = Mathf.Clamp(_gd.bonuses[(int)BonusTypes.RollingStart].owned - 1, 0, _gd.bonuses[(int)BonusTypes.RollingStart].maxPermitted);
        }

        GameData.instance.Save();
    }

    public void BeginRun()
    {
        if (_activateRollingStart)
        {
            ActivateRollingStart();
        }
		_activateRollingStart = false;
    }

    public void ActivateRollingStart()
    {
        _bonusArray[(int)BonusTypes.RollingStart] = true;

        // Distance and speed multiplier come from the RollingStartBonus component on the bonus
        // entry in GameData.
        RollingStartBonus rollingStartBonus = _gd.bonuses[(int)BonusTypes.RollingStart].GetComponent<RollingStartBonus>();

        _rollingDistance = rollingStartBonus.currentDistance;

        // Saved before being overwritten so DeactivateRollingStart can put them back.
        _prevBaseSpeed = _mcController.baseSpeed;
        _prevChangeLaneTime = _mcController.changeLaneTime;

        _mcController.baseSpeed = _mcController.startSpeed;
        _mcController.changeLaneTime = _mcController.changeLaneMinTime;

        // The speed increment is switched off so the multiplier works on a fixed base speed.
        _mcController.speedMultiplier = rollingStartBonus.speedMultiplier;
        _mcController.speedIncrementActive = false;

        // The character cannot be hurt, drives itself and attracts coins with the magnet until the
        // bonus ends.
        _mcController.invulnerable = true;
        _mcController.autoDriving = true;
        _mcController.EnableMagnet();

        _startingDistance = _mcController.runTotalDistance;

        _mcController.SetMaterial(rollingStartFeedbackEffect);
        // A zero timer makes the first blink check toggle at once when blinking starts.
        _materialBlinkTimer = 0.0f;

        // SendMessage calls a method of this name on every component of this GameObject, such as
        // the handler MainCharacterAchievement defines.
        SendMessage("OnSprintExecuted");

        // Stops bonus pickups from spawning while rolling start runs; deactivation allows them
        // again.
        CoinManager.instance.denyBonusSpawining = true;
    }

    public void DeactivateRollingStart()
    {
        _bonusArray[(int)BonusTypes.RollingStart] = false;

        _mcController.baseSpeed = _prevBaseSpeed;
        _mcController.changeLaneTime = _prevChangeLaneTime;

        _mcController.speedMultiplier = 1.0f;
        _mcController.speedIncrementActive = true;

        _mcController.invulnerable = false;
        _mcController.autoDriving = false;
        _mcController.DisableMagnet();

        _mcController.RestoreMaterial();

        CoinManager.instance.denyBonusSpawining = false;
    }

    public void ActivateExtraLife()
    {
        _bonusArray[(int)BonusTypes.ExtraLife] = true;
        
        // The controller reads reborn to decide whether death leads to a rebirth; OnResurrect
        // clears it again.
        _mcController.reborn = true;        
    }

    public void DeactivateExtraLife()
    {
        _bonusArray[(int)BonusTypes.ExtraLife] = false;

        _mcController.reborn = false;
    }

    public void OnBeginReborn()
    {
        _reborning = true;

        _mcController.SetMaterial(extraLifeFeedbackEffect);
        _materialBlinkTimer = 0.0f;
    }

    public void OnEndReborn()
    {
        _reborning = false;

        _mcController.RestoreMaterial();
    }

   public void ActivateMangoSalad()
   {
        _bonusArray[(int)BonusTypes.MangoSalad] = true;
        
        // Duration is read fresh from the MangoSaladBonus component each time, so a new activation
        // restarts the full timer.
        _mangoSaladTimer = _gd.bonuses[(int)BonusTypes.MangoSalad].GetComponent<MangoSaladBonus>().currentDuration;

        _gd.mangoSaladActive = true;

        // Restores the rate in case an earlier activation had lowered it to 10 near its end.
        mangoSaladFeedbackEffect.emissionRate = _mangoSaladParticleEmissionRate;
        mangoSaladFeedbackEffect.Play();

        SendMessage("OnMangoSaladExecuted");
    }

    public void DeactivateMangoSalad()
    {
        _bonusArray[(int)BonusTypes.MangoSalad] = false;
        
        _gd.mangoSaladActive = false;

        mangoSaladFeedbackEffect.Stop();
    }

    public void ActivateSlowMotion()
    {
        // The full duration is kept separately so progress can be worked out as the timer counts
        // down.
        _slowMotionFullValue = _gd.bonuses[(int)BonusTypes.SlowMotion].GetComponent<SlowMotionBonus>().duration;
        
        _slowMotionTimer = _slowMotionFullValue;
        _bonusArray[(int)BonusTypes.SlowMotion] = true;

        _mcController.EnableSlowMo();

        // One activation uses up availability for the rest of the run; Init sets it again for the
        // next run.
        _slowMotionAvailable = false;

        SendMessage("OnSlowMotionExecuted");
    }

    public void DeactivateSlowMotion()
    {
        _bonusArray[(int)BonusTypes.SlowMotion] = false;        

        _mcController.DisableSlowMo();
    }

    public bool mangoSaladAvailable
    {
        get { return _mangoSaladAvailable; }
    }

    public bool IsActive(BonusTypes bonus)
    {
        return _bonusArray[(int)bonus];
    }

    public void Died()
    {
        // Timed bonuses end on death, while rolling start and extra life are left as they are.
        if (_bonusArray[(int)BonusTypes.SlowMotion])
        {
            DeactivateSlowMotion();
        }
        if (_bonusArray[(int)BonusTypes.MangoSalad])
        {
            DeactivateMangoSalad();
        }
    }

    public void OnResurrect()
    {
        // Once the extra life has been used, reborn is cleared so the next death ends the run.
        DeactivateExtraLife();
    }
}
