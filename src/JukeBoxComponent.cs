/*
 * Keeps one looping AudioSource per named clip, each on its own persistent GameObject, and tracks
 * a single current clip. Plain calls switch clips at once. Fade calls set a mode that FixedUpdate
 * advances. OUT lowers the current clip, swaps in the queued one and fades it IN to _targetVolume.
 * OUT_STOP lowers the current clip and then stops it.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Norreno Studios/Audio/JukeBox Component")]
public class JukeBoxComponent : MonoBehaviour
{

#region private fields

	float _targetVolume;

	Dictionary<string, AudioSource> _jukebox;
	string _currentClip;
	
	enum FadeMode
	{
		NONE,
		IN,
		OUT,
		OUT_STOP
	}
	FadeMode _fadeMode;
	string _nextClip;
	float _fadeSpeed;


#endregion


#region MONO

void Awake()
{
	_jukebox = new Dictionary<string, AudioSource>();
	_currentClip = null;
	_nextClip = null;

	_fadeMode = FadeMode.NONE;
}

	void FixedUpdate()
	{
		switch (_fadeMode)
		{
		case FadeMode.IN:
				// Each step covers the fraction fadeSpeed times fixedDeltaTime of the remaining
				// gap, so the volume only approaches the target. The 0.01 snap is what lets the
				// fade end.
				_jukebox[_currentClip].volume = Mathf.Lerp(_jukebox[_currentClip].volume, _targetVolume, _fadeSpeed * Time.fixedDeltaTime);
				if(Mathf.Abs(_jukebox[_currentClip].volume - _targetVolume) <= 0.01f)// tollerance
				{
					_jukebox[_currentClip].volume = _targetVolume;
				}

				// A volume above the target, for example after SetVolume lowered it mid-fade, also
				// ends the fade at the target.
				if(_jukebox[_currentClip].volume >= _targetVolume)
				{
					_jukebox[_currentClip].volume = _targetVolume; 
					_fadeMode = FadeMode.NONE;
				}
			break;
		case FadeMode.OUT:
				_jukebox[_currentClip].volume = Mathf.Lerp(_jukebox[_currentClip].volume, 0, _fadeSpeed * Time.fixedDeltaTime);
				
				if(_jukebox[_currentClip].volume <= 0.01f)// tollerance
				{
					_jukebox[_currentClip].volume = 0; 
				}

				if(_jukebox[_currentClip].volume <= 0)
				{
					// The swap waits until the old clip is silent. The queued clip starts at zero
					// and fades in from the next step.
					_jukebox[_currentClip].Stop(); 
					_currentClip = _nextClip; 
					_nextClip = null;
					_jukebox[_currentClip].volume = 0; 
					_jukebox[_currentClip].Play();
					_fadeMode = FadeMode.IN;
				}
			break;
			case FadeMode.OUT_STOP:

				// With no current clip, OUT_STOP simply clears itself.
				if(_currentClip != null)
				{
					_jukebox[_currentClip].volume = Mathf.Lerp(_jukebox[_currentClip].volume, 0, _fadeSpeed * Time.fixedDeltaTime);
				
					if(_jukebox[_currentClip].volume <= 0.01f)// tollerance
					{
						_jukebox[_currentClip].volume = 0; 
					}

					if(_jukebox[_currentClip].volume <= 0)
					{
						_jukebox[_currentClip].Stop(); 
						_currentClip = null; 
						_nextClip = null;
						_fadeMode = FadeMode.NONE;
					}
				}
				else
				{
					_fadeMode = FadeMode.NONE;
				}
			break;
		}
	}
#endregion


#region PUBLIC
	public void AddClip(string name, AudioClip clip)
	{
		if (_jukebox == null)
		{
			_jukebox = new Dictionary<string, AudioSource> ();
		}

		// A name already in use is ignored, so the first clip added under it is kept.
		if(!_jukebox.ContainsKey(name))
		{
			GameObject jukeBoxClipObject = new GameObject();
			jukeBoxClipObject.name = name;
			AudioSource current = (AudioSource)jukeBoxClipObject.AddComponent(typeof(AudioSource));
			current.clip = clip;
			current.loop = true;
			current.playOnAwake = false;
			// Music loudness therefore depends only on SetVolume, not on the global AudioListener
			// volume.
			current.ignoreListenerVolume = true;
			DontDestroyOnLoad(jukeBoxClipObject);

			_jukebox.Add(name, current);
		}

	}

	public void RemoveClip(string name)
	{
		if(_jukebox.ContainsKey(name))
		{
			if(_currentClip == name)
				StopClip();

			Destroy(_jukebox[name].gameObject);
			_jukebox.Remove(name);
		}
		
	}

	public void PlayClip(string name)
	{
		// Asking for the clip that is already current does nothing, even in the middle of a fade.
		if(name == _currentClip)
		{
			return;
		}
		
		_fadeMode = FadeMode.NONE;
		
		if(_currentClip != null)
			StopClip();

		_jukebox[name].volume = _targetVolume;
		_jukebox[name].Play();
		_currentClip = name;
	}
	
	public void PlayWithFade(string name, float fadeSpeed)
	{
		// For the current clip this returns early only while fading in. In any other mode it fades
		// back in to the target without restarting playback, which cancels a pending OUT swap or
		// an OUT_STOP.
		if(name == _currentClip && _fadeMode == FadeMode.IN)
		{
			// already playing clip with volume is full
			return;
		}

		_fadeSpeed = fadeSpeed;

		if(_currentClip != null && name != _currentClip)
		{
			_fadeMode = FadeMode.OUT;
			_nextClip = name;
		}
		else
		{
			_fadeMode = FadeMode.IN;
			_nextClip = null;
			
			if(name != _currentClip)
			{
				_currentClip = name;
				_jukebox[name].volume = 0;
				_jukebox[name].Play();
			}
		}
	}

	public string currentClip
	{
		get 	
		{	
			return _currentClip;
		}
	}
	
	public bool IsPlaying(string name)
	{
		if(_currentClip == name)
			return true;
		
		return false;
	}

	public void StopWithFade(float fadeSpeed)
	{
		_fadeSpeed = fadeSpeed;
		_fadeMode = FadeMode.OUT_STOP;
	}

	public void StopClip()
	{
		if(_currentClip != null)
		{
			_jukebox[_currentClip].Stop();
		}

		_fadeMode = FadeMode.NONE;
		_currentClip = null;
	}

	public void SetVolume(float vol)
	{
		_targetVolume = vol;

		if(_currentClip != null)
		{
			_jukebox[_currentClip].volume = _targetVolume;
		}
	}

	public void DestroyAll()
	{
		// Destroys every clip object, including the one currently playing, which is stopped first
		// so no fade or current clip is left naming it.
		StopClip();
		foreach(KeyValuePair<string, AudioSource> a in _jukebox)
		{
			Destroy(a.Value.gameObject);
		}

		_jukebox.Clear();
	}

#endregion
}
