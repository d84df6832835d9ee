using UnityEngine;

public delegate void ButtonHandler(Button button, Vector3 pointer);

/// <summary>
/// A touch that begins on the collider raises ClickDown, one that ends on it raises Click, while
/// enabled. Points are seen through _camera (Camera.main when unset).
/// </summary>
public class Button : MonoBehaviour {

	public event ButtonHandler Click;
	public event ButtonHandler ClickDown;

	[SerializeField] private bool _enabled = true;
	[SerializeField] private Camera _camera;

	// Finger that pressed this button, -1 when none.
	private int _finger = -1;

	public bool _Enabled {
		get { return _enabled; }
		set { _enabled = value; }
	}

	public void setClick (ButtonHandler handler) {
		Click += handler;
	}

	public bool Contains (Vector2 screenPoint) {
		return gameObject.activeInHierarchy && _enabled && collider2D.OverlapPoint (toWorld (screenPoint));
	}

	private Vector3 toWorld (Vector2 screenPoint) {
		return (_camera != null ? _camera : Camera.main).ScreenToWorldPoint (screenPoint);
	}

	protected virtual void onPress () {
	}

	protected virtual void onRelease (bool clicked) {
	}

	void Update () {
		if ( !_enabled )
			return;

		foreach ( Touch touch in Input.touches ) {
			Vector3 point = toWorld (touch.position);
			bool over = collider2D.OverlapPoint (point);

			if ( touch.phase == TouchPhase.Began && over ) {
				_finger = touch.fingerId;
				onPress ();
				if ( ClickDown != null )
					ClickDown (this, point);
			}
			else if ( touch.phase == TouchPhase.Ended ) {
				// The release visual comes first, so a Click handler may still change it.
				if ( touch.fingerId == _finger ) {
					_finger = -1;
					onRelease (over);
				}
				if ( over && Click != null )
					Click (this, point);
			}
		}
	}
}
