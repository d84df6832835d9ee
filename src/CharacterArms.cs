/*
 * Stretches four limb sprites between moving end points and joints. A caller passes a transform to
 * updateArms, which moves the limb root to it. Then, for each arm and each leg in turn, it centres
 * the sprite between its hand or foot and its shoulder or hip, turns it along that line and scales
 * its width to the distance. The state methods only record a private state value.
 */
using UnityEngine;

public class CharacterArms : MonoBehaviour {
	
	[SerializeField]
	private SpriteRenderer _leftArm;
	[SerializeField]
	private SpriteRenderer _leftHand;
	
	[SerializeField]
	private Transform _leftShoulder;
	
	[SerializeField]
	private SpriteRenderer _rightArm;
	[SerializeField]
	private SpriteRenderer _rightHand;
	
	[SerializeField]
	private Transform _rightShoulder;
	
	[SerializeField]
	private SpriteRenderer _leftLeg;
	[SerializeField]
	private SpriteRenderer _leftFoot;
	[SerializeField]
	private Transform _leftHip;
	[SerializeField]
	private SpriteRenderer _rightLeg;
	[SerializeField]
	private SpriteRenderer _rightFoot;
	[SerializeField]
	private Transform _rightHip;
	
	[SerializeField]
	private Transform _unions;
	
	private State _state;
	
	// Use this for initialization
	void Awake() {
		_state = State.Waiting;
		
		// Only the two arm sprites start shown; hands, legs and feet start hidden, though
		// updateArms still reads hand and foot positions and places the legs.
		_leftArm.enabled = true;
		_rightArm.enabled = true;
		_leftHand.enabled = false;
		_rightHand.enabled = false;
		_leftLeg.enabled = false;
		_rightLeg.enabled = false;
		_rightFoot.enabled = false;
		_leftFoot.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void startDragging() {
		_state = State.Dragging;
	}
	
	public void end() {
		_state = State.Ending;
	}
	
	public void eliminate() {
		_state = State.Eliminate;
	}
	
	public void updateArms(Transform transform) {
		// The root is moved first, so that any ends and joints placed under it are read at their
		// new place in the steps below.
		_unions.position = transform.position;
		_unions.eulerAngles = transform.eulerAngles;
		
		// Texture pixels per world unit of the arm sprite; orgArmWidth is then the sprite's
		// unscaled width in world units, e.g. 64 px at 100 px per unit gives 0.64. The legs reuse
		// this arm width.
		float scaleFactor = _leftArm.sprite.textureRect.width / _leftArm.sprite.bounds.size.x;
		float orgArmWidth = _leftArm.sprite.rect.width / scaleFactor;
		
		Vector3 pos = _leftHand.transform.position;
		Vector2 p = Vector2.zero;
		Vector2 q = Vector2.zero;
		
		p.Set(pos.x, pos.y);
		q.Set(_leftShoulder.position.x, _leftShoulder.position.y);
		
		Vector2 mid = Vector2.Lerp(p, q, 0.5f);
		// Assigning a Vector2 to a position sets z to 0.
		_leftArm.gameObject.transform.position = mid;
		
		// Storing the Vector3 difference in a Vector2 drops z, so the angle and length are
		// measured in the xy plane only.
		Vector2 delta = _leftShoulder.position - pos;
		Vector3 euArm = _leftArm.transform.rotation.eulerAngles;
		// Atan2 gives the angle from hand towards shoulder; subtracting 180 points the sprite's x
		// axis from shoulder towards hand instead.
		euArm.z = Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg - 180;
		_leftArm.transform.eulerAngles = euArm;
		
		float armLength = delta.magnitude;
		// This width scale makes the sprite span the whole gap: a 1.28 unit distance over a 0.64
		// unit sprite gives 2. Only x changes, while y and z keep their scale.
		float x = armLength / orgArmWidth;
		Vector3 scaleArm = _leftArm.transform.localScale;
		scaleArm.Set(x, scaleArm.y, scaleArm.z);
		_leftArm.transform.localScale = scaleArm;
		
		pos = _rightHand.transform.position;
		p.Set(pos.x, pos.y);
		q.Set(_rightShoulder.position.x, _rightShoulder.position.y);
		mid = Vector2.Lerp(p, q, 0.5f);
		_rightArm.gameObject.transform.position = mid;
		
		delta = _rightShoulder.position - pos;
		euArm = _rightArm.transform.rotation.eulerAngles;
		euArm.z = Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg - 180;
		_rightArm.transform.eulerAngles = euArm;
		
		armLength = delta.magnitude;
		x = armLength / orgArmWidth;
		scaleArm = _rightArm.transform.localScale;
		scaleArm.Set(x, scaleArm.y, scaleArm.z);
		_rightArm.transform.localScale = scaleArm;
		
		// The legs repeat the arm steps with foot and hip, still scaled against the arm sprite's
		// width.
		pos = _leftFoot.transform.position;
		p.Set(pos.x, pos.y);
		q.Set(_leftHip.position.x, _leftHip.position.y);
		mid = Vector2.Lerp(p, q, 0.5f);
		_leftLeg.gameObject.transform.position = mid;
		
		delta = _leftHip.position - pos;
		euArm = _leftLeg.transform.rotation.eulerAngles;
		euArm.z = Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg - 180;
		_leftLeg.transform.eulerAngles = euArm;
		
		armLength = delta.magnitude;
		x = armLength / orgArmWidth;
		scaleArm = _leftLeg.transform.localScale;
		scaleArm.Set(x, scaleArm.y, scaleArm.z);
		_leftLeg.transform.localScale = scaleArm;
		
		pos = _rightFoot.transform.position;
		p.Set(pos.x, pos.y);
		q.Set(_rightHip.position.x, _rightHip.position.y);
		mid = Vector2.Lerp(p, q, 0.5f);
		_rightLeg.gameObject.transform.position = mid;
		
		delta = _rightHip.position - pos;
		euArm = _rightLeg.transform.rotation.eulerAngles;
		euArm.z = Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg - 180;
		_rightLeg.transform.eulerAngles = euArm;
		
		armLength = delta.magnitude;
		x = armLength / orgArmWidth;
		scaleArm = _rightLeg.transform.localScale;
		scaleArm.Set(x, scaleArm.y, scaleArm.z);
		_rightLeg.transform.localScale = scaleArm;
	}
	
	private enum State {
		Waiting,
		Dragging,
		Ending,
		Eliminate,
	}
}
