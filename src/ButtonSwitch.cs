using UnityEngine;

public class ButtonSwitch : ButtonExtended {

	public void toggleValue (bool value) {
		showPressed (!value);
	}
}
