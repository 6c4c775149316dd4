/*
 * Static facade over one JukeBoxComponent. Init creates it on a persistent GameObject at full
 * volume, and the other calls forward to it. DestroyAll tears it down so Init can run again. Calls
 * other than Init need Init to have run first.
 */
using UnityEngine;

public static class Jukebox
{
	static GameObject _audioSourceObject;
	static bool _initialized;
	public static bool _toggled=false;
	static JukeBoxComponent _jukeBox;
	
	public static void Init()
	{
		// A second Init while initialized only logs an error and keeps the existing component.
		if(_initialized)
		{
			Debug.LogError("Jukebox già inizializzato");
			return;
		}


		_toggled = true;
		_audioSourceObject = new GameObject();
		_jukeBox = (JukeBoxComponent)_audioSourceObject.AddComponent(typeof(JukeBoxComponent));
		_jukeBox.name = "JukeBox";
		// Sets the target volume before any clip is added, so the first clip played starts at 1.
		_jukeBox.SetVolume(1);
		GameObject.DontDestroyOnLoad(_audioSourceObject);
		
		_initialized = true;
	}

	public static GameObject audioSourceObject
	{
		get { return _audioSourceObject; }
	}

	public static bool toggled
	{
		get { return _toggled; }
	}

	/// <summary>
	/// Switches between 0 and full volume 1, replacing any value set through SetVolume.
	/// </summary>
	public static void Toggle(bool flag)
	{
		_toggled = flag;

		if(!flag)
			_jukeBox.SetVolume(0f);
		else
			_jukeBox.SetVolume(1f);
	}

	public static void DestroyAll()
	{
		_jukeBox.DestroyAll();
		// The jukebox object goes too, so the next Init makes the only one. Clearing the flag lets
		// Init run again.
		GameObject.Destroy(_audioSourceObject);
		_initialized = false;

	}

	public static void AddClip(string name, AudioClip clip)
	{
		_jukeBox.AddClip(name, clip);
	}
	
	public static void RemoveClip(string name)
	{
		_jukeBox.RemoveClip(name);
	}

	public static void Play(string name)
	{		
		_jukeBox.PlayClip(name);
	}
	
	public static void PlayWithFade(string name, float fadeSpeed)
	{
		_jukeBox.PlayWithFade(name, fadeSpeed);
	}
	
	public static string currentClip
	{
		get 	
		{	
			return _jukeBox.currentClip;
		}
	}
	
	public static bool IsPlaying(string name)
	{
		return _jukeBox.IsPlaying(name);
	}

	public static void Stop()
	{
		_jukeBox.StopClip();
	}

	public static void StopWithFade(float fadeSpeed)
	{
		_jukeBox.StopWithFade(fadeSpeed);
	}

	public static void SetVolume(float volume)
	{
		_jukeBox.SetVolume(volume);
	}

	public static bool initialized
	{
		get { return _initialized; }
	}
}
