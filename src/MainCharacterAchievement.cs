/*
 * Feeds GameData's achievement data with how much the score and the character's running time
 * changed since the last frame, and passes game events such as start, coin pickup, death,
 * resurrection and each bonus use on to it. Per-frame deltas are measured against the last values
 * seen, and Reset moves that baseline to the current values. The On... methods take the same names
 * that the bonus component sends with SendMessage.
 */
using UnityEngine;

[AddComponentMenu("Norreno Studios/Actors/Main Character Achievement")]
public class MainCharacterAchievement : MonoBehaviour
{
    private GameData _gd;
    private MainCharacterController _mcc;

    private float _lastDist;
    private int _lastScore;
    private float _lastRunningTime;

    void Awake()
    {
        _gd = GameData.instance;
        _mcc = gameObject.GetComponent<MainCharacterController>();
    }

    void Update()
    {
        if (_mcc != null && _gd.achievementData != null)
        {
            // Sends only the change since last frame; a score that went from 100 to 120 reports
            // 20.
            _gd.achievementData.UpdatePointsCollected(_gd.score - _lastScore);
            _gd.achievementData.UpdateRunTime(_mcc.runningTime - _lastRunningTime, _mcc.runningTime);
            // Runs after both deltas are reported, so the achievement update sees this frame's
            // values.
            _gd.achievementData.Update();

            _lastScore = _gd.score;
            _lastRunningTime = _mcc.runningTime;
        }
    }

    /// <summary>
    /// Makes the current values the baseline, so the first Update afterwards reports zero change
    /// instead of the totals already reached.
    /// </summary>
    public void Reset()
    {
        if (_mcc != null)
        {
            _lastRunningTime = _mcc.runningTime;
            _lastScore = _gd.score;
        }
    }

    public void GameStarted()
    {
        _gd.achievementData.OnStartGame();
    }

    public void CoinCollected()
    {
        // Passes the run's coin total so far, not just one coin.
        _gd.achievementData.FruitCollected(_mcc.runTotalCoins);
    }

    public void OnDie()
    {
        _gd.achievementData.Lost();
    }

    public void OnResurrect()
    {
        _gd.achievementData.Resurrected();
    }

    public void OnSprintExecuted()
    {
        _gd.achievementData.SprintExecuted();
    }

    public void OnSlowMotionExecuted()
    {
        _gd.achievementData.SlowMotion();
    }

    public void OnMangoSaladExecuted()
    {
        _gd.achievementData.MangoSalad();
    }
}
