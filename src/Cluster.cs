/*
 * Lets a grabbed character split into a fan of bullets, each firing spending one charge. It fires
 * either when the player touches the screen outside the UI or when it is hurt. Fire spawns the
 * bullets and keeps them in a list, so die can kill the ones still alive. It also turns off
 * collisions among Character-layer objects for one second.
 */
using UnityEngine;
using System.Collections.Generic;

[ RequireComponent(typeof(Rigidbody2D)) ]
[ RequireComponent(typeof(Collider2D)) ]
[ RequireComponent(typeof(AudioSource)) ]
[ RequireComponent(typeof(Animator)) ]
public class Cluster : Character {
	
	[SerializeField]
	private ClusterBullet m_bulletPRFB;
	[SerializeField]
	private int m_bulletCount;
	[SerializeField, Range(0f, 2f)]
	private float m_bulletDistanceFactor;
	
	[SerializeField, Range(0f, 16f)]
	private int m_charges;
	
	[SerializeField]
	private AudioClip m_soundAttack;
	
	private List<ClusterBullet> m_bullets;
	
	protected bool m_touchEnabled;
	
	public bool TouchEnabled {
		
		get {
			return m_touchEnabled;
		}
		set {
			m_touchEnabled = value;
		}
	}
	
	protected override void Awake_Inherit () {
		base.Awake_Inherit ();
		
		m_touchEnabled = true;
		
		m_bullets = new List<ClusterBullet> ();
	}
	
	protected override void Update_Inherit () {
		base.Update_Inherit ();
		
		// Only touches that begin this frame count; held or moving touches fire nothing.
		if ( TouchEnabled )
		foreach ( Touch touch in Input.touches) {
			
			if ( touch.phase == TouchPhase.Began ) {
				OnPointerDown (touch.position, touch.fingerId);
			}
		}
	}
	
	public override void hurt () {
		// Fires before base.hurt runs, and only while grabbed with charges left.
		if ( _State == State.Grabbed && m_charges > 0 ) {
			
			Fire ();
			m_charges--;
		}
		
		base.hurt ();
	}
	
	private void OnPointerDown (Vector2 position, int touchId) {
		if ( _State == State.Grabbed && m_charges > 0
			&& !UIOverlap (position) ) {
			
			Fire ();
			m_charges--;
		}
	}
	
	protected override void Update_Flying () {
		base.Update_Flying ();
		
		// head to the movement direction
		Vector3 eu = transform.eulerAngles;
		eu.z = Mathf.Atan2 (rigidbody2D.velocity.y, rigidbody2D.velocity.x) * 
			Mathf.Rad2Deg;
		transform.eulerAngles = eu;
	}
	
	public virtual void Fire () {
		
		// animate
		if ( Animator != null )
			Animator.SetTrigger ("Fire");
		
		// sound
		if ( m_soundAttack != null ) {
			audio.clip = m_soundAttack;
			audio.Play ();
		}
		
		
		// ignore collision for a while
		int layer = LayerMask.NameToLayer ("Character");
		Physics2D.IgnoreLayerCollision (layer, layer, true);
		// CollideAgain turns the layer pair back on after one second; firing again before then
		// schedules another reset.
		Invoke ("CollideAgain", 1f);
		
		// The fan's step angle is a quarter turn split by the count, e.g. 4 bullets give about
		// 0.39 each. A count of zero spawns nothing.
		float singleAngle = Mathf.PI/2 / m_bulletCount;
		float alphaL=0f, alphaR=0f;
		
		// send out N bullets
		for ( int i=0; i<m_bulletCount; i++ ) {
			
			ClusterBullet bullet = ((GameObject)Instantiate (m_bulletPRFB.gameObject, 
					transform.position, 
					transform.rotation)).GetComponent<ClusterBullet> ();
			
			m_bullets.Add (bullet);
			
			// let them fly a little tilted away from the "owner" body
			Vector2 direction = rigidbody2D.velocity.normalized;
			float p = rigidbody2D.velocity.magnitude;
			
			// Even indices go to one side and odd ones to the other, each side stepping further
			// out. With 4 bullets and factor 1 the offsets along the local y axis are 0.39, -0.39,
			// 0.79 and -0.79.
			if ( i % 2 == 0 ) {
				
				alphaL++;
				
				Vector2 flyVector = transform.TransformDirection (0, 
						singleAngle * alphaL * m_bulletDistanceFactor,
						0);
				
				direction += flyVector;
			}
			else {
				alphaR++;
				
				Vector2 flyVector = transform.TransformDirection (0, 
						singleAngle * alphaR * m_bulletDistanceFactor,
						0);
				
				direction -= flyVector;
			}
			
			// The unit heading plus the side offset is longer than 1, so clamping to p keeps each
			// bullet at the owner's speed and changes only its direction. An owner at rest gives
			// bullets no velocity.
			Vector2 v = Vector2.ClampMagnitude (direction * p, p);
			bullet.rigidbody2D.velocity = v;
		}
	}
	
	private void CollideAgain () {
		int layer = LayerMask.NameToLayer ("Character");
		Physics2D.IgnoreLayerCollision (layer, layer, false);
	}
	
	public override void die () {
		base.die ();
		
		// The null check skips bullets already destroyed.
		foreach ( ClusterBullet bullet in m_bullets) {
			if ( bullet != null )
				bullet.die ();
		}
	}
	
	public override void eliminate () {
		base.eliminate ();
	}
	
	public override bool SpecialUsed () {
		
		// Counts as used once charges run out, and always outside the Grabbed state.
		if ( _State == State.Grabbed ) {
			return m_charges <= 0;
		}
		else {
			return true;
		}
	}
}
