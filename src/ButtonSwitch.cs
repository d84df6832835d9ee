using UnityEngine;

/// <summary>
/// Shows its first _Normal visual while on and its first _Pressedd visual while off, whatever
/// swaps the two fields later.
/// </summary>
public class ButtonSwitch : ButtonExtended {
	
	private GameObject _on;
	private GameObject _off;
	
	void Awake () {
		_on = _Normal;
		_off = _Pressedd;
	}
	
	public void toggleValue (bool value) {
		_on.SetActive (value);
		_off.SetActive (!value);
	}
}
