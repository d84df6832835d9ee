/*
 * Checks the in-game HUD. The pause menu stops time and its Sound button mutes and unmutes, Escape
 * toggles the pause, and Retry and LevelSelect leave with time back at 1. The win screen's
 * NextLevel moves on, and buttons stay dead while the tutorial shows.
 */
using UnityEngine;
using Xunit;

public class HudTests : World
{
	[Fact]
	public void PauseFreezesTimeTogglesSoundAndContinueRestoresTime ()
	{
		PlainLevel (1, 1);
		Tap ("Pause");
		Assert.Equal (0, Time.timeScale);
		string show = Scenes.Show ();
		foreach ( string b in new [] { "Continue", "Sound", "LevelSelect", "Retry" } )
			Assert.Contains ("button " + b, show);
		Tap ("Sound");
		Engine.Frame ();
		Assert.Equal (0, AudioListener.volume);
		Assert.True (Find<Transform> ("SoundPressed").gameObject.activeSelf && !Find<Transform> ("SoundNormal").gameObject.activeSelf);
		Tap ("Sound");
		Assert.Equal (1, AudioListener.volume);
		Tap ("Continue");
		Assert.Equal (1, Time.timeScale);
		Assert.DoesNotContain ("button Continue", Scenes.Show ());
	}

	[Fact]
	public void EscapePausesAndResumes ()
	{
		PlainLevel (1, 1);
		Engine.KeyUp (KeyCode.Escape);
		Engine.Frame ();
		Assert.Equal (0, Time.timeScale);
		Engine.KeyUp (KeyCode.Escape);
		Engine.Frame ();
		Assert.Equal (1, Time.timeScale);
	}

	[Fact]
	public void RetryAndLevelSelectLeaveThePauseWithTimeRestored ()
	{
		PlainLevel (1, 1);
		InGame first = InGame.Instance;
		Tap ("Pause");
		Tap ("Retry");
		Assert.NotSame (first, InGame.Instance);
		Assert.Equal ("Level1-1", Application.loadedLevelName);
		Assert.Equal (1, Time.timeScale);
		Tap ("Pause");
		Tap ("LevelSelect");
		Assert.Equal ("MenuLevels", Application.loadedLevelName);
		Assert.Equal (1, Time.timeScale);
	}

	[Fact]
	public void NextLevelOnTheWinScreenLoadsTheNextLevel ()
	{
		PlainLevel (1, 1);
		foreach ( Enemy e in All<Enemy> () )
			Object.Destroy (e.gameObject);
		// With no enemies left, 3 s is enough for the win screen to come up.
		Engine.Run (3);
		Tap ("NextLevel");
		Assert.Equal ("Level1-2", Application.loadedLevelName);
	}

	[Fact]
	public void DisabledButtonsIgnoreTapsAndTheTimeScaleIsSavedOnce ()
	{
		Level (1, 1);
		// The tutorial disables the HUD buttons.
		Tap ("StoreButton");
		Assert.False (InGameGUI.Instance._showingStore);
		// Escape waits while the tutorial shows; closing it brings time back.
		Engine.KeyUp (KeyCode.Escape);
		Engine.Frame ();
		Tap ("CloseTutorial");
		Assert.Equal (1, Time.timeScale);
		Assert.Contains ("button Pause", Scenes.Show ());
		// Opening the store while paused must not replace the saved 0.5, which Continue restores.
		Time.timeScale = 0.5f;
		Engine.KeyUp (KeyCode.Escape);
		Engine.Frame ();
		InGameGUI.Instance.toggleStore ();
		Tap ("Continue");
		Assert.Equal (0.5f, Time.timeScale);
	}
}
