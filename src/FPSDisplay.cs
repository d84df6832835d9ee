using UnityEngine;

public class FPSDisplay : MonoBehaviour {
	private float _accum; // FPS accumulated over the interval
	private int _frames; // Frames drawn over the interval
	private float _timeLeft; // Left time for current interval
	private float _updateInterval = 0.5f;
	
	
	void Awake() {
		// Keeps the readout alive across scene loads.
		DontDestroyOnLoad (gameObject);
	}
	
	void Start() 
	{
		if( !guiText )
		{
			Debug.Log("FPSDisplay needs a GUIText component!");
			enabled = false;
			return;
		}
		_timeLeft = _updateInterval;  
	}
    
	void Update()
	{
		_timeLeft -= Time.deltaTime;
		// Adds this frame's rate scaled by timeScale. At timeScale 1 with frames of 0.02 s, each
		// adds 50.
		_accum += Time.timeScale/Time.deltaTime;
		++_frames;
	 
		// Interval ended - update GUI text and start new interval
		if( _timeLeft <= 0 )
		{
			// display two fractional digits (f2 format)
			float fps = _accum/_frames;
			guiText.text = System.String.Format("FPS: {0:F2}",fps);
			
			_timeLeft = _updateInterval;
			_accum = 0;
			_frames = 0;
		}
	}
}
