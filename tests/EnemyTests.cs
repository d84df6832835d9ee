/*
 * Drives hits on an enemy and reads its private durability through Scenes.Get. The hits are a cat
 * thrown at set speeds, the enemy dropped onto the ground, and a crate pushed into it. The tests
 * check the durability left, the hurt and death animator flags, and the points and score texts.
 */
using System;
using UnityEngine;
using Xunit;

public class EnemyTests : World
{
	[Fact]
	public void CatHitsTakeTheFormulasDamageHurtKillAndScore ()
	{
		PlainLevel (1, 1);
		Enemy e = Find<Enemy> ("Enemy2");
		Character cat = Find<Character> ("Cat");
		e.rigidbody2D.isKinematic = true;
		cat.rigidbody2D.isKinematic = false;
		cat.rigidbody2D.gravityScale = 0;
		Func<float, float> hit = speed => {
			cat.transform.position = e.transform.position + new Vector3 (1, 0);
			cat.rigidbody2D.velocity = new Vector2 (-speed, 0);
			Engine.Run (0.6f);
			return (float)Scenes.Get (e, "_durability");
		};
		// A 0.2 units/s hit does no damage, and a 3 units/s hit takes the durability from 60 to
		// 36.
		Assert.Equal (60, hit (0.2f));
		Assert.Equal (36, hit (3), 3);
		Assert.True (e.Animator.GetBool ("Hurt") && !e.Animator.GetBool ("HurtBad"));
		Assert.Equal ("240", Find<TextMesh> ("Points").text);
		// While it is initializing the enemy takes no damage, and after finishInit the same 2.5
		// hit takes 20.
		e._State = Enemy.STATE_INITIALIZING;
		Assert.Equal (36, hit (2.5f), 3);
		e.finishInit ();
		Assert.Equal (16, hit (2.5f), 3);
		Assert.True (e.Animator.GetBool ("HurtBad") && !e.Animator.GetBool ("Die"));
		hit (3);
		Assert.True (e.Animator.GetBool ("Die"));
		Assert.Equal ("5440", Find<TextMesh> ("Score").text);
		// A blast reaching a dying enemy neither kills nor scores again.
		e.hit (100);
		Assert.Equal ("5440", Find<TextMesh> ("Score").text);
		Engine.Run (1.1f);
		Assert.True (e == null && Find<AudioSource> ("Poof").isPlaying);
	}

	[Fact]
	public void TerrainAndObstacleHitsDamageByTheirRules ()
	{
		PlainLevel (1, 1);
		Enemy e = Find<Enemy> ("Enemy2");
		Rigidbody2D body = e.rigidbody2D, crate = Find<Rigidbody2D> ("Crate");
		body.gravityScale = 0;
		body.transform.position += new Vector3 (0, 0.1f);
		body.velocity = new Vector2 (0, -2.5f);
		Engine.Run (0.1f);
		// Falling at 2.5 onto the ground costs 10 of the 60.
		Assert.Equal (50, (float)Scenes.Get (e, "_durability"), 3);
		body.isKinematic = true;
		crate.transform.position = e.transform.position + new Vector3 (1.1f, 0);
		crate.velocity = new Vector2 (-3, 0);
		Engine.Run (0.1f);
		// The crate, moved at 3 units/s from 1.1 units away, takes the durability from 50 to about
		// 32.
		Assert.Equal (32, (float)Scenes.Get (e, "_durability"), 1);
	}
}
