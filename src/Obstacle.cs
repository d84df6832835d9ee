using UnityEngine;

public class Obstacle : HitterAbstract {
	
	[SerializeField]
	private float _hitPower = 2;
	
	public override float getHitPower () {
		return _hitPower;
	}
	
	public void die () {
		Destroy (gameObject);
	}
}
