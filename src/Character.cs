using UnityEngine;

/// <summary>
/// Base of the cats: waits in the queue, flies once launched (State.Grabbed), ends its flight on
/// the first hit and dies a while later.
/// </summary>
public class Character : HitterAbstract {
	
	public class State {
		public const int Waiting = 0;
		public const int Grabbed = 5;
		public const int Hurt = 6;
		public const int Dying = 7;
	}
	
	[SerializeField]
	private float _hitPower = 4;
	[SerializeField]
	private float _lifeAfterHit = 2;
	
	private Animator _animator;
	private int _state;
	
	public Animator Animator {
		get {
			return _animator;
		}
	}
	
	public int _State {
		get {
			return _state;
		}
		set {
			_state = value;
		}
	}
	
	void Awake () {
		_animator = GetComponent<Animator> ();
		Awake_Inherit ();
	}
	
	void Start () {
		Start_Inherit ();
	}
	
	void Update () {
		Update_Inherit ();
		
		if ( _state == State.Grabbed )
			Update_Flying ();
	}
	
	protected virtual void Awake_Inherit () {
	}
	
	protected virtual void Start_Inherit () {
	}
	
	protected virtual void Update_Inherit () {
	}
	
	protected virtual void Update_Flying () {
	}
	
	public override float getHitPower () {
		return _hitPower;
	}
	
	public void fly () {
		_state = State.Grabbed;
	}
	
	void OnCollisionEnter2D (Collision2D coll) {
		hurt ();
	}
	
	public virtual void hurt () {
		if ( _state == State.Grabbed ) {
			
			_state = State.Hurt;
			Invoke ("die", _lifeAfterHit);
		}
	}
	
	public virtual void die () {
		if ( _state != State.Dying ) {
			
			_state = State.Dying;
			if ( _animator != null )
				_animator.SetTrigger ("Die");
		}
	}
	
	public virtual void eliminate () {
		Destroy (gameObject);
	}
	
	public virtual bool SpecialUsed () {
		return true;
	}
	
	/// <summary>
	/// True when the screen point falls on an active, enabled HUD button, so the tap belongs to
	/// the HUD and not to the level.
	/// </summary>
	public static bool UIOverlap (Vector2 position) {
		foreach ( Button button in FindObjectsOfType (typeof(Button)) )
			if ( button.Contains (position) )
				return true;
		return false;
	}
}
