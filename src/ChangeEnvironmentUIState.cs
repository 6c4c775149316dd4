/*
 * Drives a timed environment swap through a fixed phase sequence. It fades in, unloads every
 * loaded environment, waits, loads envToLoad from resources, waits again, regenerates missing pool
 * prefabs, then fades out. OnEnable refills all timers and restarts at the first phase, so each
 * activation replays the whole sequence. When actionToDoAfterLoading is null, world generation is
 * reactivated and the character resumes on its first segment with the in-game UI restored;
 * otherwise only the callback runs at the end. With the default times (0.5, 1, 1, 0.5 s) a swap
 * lasts at least about three seconds.
 */
using UnityEngine;

public class ChangeEnvironmentUIState : UIState
{
	private enum ChangeEnvironmentUIPhase
	{
		fadingIn,
		waitingAfterUnload,
		waitingAfterLoad,
		fadingOut,
		done
	}
	
	#region Serialized members
	public bool ignoreTimeScale = true;
	public float waitingAfterUnloadTime = 1.0f;
	public float waitingAfterLoadTime = 1.0f;
	public float fadeTime = 0.5f;
		
	public Environment envToLoad;
	public bool jump = false;
	
	public UILabel label;
	
	public System.Action actionToDoAfterLoading = null;
	#endregion
	
	#region Private members
	private ChangeEnvironmentUIPhase _phase;

	private float _waitingAfterUnloadTimer = 1.0f;
	private float _waitingAfterLoadTimer = 1.0f;
	private float _fadeTimer = 0.0f;
	
	private Environment_Resources _envLoader;
	
	private Segment _firstSegment;
		
	public UISprite splash;
	#endregion
	
	#region MonoBehaviour implementation
	void OnEnable()
	{
		if(_envLoader == null)
			_envLoader = WorldDirector.instance.envLoader;
		
		// Set all the timers
		_waitingAfterUnloadTimer = waitingAfterUnloadTime;
		_waitingAfterLoadTimer = waitingAfterLoadTime;
		_fadeTimer = fadeTime;
		
		// Seeds the real-time clock so the first Update measures the time since activation rather
		// than since the previous run.
		lastTime = Time.realtimeSinceStartup;
		
		// We start with the fading in
		_phase = ChangeEnvironmentUIPhase.fadingIn;
	}
	
	private float lastTime = -1f;
	void Update()
	{	
		float delta;
		// Real time keeps the sequence advancing while Time.timeScale is zero, when Time.deltaTime
		// would stay at zero.
		if(ignoreTimeScale == true)
		{
			// Enforce a positive delta time on starting
			if(lastTime < 0)
			{
				lastTime = Time.realtimeSinceStartup;
				return;
			}
			
			delta = Time.realtimeSinceStartup - lastTime;
			lastTime = Time.realtimeSinceStartup;
		}
		else
		{
			delta = Time.deltaTime;
		}
		
		_Update(delta);
	}
	
	private void _Update(float deltaTime)
	{
		// Each phase ends on the frame its timer reaches zero or below, and leftover time is not
		// carried into the next phase. The done phase has no case, so the state idles until it is
		// enabled again.
		switch(_phase)
		{
		case ChangeEnvironmentUIPhase.fadingIn:
			if(label)
				label.text = "fadingIn " + Mathf.FloorToInt(_fadeTimer);
			_fadeTimer -= deltaTime;
			
			if(_fadeTimer <= 0.0f)
			{
				_envLoader.DisposeAll();
				// Reloads the fade timer here because fadingOut reuses it.
				_fadeTimer = fadeTime;
		
				_phase = ChangeEnvironmentUIPhase.waitingAfterUnload;
			}
			break;
		
		case ChangeEnvironmentUIPhase.waitingAfterUnload:
			if(label)
				label.text = "waitingAfterUnload " + Mathf.FloorToInt(_waitingAfterUnloadTimer);
			_waitingAfterUnloadTimer -= deltaTime;
			
			if(_waitingAfterUnloadTimer <= 0.0f)
			{
				_envLoader.LoadFromResources(envToLoad);
				_phase = ChangeEnvironmentUIPhase.waitingAfterLoad;
			}
			break;
			
		case ChangeEnvironmentUIPhase.waitingAfterLoad:
			if(label)
				label.text = "waitingAfterLoad " + Mathf.FloorToInt(_waitingAfterLoadTimer);
			_waitingAfterLoadTimer -= deltaTime;
			
			if(_waitingAfterLoadTimer <= 0.0f)
			{
				// Regenerate the prefabs
				GameObjectPool.RegenerateInitialObjectPoolPrefabsIfMissing();
				
				_phase = ChangeEnvironmentUIPhase.fadingOut;
				if(actionToDoAfterLoading == null)
				{
					// Set the first segment
					_firstSegment = WorldDirector.instance.ReactivateWorldGeneration().GetComponent<Segment>();
				}
			}

			break;
			
		case ChangeEnvironmentUIPhase.fadingOut:
			if(label)
				label.text = "fadingOut " + Mathf.FloorToInt(_fadeTimer);
			_fadeTimer -= deltaTime;
			
			if(_fadeTimer <= 0.0f)
			{
				_fadeTimer = fadeTime;
		
				_phase = ChangeEnvironmentUIPhase.done;
				
				if(actionToDoAfterLoading == null)
				{
					// Continue character movement
					GameDirector.instance.mainCharacterController.ResumeAfterEnvironmentLoading(this._firstSegment, jump);

					// Restore the in game UI
					UIManager.instance.currentState = UIManager.instance.inGameUIState;
				}
				else
				{
					actionToDoAfterLoading();
				}
				
				_firstSegment = null;
			}
			break;
		}
	}
	#endregion
	
	#region UIState implementation
	public override void PlayOpenAnimation()
	{
		// Immediately sending OnOpenAnimationEnded as there is no open animation to play
		UIManager.instance.gameObject.SendMessage("OnOpenAnimationEnded");
	}
	
	public override void PlayCloseAnimation()
	{
		// Immediately sending OnCloseAnimationEnded as there is no close animation to play
		UIManager.instance.gameObject.SendMessage("OnCloseAnimationEnded");
	}
	#endregion
}
