/*
 * Impact power is relative speed times the sum of both hitters' powers: speed 2 with powers 4 and
 * 4 gives 16. Speeds below 0.3 give 0.
 */
using UnityEngine;

public abstract class HitterAbstract : MonoBehaviour {
	
	public abstract float getHitPower ();
	
	public virtual float calculateTotalHitPower (HitterAbstract theOther) {
		
		float power = (rigidbody2D.velocity - theOther.rigidbody2D.velocity).magnitude;
		
		if ( power < 0.3f)
			return 0;
		
		power = power * (getHitPower () + theOther.getHitPower ());
		
		return power;
	}
}
