/*
 * A bullet spawned by Cluster that starts flying at once and faces along its velocity. On die it
 * enters Dying only once and plays its Die animation.
 */
using UnityEngine;

[ RequireComponent(typeof(Rigidbody2D)) ]
public class ClusterBullet : Character {
	
	protected override void Start_Inherit () {
		base.Start_Inherit ();
		
		fly ();
	}
	
	protected override void Update_Flying () {
		base.Update_Flying ();
		
		// head to the movement direction
		Vector3 eu = transform.eulerAngles;
		eu.z = Mathf.Atan2 (rigidbody2D.velocity.y, rigidbody2D.velocity.x) * 
			Mathf.Rad2Deg;
		transform.eulerAngles = eu;
	}
	
	public override void die () {
		
		if ( _State != State.Dying ) {
			
			_State = State.Dying;
			Animator.SetTrigger ("Die");
		}
	}
	
	public override void eliminate () {
		
		base.eliminate ();
	}
}
