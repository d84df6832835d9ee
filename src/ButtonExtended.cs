using UnityEngine;

/// <summary>
/// Shows _Pressedd while a touch is held on the button, _Normal otherwise.
/// </summary>
public class ButtonExtended : Button {

	public GameObject _Normal;
	public GameObject _Pressedd;

	protected override void onPress () {
		showPressed (true);
	}

	protected override void onRelease (bool clicked) {
		showPressed (false);
	}

	protected void showPressed (bool pressed) {
		_Normal.SetActive (!pressed);
		_Pressedd.SetActive (pressed);
	}
}
