/*
 * Countdown shown before play resumes. It is timed with Time.realtimeSinceStartup, which is
 * unaffected by Time.timeScale.
 */
using UnityEngine;

public class ResumeGameCountdownUIState : UIState
{
	public UILabel	countdownLabel;
	public float	resumeTime = 3.0f;
	private float	_resumeTimer;
	private float	_lastFrameTimer;	
	private bool 	_done;
	
	
	private void	OnEnable()
	{
		_lastFrameTimer = Time.realtimeSinceStartup;
		countdownLabel.text = string.Empty;
		_done = false;
	}
	
	private void	Update()
	{
		_resumeTimer = resumeTime - (Time.realtimeSinceStartup - _lastFrameTimer); 
		// Example with resumeTime 3: the label shows 3, 2, 1, then the end text during the last
		// 0.3 s. It then switches to in-game exactly once, because _done blocks repeats.
		if (_resumeTimer < 0 && !_done)
		{
			_done = true;
			
			UIManager.instance.currentState = UIManager.instance.inGameUIState;
		}
		else if (_resumeTimer < 0.3f)
		{
			countdownLabel.text = Localization.Get("CountdownEnd");
		}
		else
		{
			countdownLabel.text = "" + Mathf.CeilToInt(_resumeTimer);
		}
	}
}
