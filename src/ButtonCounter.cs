using UnityEngine;

public class ButtonCounter : ButtonExtended {

	[SerializeField] private TextMesh _text;

	private int _number;

	public int Number {
		get { return _number; }
		set {
			_number = value;
			_text.text = value.ToString ();
		}
	}

	public void toggleButton (bool pressed) {
		showPressed (pressed);
	}

	public void SetActive (bool active) {
		gameObject.SetActive (active);
	}

	/// <summary>
	/// After a click the pressed visual stays until the click handler calls toggleButton, so an
	/// armed airstrike keeps its button pressed.
	/// </summary>
	protected override void onRelease (bool clicked) {
		if ( !clicked )
			base.onRelease (clicked);
	}
}
