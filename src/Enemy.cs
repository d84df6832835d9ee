/*
 * Takes damage from collisions, plays hurt animations as durability falls, and scores on hits and
 * on death. Collisions are ignored until finishInit moves it out of the initializing state, and
 * again once it is dying. Damage from characters, obstacles and other enemies comes from
 * calculateTotalHitPower, while terrain damage is this enemy's own hit power times impact speed.
 * Idle animations and sounds repeat at random intervals when any are set.
 */
using UnityEngine;

[ RequireComponent( typeof(Collider2D) ) ]
[ RequireComponent( typeof(Animator) ) ]
[ RequireComponent( typeof(AudioSource) ) ]
public class Enemy : HitterAbstract, IHittable {
	
	public  const int	STATE_INITIALIZING = 0;
	public  const int	STATE_WAITING = 1;
	public  const int	STATE_FLYING = 3;
	public  const int	STATE_HITTING = 4;
	public  const int	STATE_DYING = 5;
	public  const int	STATE_ELIMINATED = 6;
		
	private Animator	_animator;
	
	[SerializeField]
	private AudioClip _sndHit;
	[SerializeField]
	private AudioClip _sndDead;
	
	private bool		_hurt;
	
	[SerializeField]
	private float		_durability;
	[SerializeField]
	private int			DT_HURT = 40;
	[SerializeField]
	private int			DT_HURTBAD = 20;
	private int			_state;
	[SerializeField]
	private float		_hitPower = 4;
	[SerializeField]
	private int			_rewardOnHit = 10;
	[SerializeField]
	private int			_rewardOnDie = 5000;
	
	[SerializeField]
	protected int		_idleAnimCount;
	[SerializeField]
	protected float		_idleAnimMin, _idleAnimMax;
	
	[SerializeField]
	private AudioClip[]	_idleSounds;
	
	[SerializeField]
	private GameObject	_eliminateEffectPRFB;
	
	public Animator Animator {
		get {
			return _animator;
		}
	}
	
	public int _State {
		set {
			_state = value;
		}
	}
	
	public override float getHitPower () {
		return _hitPower;
	}
	
	// Use this for initialization
	private void Awake () {
	
	}
	
	void Start () {
		
		_state = STATE_INITIALIZING;
		
		if ( _idleAnimCount > 0 )
			Invoke ("Idle", Random.Range (_idleAnimMin, _idleAnimMax));
		
		_animator = GetComponent<Animator> ();
	}
	
	public void finishInit () {
		_state = STATE_WAITING;
	}
	
	// Update is called once per frame
	void Update () {
		// Writes the current durability every frame to the object named EnemyLife, when one
		// exists.
		if ( GameObject.Find( "EnemyLife") != null ) {
			GUIText txt = GameObject.Find( "EnemyLife").guiText;
			txt.text = "EnemyLife: " + _durability;
		}
	}
	
	void OnCollisionEnter2D (Collision2D coll) {
		
		if ( _state != STATE_INITIALIZING &&
			_state != STATE_DYING ) {
			
			if ( coll.gameObject.CompareTag( "Character") ) {
				
				HitterAbstract hitter = coll.gameObject.GetComponent<HitterAbstract>();
				
				float power = calculateTotalHitPower (hitter);
				
				hit (power);
				
				if ( _durability > 0 ) {
					
					// The cast applies to power alone, so power is truncated before multiplying:
					// 3.7 with reward 10 scores 30. No hit score is given once a hit brings
					// durability to 0 or below; die scores instead.
					int deScore = (int)power * _rewardOnHit;
					
					if ( deScore > 0 )
						InGame.Instance.addToScore (deScore, this.transform.position, 
							new Quaternion (0, 0, 0, 0));
				}
			}
			else if ( coll.gameObject.CompareTag ("Obstacle") ) {
				
				HitterAbstract hitter = coll.gameObject.GetComponent<HitterAbstract>();
			
				float power = calculateTotalHitPower (hitter);
				
				hit (power);
			}
			else if ( coll.gameObject.CompareTag ("Terrain") ) {
				
				// Terrain has no HitterAbstract, so impact speed times this enemy's power is used,
				// with no minimum speed.
				float power = getHitPower () * coll.relativeVelocity.magnitude;
				
				hit (power);
			}
			else if ( coll.gameObject.CompareTag ("Enemy") ) {
				
				HitterAbstract hitter = coll.gameObject.GetComponent<HitterAbstract>();
				
				float power = calculateTotalHitPower (hitter);
				
				hit (power);
			}
		}
	}
	
	void hurt () {
		_hurt = true;
		_animator.SetTrigger ("Hurt");
	}
	
	void hurtBad () {
		_hurt = true;
		_animator.SetTrigger ("HurtBad");
	}
	
	void stopHurting () {
		// Acts only after hurt or hurtBad has set _hurt.
		if ( _hurt ) {
			_hurt = false;
			_animator.SetBool ("Hurt", false);
		}
	}
	
	public void hit ( float damage) {
		
		// Zero damage, including hits too slow to count, plays no sound and changes nothing; nor
		// does any hit on a dying enemy, which would die and score again.
		if ( damage <= 0 || _state == STATE_DYING ) {
			return;
		}
		
		// Thresholds are checked from the lowest up. With durability 100, DT_HURT 40 and
		// DT_HURTBAD 20, a hit of 65 leaves 35 and plays Hurt, another 20 leaves 15 and plays
		// HurtBad, and another 20 leaves -5 and dies. Every later hit below a threshold retriggers
		// its animation.
		_durability -= damage;
		
		if ( _sndHit != null ) {
			
			audio.clip = _sndHit;
			audio.Play ();
		}
		
		if ( _durability <= 0 )
		{
			die ();
		} else if ( _durability <= DT_HURTBAD) {
			
			hurtBad ();
		} else if ( _durability <= DT_HURT )	{
			
			hurt ();
		}
		
	}
	
	public void die () {
		
		// Guards against a second death, so the death reward is added only once.
		if ( _state == STATE_DYING )
			return;
		
		_animator.SetBool ("Die", true);
		_state = STATE_DYING;
		
		InGame.Instance.addToScore (_rewardOnDie, this.transform.position,
			new Quaternion (0, 0, 0, 0));
	}
	
	private void eliminate () {
		
		_state = STATE_ELIMINATED;
		
		//create particle effect
		if ( _eliminateEffectPRFB != null ) {
			
			GameObject eff = (GameObject)Instantiate (_eliminateEffectPRFB,
				transform.position,
				_eliminateEffectPRFB.transform.rotation);
			
			if ( _sndDead != null ) {
				
				// The death sound plays on the effect's own AudioSource, which outlives the enemy
				// destroyed just below.
				eff.audio.clip = _sndDead;
				eff.audio.Play ();
			}
			
		}
		
		Destroy (gameObject);
	}
	
	protected virtual void Idle () {
		
		// Random.Range with ints excludes its maximum, so anim runs from 1 to _idleAnimCount. With
		// 3 animations and 2 sounds, animation 3 plays silently.
		int anim = Random.Range (1, _idleAnimCount+1);
		
		Animator.SetInteger ("Idle", anim);
		
		if ( anim <= _idleSounds.Length && _idleSounds[anim-1] != null && audio != null  ) {
			
			audio.clip = _idleSounds[anim-1];
			audio.Play ();
		}
		
		// Reschedules itself, so idles repeat for the enemy's whole life.
		Invoke ("Idle", Random.Range (_idleAnimMin, _idleAnimMax));
	}
	
	protected virtual void IdleStop () {
		
		// Setting Idle to 0 clears the chosen idle animation.
		Animator.SetInteger ("Idle", 0);
	}
}
