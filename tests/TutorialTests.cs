/*
 * Tests tutorials shown at level start, using Level so the seen flags stay unset. Level 1-1
 * freezes time until its tutorial is closed, and is not shown again within the same test; later
 * levels point at a powerup until it is used.
 */
using UnityEngine;
using Xunit;

public class TutorialTests : World
{
	/// <summary>Closes the level's powerup tutorial; the pointer then sits below left of the powerup at main-camera x.</summary>
	static void CloseAndPointAt (float x)
	{
		Tap ("CloseTutorial");
		Assert.Equal (1f, Time.timeScale);
		Vector3 pointer = Find<Transform> ("Pointer").position;
		Assert.True (Active ("Pointer"));
		// For x 6.5 the pointer sits at 5.9; y is always -5.7.
		Assert.Equal (x - 0.6f, pointer.x, 3);
		Assert.Equal (-5.7f, pointer.y, 3);
		// While the pointer shows, Pause and Powerups stay disabled until the powerup is used.
		Assert.False (Enabled ("Pause") || Enabled ("Powerups"));
	}

	[Fact]
	public void FirstTutorialFreezesUntilClosedAndIsSeenOnce ()
	{
		Level (1, 1);
		Assert.Equal (0f, Time.timeScale);
		Assert.True (Active ("TutorialLaunch"));
		Assert.False (Enabled ("Pause"));
		Tap ("CloseTutorial");
		Assert.Equal (1f, Time.timeScale);
		Assert.False (Active ("TutorialLaunch"));
		Assert.True (Enabled ("Pause"));

		// Replaying the level shows no tutorial and runs at full speed.
		Level (1, 1);
		Assert.False (Active ("TutorialLaunch"));
		Assert.Equal (1f, Time.timeScale);
	}

	[Fact]
	public void PowerupTutorialPointsAtThePowerupUntilUsed ()
	{
		StoreHelper.getExtraCatTicket ().Quantity = 1;
		Level (1, 2);
		Assert.Equal (0f, Time.timeScale);
		CloseAndPointAt (6.5f);
		Tap ("ExtraCatPowerup");
		Assert.False (Active ("Pointer"));
		Assert.True (Enabled ("Pause") && Enabled ("Powerups"));
		Assert.False (InGameGUI.Instance.getShowingTutorial ());
	}

	[Fact]
	public void AirstrikeTutorialPansToTheTargetPoint ()
	{
		StoreHelper.getAirstrikeTicket ().Quantity = 1;
		Level (1, 4);
		CloseAndPointAt (3.5f);
		Tap ("AirstrikePowerup");
		Assert.False (Active ("Pointer"));
		Assert.True (Active ("AirstrikePoint"));
		// After 1.1 seconds the camera has panned to x 5.
		Engine.Run (1.1f);
		Assert.Equal (5f, Camera.main.transform.position.x, 3);

		Vector3 p = Screen (Find<Transform> ("AirstrikePoint").position);
		// Tapping the target ends the tutorial and spends the only ticket.
		Scenes.Tap (p.x, p.y);
		Assert.False (Active ("AirstrikePoint"));
		Assert.False (InGameGUI.Instance.getShowingTutorial ());
		Assert.True (Enabled ("Pause"));
		Assert.Equal (0, StoreHelper.getAirstrikeTicket ().Quantity);
	}
}
