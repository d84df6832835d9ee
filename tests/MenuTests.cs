/*
 * Drives the menus. The world pager snaps to the page a swipe heads for and opens a world's levels
 * on a tap, while short drags, swipes that end on a button and a disabled pager open nothing. The
 * level grid lays out saved levels and pages with arrows and swipes between its two ends. Only the
 * chosen world's decoration shows.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : World
{
	static float X (string name) { return Find<Transform> (name).position.x; }

	static void Levels () { Tap ("World1"); Engine.Frame (); }

	[Fact]
	public void SwipeSnapsToTheNextWorldAndTappingItOpensItsLevels ()
	{
		Assert.Contains ("button World4", Scenes.Show ());
		Scenes.Drag (900, 360, 300, 360);
		Engine.Run (5);
		// The second world's page puts the pager at x -20.
		Assert.Equal (-20, X ("Worlds"), 3);
		Tap ("World2");
		Assert.Equal ("MenuLevels", Application.loadedLevelName);
		Assert.Equal (2, GameMain.Instance.getSelectedWorld ());
		// Escape goes back, and the pager opens on the selected world's page.
		Engine.KeyUp (KeyCode.Escape);
		Engine.Run (0.1f);
		Assert.Equal (-20, X ("Worlds"), 3);
	}

	[Fact]
	public void ShortDragsSwipesEndingOnAWorldAndADisabledPagerOpenNothing ()
	{
		Scenes.Drag (900, 360, 895, 360);
		Assert.Equal (0, X ("Worlds"), 3);
		// World2 follows the finger and is under it at the release.
		Scenes.Drag (2080, 360, 640, 360);
		Engine.Run (5);
		Assert.Equal (-20, X ("Worlds"), 3);
		// With the pager disabled, neither the tap nor the swipe changes the page or the scene.
		Find<InertialDrag> ("Worlds")._Enabled = false;
		Tap ("World2");
		Scenes.Drag (900, 360, 300, 360);
		Engine.Run (5);
		Assert.Equal (-20, X ("Worlds"), 3);
		Assert.Equal ("MenuWorlds", Application.loadedLevelName);
	}

	[Fact]
	public void LevelGridShowsSavedLevelsAndOpensAnUnlockedOne ()
	{
		// The saved values unlock level 2 with two stars; level 3 has no saved values and shows no
		// button, while level 24 is there as a sprite.
		PlayerPrefs.SetInt ("Level1-2Locked", 0);
		PlayerPrefs.SetInt ("Level1-2Stars", 2);
		Levels ();
		string show = Scenes.Show ();
		// Grid slots are 144 pixels apart on x: level 1 is at 280 and level 2 at 424.
		Assert.Contains ("button level1 at 280 432\ntext Number: 1\n", show);
		Assert.Contains ("button level2 at 424 432\ntext Number: 2\n", show);
		Assert.DoesNotContain ("button level3", show);
		Assert.NotNull (Find<SpriteRenderer> ("level24"));
		Assert.Equal (2, Engine.Objects.Count (g => g.activeInHierarchy && g.name.StartsWith ("Star")));
		Tap ("level2");
		Assert.Equal ("Level1-2", Application.loadedLevelName);
	}

	[Fact]
	public void ArrowsAndSwipesPageTheLevelsAndStopAtTheEnds ()
	{
		Levels ();
		System.Action[] steps = { () => Tap ("Next"), () => Tap ("Next"), () => Scenes.Drag (300, 360, 900, 360),
			() => Scenes.Drag (280, 432, 880, 432), () => Scenes.Tap (1000, 600), () => Scenes.Drag (900, 360, 300, 360), () => Tap ("Previous") };
		// A tap with no move after a swipe is no swipe.
		float[] pages = { -18, -18, 0, 0, 0, -18, 0 };
		// There are two pages, at x 0 and -18, so a second Next or a rightward drag on the first
		// page leaves the pager where it is.
		for ( int i = 0; i < steps.Length; i++ ) {
			steps [i] ();
			Engine.Run (1.5f);
			Assert.Equal (pages [i], X ("Levels"), 2);
		}
		// The swipe that ended on level 1 did not open it.
		Assert.Equal ("MenuLevels", Application.loadedLevelName);
		Tap ("Back");
		Assert.Equal ("MenuWorlds", Application.loadedLevelName);
	}

	[Fact]
	public void LevelMenuShowsOnlyTheSelectedWorldsDecoration ()
	{
		// Only world 3's two decorations are active after going to world 3.
		GameMain.Instance.gotoWorld (3);
		Engine.Run (0.1f);
		Assert.Equal (new [] { "World3DecorationLeft", "World3DecorationRight" },
			Engine.Objects.Where (g => g.activeInHierarchy && g.name.StartsWith ("World")).Select (g => g.name));
	}
}
