using UnityEngine;

public class Powerup : MonoBehaviour {
	
	public static Powerup Instance;
	
	[SerializeField]
	private CharacterFat	_fatPRFB;
	[SerializeField]
	private Character		_extraCatPRFB;
	[SerializeField]
	private float			_airstrikeRadius;
	[SerializeField]
	private float			_airstrikeDamage;
	
	void Awake () {
		Instance = this;
	}
	
	/// <summary>
	/// Each powerup returns null when no ticket is left.
	/// </summary>
	public PwpAmmo Ammo () {
		
		Market.Ticket ticket = StoreHelper.getExtraCatTicket ();
		if ( ticket.Quantity <= 0 )
			return null;
		
		ticket.Quantity--;
		Character cat = (Character) Instantiate (_extraCatPRFB);
		InGame.Instance.addCharacter (cat);
		return new PwpAmmo ();
	}
	
	public PwpFat Fat (Character next) {
		
		Market.Ticket ticket = StoreHelper.getFatsTicket ();
		if ( ticket.Quantity <= 0 )
			return null;
		
		ticket.Quantity--;
		CharacterFat fat = (CharacterFat) Instantiate (_fatPRFB, next.transform.position, next.transform.rotation);
		InGame.Instance.replaceCharacter (next, fat);
		return new PwpFat ();
	}
	
	/// <summary>
	/// Only arms it: the ticket is used when it is thrown.
	/// </summary>
	public PwpAirstrike Airstrike () {
		
		if ( StoreHelper.getAirstrikeTicket ().Quantity <= 0 )
			return null;
		
		return new PwpAirstrike (_airstrikeRadius, _airstrikeDamage);
	}
}

public class PwpAmmo {
}

public class PwpFat {
}

public class PwpAirstrike {
	
	private float		_radius;
	private float		_damage;
	private bool		_armed = true;
	
	public PwpAirstrike (float radius, float damage) {
		_radius = radius;
		_damage = damage;
	}
	
	public void Cancel () {
		_armed = false;
	}
	
	public void Throw (Vector3 worldPoint) {
		
		if ( !_armed )
			return;
		
		StoreHelper.getAirstrikeTicket ().Quantity--;
		
		// Only the first IHittable component of each body takes damage.
		foreach ( Collider2D item in Physics2D.OverlapCircleAll (worldPoint, _radius) ) {
			
			foreach ( MonoBehaviour behaviour in item.GetComponents<MonoBehaviour> () ) {
				if ( behaviour is IHittable ) {
					((IHittable) behaviour).hit (_damage);
					break;
				}
			}
		}
		_armed = false;
	}
}
