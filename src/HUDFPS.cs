using UnityEngine;

public class HUDFPS : MonoBehaviour
{
	public UILabel label;

	public float updateInterval = 0.5f;

	private float _accum = 0; 
	private int _frames = 0;
	private float _timeleft; 

	// Use this for initialization
	void Start () 
	{
		_timeleft = updateInterval;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Paused frames (time scale 0) have no rate to measure.
		if (Time.timeScale == 0f)
			return;
		_timeleft -= Time.deltaTime;
		// Time.deltaTime is scaled, so timeScale/deltaTime gives the real frame rate. At timeScale
		// 0.5 with 1/60 s real frames, deltaTime is 1/120 and the result is 60.
		_accum += Time.timeScale/Time.deltaTime;
		++_frames;
		
		// Interval ended - update GUI text and start new interval
		if( _timeleft <= 0.0f )
		{
			// The mean of per-frame rates, not frames divided by the interval.
			float fps = _accum/_frames;
			_timeleft = updateInterval;
			_accum = 0.0f;
			_frames = 0;
			
			// Update the label's text
			label.text = System.String.Format ("{0:F2} FPS", fps);
		}
	}
}
