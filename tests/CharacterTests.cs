/*
 * Plays the cats' special moves and the kill zone through the game host. A flying Cluster cat's
 * tap spreads four bullets in a fan, and a Kamikaze's tap pushes nearby bodies harder and sooner
 * the closer they are and hurts an enemy. Objects moved to y -9 vanish unless they are untagged.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class CharacterTests : World
{
	[Fact]
	public void ClusterTapFiresAFanPerChargeAndItsDeathKillsTheBullets ()
	{
		PlainLevel (1, 1);
		Cluster c = Find<Cluster> ("Cluster");
		// Launches the cat so it is in flight when the tap comes.
		Scenes.Drag (208, 216, 64, 144);
		Engine.Run (0.2f);
		int layer = LayerMask.NameToLayer ("Character");
		Assert.False (c.SpecialUsed ());
		Touch (TouchPhase.Began, 640, 500);
		Vector2 v = c.rigidbody2D.velocity;
		ClusterBullet[] bullets = All<ClusterBullet> ();
		// Gives the signed angle of each bullet's velocity from the cat's, in degrees, from atan2
		// of the cross and dot products, sorted so it lines up with the fan.
		double[] angles = bullets.Select (b => b.rigidbody2D.velocity)
			.Select (b => Math.Atan2 (v.x * b.y - v.y * b.x, Vector2.Dot (v, b)) * 180 / Math.PI).OrderBy (a => a).ToArray ();
		double[] fan = { -38.1, -21.4, 21.4, 38.1 };
		for ( int i = 0; i < 4; i++ )
			Assert.InRange (angles [i], fan [i] - 1.5, fan [i] + 1.5);
		Assert.All (bullets, b => Assert.True (b.rigidbody2D.velocity.magnitude <= v.magnitude + 1e-3f));
		// The special turns off collisions between Character-layer objects, and the 1 s run below
		// brings them back.
		Assert.True (Physics2D.GetIgnoreLayerCollision (layer, layer) && c.SpecialUsed ());
		Touch (TouchPhase.Began, 640, 500);
		Assert.Equal (4, All<ClusterBullet> ().Length);
		Engine.Run (1);
		Assert.False (Physics2D.GetIgnoreLayerCollision (layer, layer));
		c.die ();
		Engine.Run (0.6f);
		Assert.Empty (All<ClusterBullet> ());
	}

	static Rigidbody2D Body (Vector3 p)
	{
		GameObject go = new GameObject ("Body");
		go.transform.position = p;
		go.AddComponent<CircleCollider2D> ().radius = 0.05f;
		Rigidbody2D r = go.AddComponent<Rigidbody2D> ();
		r.gravityScale = 0;
		return r;
	}

	[Fact]
	public void KamikazeTapPushesBodiesWithFalloffLaterTheFartherAndHurtsEnemies ()
	{
		PlainLevel (1, 1);
		Object.Destroy (Find<Cluster> ("Cluster").gameObject);
		Engine.Frame ();
		Kamikaze k = Find<Kamikaze> ("Kamikaze");
		Scenes.Drag (208, 216, 136, 288);
		k.rigidbody2D.isKinematic = true;
		Vector3 p = k.transform.position;
		// near sits half a unit to the left and far one unit to the right, both small weightless
		// circles.
		Rigidbody2D near = Body (p + Vector3.left / 2), far = Body (p - Vector3.left);
		Enemy e = Find<Enemy> ("Enemy1");
		e.transform.position = p + new Vector3 (0, 2);
		Touch (TouchPhase.Began, 64, 662);
		Assert.False (k.SpecialUsed ());
		Touch (TouchPhase.Began, 640, 500);
		Engine.Run (0.08f);
		// near, half a unit off, is pushed away at 1.75 by 0.08 s while far, a unit off, still
		// rests; its push comes later and weaker, at 1.5.
		Assert.Equal (new Vector2 (-1.75f, 0), near.velocity);
		Assert.Equal (Vector2.zero, far.velocity);
		Engine.Run (0.2f);
		Assert.Equal (new Vector2 (1.5f, 0), far.velocity);
		Assert.True ((float)Scenes.Get (e, "_durability") < 60);
	}

	[Fact]
	public void DestroyerKillsCharactersEnemiesAndObstaclesOnly ()
	{
		PlainLevel (1, 1);
		string[] names = { "Cat", "Enemy1", "Crate", "Enemy2" };
		Find<Enemy> ("Enemy2").tag = "Untagged";
		for ( int i = 0; i < 4; i++ )
			Find<Transform> (names [i]).position = new Vector3 (i * 3 - 6, -9, 0);
		Engine.Run (1.2f);
		// Only Enemy2, which is untagged, is left.
		Assert.Equal (new [] { false, false, false, true }, names.Select (n => Engine.Objects.Any (g => g.name == n)));
	}
}
