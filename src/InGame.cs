using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs a level: the queue of cats and their launch, the score, the armed airstrike and the end
/// of the level.
/// </summary>
public class InGame : MonoBehaviour {
	
	private static InGame _instance;
	public static InGame Instance { get { return _instance; } }
	
	[SerializeField]
	private Character[] _characters;
	[SerializeField]
	private Transform _launchPoint;
	[SerializeField]
	private Transform _queuePoint;
	[SerializeField]
	private float _queueSpacing = 1;
	[SerializeField]
	private CharacterArms _arms;
	[SerializeField]
	private float _grabRadius = 1;
	[SerializeField]
	private float _maxPull = 2;
	[SerializeField]
	private float _launchPower = 6;
	[SerializeField]
	private float _settleTime = 1;
	[SerializeField]
	private float _endDelay = 2;
	/// <summary>
	/// Scores that earn the first, second and third star.
	/// </summary>
	[SerializeField]
	private int[] _starScores;
	[SerializeField]
	private TextMesh _pointsPRFB;
	[SerializeField]
	private Camera _cameraGUI;
	[SerializeField]
	private GameObject _cameraMain;
	[SerializeField]
	private Transform _obstaclesCameraPosition;
	
	public PwpAirstrike _pwpAirstrike;
	
	private List<Character> _queue;
	private Character _current;
	private bool _launched;
	private bool _dragging;
	private bool _ending;
	private int _totalScore;
	private Vector3 _cameraPosition;
	
	public Camera CameraGUI {
		get {
			return _cameraGUI;
		}
	}
	
	public GameObject CameraMain {
		get {
			return _cameraMain;
		}
	}
	
	void Awake () {
		_instance = this;
		_queue = new List<Character> (_characters);
	}
	
	void Start () {
		_cameraPosition = _cameraMain.transform.position;
		nextCharacter ();
		
		// Enemies ignore hits until they have settled on the level.
		Invoke ("finishInitEnemies", _settleTime);
		StartCoroutine (showFirstTutorial ());
	}
	
	private IEnumerator showFirstTutorial () {
		// Waits a frame so that the HUD has started.
		yield return null;
		
		InGameGUI.Instance.showNextTutorial ();
	}
	
	private void finishInitEnemies () {
		foreach ( Enemy enemy in FindObjectsOfType (typeof(Enemy)) )
			enemy.finishInit ();
	}
	
	void Update () {
		// Like the pause button, Escape waits while a tutorial is in progress.
		if ( Input.GetKeyUp (KeyCode.Escape) && !InGameGUI.Instance.getShowingTutorial () )
			InGameGUI.Instance.onBack ();
		
		// Pause, the store and tutorials freeze time; the level takes no touches then.
		if ( Time.timeScale == 0 )
			return;
		
		foreach ( Touch touch in Input.touches ) {
			
			Vector3 point = _cameraMain.camera.ScreenToWorldPoint (touch.position);
			point.z = 0;
			
			if ( touch.phase == TouchPhase.Began ) {
				
				if ( Character.UIOverlap (touch.position) )
					continue;
				
				if ( _pwpAirstrike != null ) {
					
					_pwpAirstrike.Throw (point);
					_pwpAirstrike = null;
					InGameGUI.Instance.throwAirstrike ();
					iTween.MoveTo (_cameraMain, iTween.Hash ("position", _cameraPosition, "time", 1f));
				}
				else if ( _current != null && !_launched 
					&& Vector3.Distance (point, _current.transform.position) <= _grabRadius ) {
					
					_dragging = true;
					_arms.startDragging ();
				}
			}
			else if ( touch.phase == TouchPhase.Moved && _dragging ) {
				
				// The pull is measured from the launch point and clamped to its longest length.
				Vector2 pull = Vector2.ClampMagnitude (point - _launchPoint.position, _maxPull);
				_current.transform.position = _launchPoint.position + (Vector3)pull;
				_arms.updateArms (_current.transform);
			}
			else if ( touch.phase == TouchPhase.Ended && _dragging ) {
				
				_dragging = false;
				_arms.end ();
				launch ();
			}
		}
		
		// The next cat comes up once the flown one is dying or gone.
		if ( _current == null || (_launched && _current._State == Character.State.Dying) )
			nextCharacter ();
		
		if ( !_ending && (FindObjectsOfType (typeof(Enemy)).Length == 0 || _current == null) ) {
			
			_ending = true;
			Invoke ("endLevel", _endDelay);
		}
	}
	
	/// <summary>
	/// Flies the cat opposite the pull, faster the longer the pull.
	/// </summary>
	private void launch () {
		Vector2 pull = _current.transform.position - _launchPoint.position;
		
		_current.rigidbody2D.isKinematic = false;
		_current.rigidbody2D.velocity = -pull * _launchPower;
		_current.fly ();
		_launched = true;
	}
	
	private void nextCharacter () {
		_launched = false;
		_current = null;
		
		if ( _queue.Count > 0 ) {
			
			_current = _queue [0];
			_queue.RemoveAt (0);
			_current.transform.position = _launchPoint.position;
		}
		lineUp ();
	}
	
	/// <summary>
	/// Holds the cat at the launch point and the waiting ones in a row behind the queue point.
	/// </summary>
	private void lineUp () {
		for ( int i = 0; i < _queue.Count; i++ ) {
			_queue [i].transform.position = _queuePoint.position + Vector3.left * (_queueSpacing * i);
			_queue [i].rigidbody2D.isKinematic = true;
		}
		if ( _current != null && !_launched ) {
			_current.transform.position = _launchPoint.position;
			_current.rigidbody2D.isKinematic = true;
			_current.rigidbody2D.velocity = Vector2.zero;
		}
	}
	
	/// <summary>
	/// Wins when no enemy is left; loses when no cat is left to launch while enemies remain.
	/// </summary>
	private void endLevel () {
		if ( FindObjectsOfType (typeof(Enemy)).Length == 0 ) {
			
			int stars = 0;
			foreach ( int score in _starScores )
				if ( _totalScore >= score )
					stars++;
			
			GameMain.Instance.saveLevelWon (_totalScore, stars);
			InGameGUI.Instance.WinGame (_totalScore, stars);
		}
		else if ( _current == null ) {
			InGameGUI.Instance.LoseGame ();
		}
		else {
			_ending = false;
		}
	}
	
	public Character getNextCharacter () {
		if ( _current != null && !_launched )
			return _current;
		return _queue.Count > 0 ? _queue [0] : null;
	}
	
	public void addCharacter (Character character) {
		_queue.Add (character);
		lineUp ();
	}
	
	public void replaceCharacter (Character old, Character replacement) {
		if ( old == _current )
			_current = replacement;
		else
			_queue [_queue.IndexOf (old)] = replacement;
		
		Destroy (old.gameObject);
		lineUp ();
	}
	
	public void addToScore (int points, Vector3 position, Quaternion rotation) {
		_totalScore += points;
		InGameGUI.Instance.updateScore (_totalScore);
		
		// The points won float where they were won for a moment.
		if ( _pointsPRFB != null ) {
			
			TextMesh text = (TextMesh)Instantiate (_pointsPRFB, position, rotation);
			text.text = points.ToString ();
			Destroy (text.gameObject, 1f);
		}
	}
	
	public void panCameraToObstaclesPosition () {
		iTween.MoveTo (_cameraMain, iTween.Hash ("position", _obstaclesCameraPosition.position, "time", 1f));
	}
}
