/*
 * A trigger zone that calls die on any Character, Enemy or Obstacle entering it, chosen by tag. A
 * tagged object lacking the matching component is ignored.
 */
using UnityEngine;

public class Destroyer : MonoBehaviour {
	
	void OnTriggerEnter2D (Collider2D other) {
		
		if ( other.CompareTag ("Character") ) {
			
			Character character = other.GetComponent<Character> ();
			if ( character != null )
				character.die ();
		}
		else if ( other.CompareTag ("Enemy") ) {
			
			Enemy enemy = other.GetComponent<Enemy> ();
			if ( enemy != null )
				enemy.die ();
		}
		else if ( other.CompareTag ("Obstacle") ) {
			
			Obstacle obstacle = other.GetComponent<Obstacle> ();
			if ( obstacle != null )
				obstacle.die ();
		}
	}
}
