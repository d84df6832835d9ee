/*
 * Tests the level's powerup buttons and the store window by driving them only through taps, one
 * drag and ticket quantities set directly. Each test starts from World's fresh engine, and
 * PlainLevel marks every tutorial as seen so none blocks the taps. Results are read from the
 * button counters, the characters present, and private fields fetched with Scenes.Get.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests : World
{
	/// <summary>
	/// Counters hang on the powerup buttons, so "Fats" finds the ButtonCounter on "FatsPowerup".
	/// </summary>
	static ButtonCounter Counter (string pack) { return Find<ButtonCounter> (pack + "Powerup"); }

	static void OpenPowerups ()
	{
		Tap ("Powerups");
		Engine.Run (1);
	}

	[Fact]
	public void BuysFailUnpaidAndRaiseCountsWhenPaid ()
	{
		PlainLevel (1, 1);
		OpenPowerups ();
		// With no tickets, these taps must neither add a cat, arm an airstrike nor fatten the next
		// cat.
		int cats = All<Character> ().Length;
		foreach ( string pack in new [] { "ExtraCat", "Fats", "Airstrike" } )
			Tap (pack + "Powerup");
		Assert.Equal (cats, All<Character> ().Length);
		Assert.Null (InGame.Instance._pwpAirstrike);
		Assert.IsNotType<CharacterFat> (InGame.Instance.getNextCharacter ());

		Tap ("StoreButton");
		Assert.True (Active ("StoreWindow"));
		// The open store freezes time at 0, and closing it restores 1.
		Assert.Equal (0f, Time.timeScale);
		Tap ("BuyExtraCat");
		// Paid turns true only after BuyExtraCat was tapped, so that buy fails (counter 0) while
		// BuyFats succeeds (counter 3).
		Market.Store.Instance.Paid = true;
		Tap ("BuyFats");
		Assert.Equal (0, Counter ("ExtraCat").Number);
		Assert.Equal (3, Counter ("Fats").Number);
		Tap ("CloseStore");
		Assert.False (Active ("StoreWindow"));
		Assert.Equal (1f, Time.timeScale);

		// Out of tickets, a powerup buys one.
		OpenPowerups ();
		Tap ("AirstrikePowerup");
		Assert.Equal (1, Counter ("Airstrike").Number);
		// The tap bought a ticket but did not arm the strike.
		Assert.Null (InGame.Instance._pwpAirstrike);
	}

	[Fact]
	public void ExtraCatQueuesACatAndFatsFattensTheNext ()
	{
		PlainLevel (1, 1);
		OpenPowerups ();
		// One ExtraCat ticket for two taps adds one cat; two Fats tickets for three taps fatten
		// two cats, leaving both counters at 0.
		StoreHelper.getExtraCatTicket ().Quantity = 1;
		StoreHelper.getFatsTicket ().Quantity = 2;
		Tap ("ExtraCatPowerup");
		Tap ("ExtraCatPowerup");
		Tap ("FatsPowerup");
		Assert.IsType<CharacterFat> (InGame.Instance.getNextCharacter ());
		// Once the fat cat flies, the next one in the queue is fattened.
		Scenes.Drag (208, 216, 150, 200);
		Tap ("FatsPowerup");
		Tap ("FatsPowerup");
		List<Character> queue = (List<Character>)Scenes.Get (InGame.Instance, "_queue");
		Assert.Equal (new [] { "FatCat", "Cat", "ExtraCat" }, queue.Select (c => c.name));
		Assert.Equal (2, All<CharacterFat> ().Length);
		// Four characters means the three queued plus the launched fat cat, which with the queued
		// FatCat makes two CharacterFat.
		Assert.Equal (4, All<Character> ().Length);
		Assert.Equal (0, Counter ("ExtraCat").Number);
		Assert.Equal (0, Counter ("Fats").Number);
	}

	[Fact]
	public void AirstrikeArmsCancelsAndStrikes ()
	{
		PlainLevel (1, 1);
		OpenPowerups ();
		Market.Ticket ticket = StoreHelper.getAirstrikeTicket ();
		ticket.Quantity = 1;
		Tap ("AirstrikePowerup");
		// An armed strike disables these buttons; a second tap cancels it without spending the
		// ticket.
		Assert.False (Enabled ("Pause") || Enabled ("StoreButton") || Enabled ("FatsPowerup"));
		Tap ("AirstrikePowerup");
		Assert.Null (InGame.Instance._pwpAirstrike);
		Assert.Equal (1, ticket.Quantity);
		Assert.True (Enabled ("Pause"));

		Tap ("AirstrikePowerup");
		Vector3 p = Screen (Find<Transform> ("Enemy1").position);
		Scenes.Tap (p.x, p.y);
		// Only the tapped Enemy1 drops below 60 durability, and the ticket is then spent.
		Assert.True ((float)Scenes.Get (Find<Enemy> ("Enemy1"), "_durability") < 60);
		Assert.Equal (60f, (float)Scenes.Get (Find<Enemy> ("Enemy2"), "_durability"));
		Assert.Equal (0, ticket.Quantity);
		Assert.Equal (0, Counter ("Airstrike").Number);
		Assert.True (Enabled ("Pause") && Enabled ("StoreButton") && Enabled ("FatsPowerup"));
	}

	[Fact]
	public void ARewardedAdRefreshesCounts ()
	{
		PlainLevel (1, 1);
		StoreHelper.getFatsTicket ().Quantity = 2;
		BxAds.GetInstance ().RewardedAd (1);
		// The counter shows the quantity set directly, because the rewarded ad refreshed it.
		Assert.Equal (2, Counter ("Fats").Number);
	}
}
