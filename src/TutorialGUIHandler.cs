using UnityEngine;

public class TutorialGUIHandler : MonoBehaviour {
	
	public enum TutorialType { None, Launch, Special, PowerupExtraCat, PowerupFat, PowerupAirstrike }
	
	/// <summary>
	/// This level's tutorials in order; _windows holds the window of each at the same index.
	/// </summary>
	[SerializeField]
	private TutorialType[]	_tutorials;
	[SerializeField]
	private GameObject[]	_windows;
	[SerializeField]
	private Button			_closeButton;
	[SerializeField]
	private GameObject		_pointer;
	[SerializeField]
	private GameObject		_airstrikePoint;
	[SerializeField]
	private bool			_forceOnCloseTutorial;
	
	private ButtonHandler	_onCloseTutorial;
	private TutorialType	_showed = TutorialType.None;
	private bool			_showing;
	
	public GameObject Pointer {
		get {
			return _pointer;
		}
	}
	
	public GameObject AirstrikePoint {
		get {
			return _airstrikePoint;
		}
	}
	
	public bool _ForceOnCloseTutorial {
		get {
			return _forceOnCloseTutorial;
		}
		set {
			_forceOnCloseTutorial = value;
		}
	}
	
	void Start () {
		_closeButton.setClick ((button, pointer) => closeTutorial ());
	}
	
	public void setOnCloseTutorial (ButtonHandler handler) {
		_onCloseTutorial = handler;
	}
	
	public bool showNextTutorial () {
		
		foreach ( TutorialType type in _tutorials ) {
			
			string key = "Tutorial" + type;
			if ( PlayerPrefs.GetInt (key) == 0 ) {
				
				PlayerPrefs.SetInt (key, 1);
				PlayerPrefs.Save ();
				showTutorial (type);
				return true;
			}
		}
		return false;
	}
	
	public void showTutorial (TutorialType type) {
		
		_windows[System.Array.IndexOf (_tutorials, type)].SetActive (true);
		_closeButton.gameObject.SetActive (true);
		_showed = type;
		_showing = true;
	}
	
	public void closeTutorial () {
		
		_windows[System.Array.IndexOf (_tutorials, _showed)].SetActive (false);
		_closeButton.gameObject.SetActive (false);
		_showing = false;
		_onCloseTutorial (_closeButton, _closeButton.transform.position);
	}
	
	public bool getShowingTutorial () {
		return _showing;
	}
	
	public TutorialType getShowedTutorial () {
		return _showed;
	}
}
