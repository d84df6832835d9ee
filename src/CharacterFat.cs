/*
 * A Character subclass adding no members, only the components its object must have.
 */
using UnityEngine;

[ RequireComponent( typeof(AudioSource) ) ]
[ RequireComponent( typeof(Animator) ) ]
[ RequireComponent( typeof(Rigidbody2D) ) ]
[ RequireComponent( typeof(Collider2D) ) ]
public class CharacterFat : Character {
	
}
