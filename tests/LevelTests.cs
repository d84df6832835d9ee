/*
 * Plays whole levels: slinging a cat, winning by killing every enemy, and losing after three cats.
 * Score, stars and unlocks are saved to a PlayerPrefs file and read back after an engine reset.
 * Also checks GameMain's record of best scores and unlocks across world boundaries.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : World
{
	[Fact]
	public void DragFromTheCatLaunchesItOppositeThePullWithArmsStretchedThenTheNextComesUp ()
	{
		PlainLevel (1, 1);
		Cluster c = Find<Cluster> ("Cluster");
		// A drag that does not start on the cat leaves it waiting.
		Scenes.Drag (640, 500, 500, 400);
		Assert.Equal (Character.State.Waiting, c._State);
		Touch (TouchPhase.Began, 208, 216);
		Touch (TouchPhase.Moved, 193.6f, 144);
		Transform arm = Find<Transform> ("LeftArm");
		Assert.Equal (new Vector3 (-6.5f, -2, 0), arm.position);
		Assert.Equal (270, arm.eulerAngles.z, 3);
		Assert.Equal (4, arm.localScale.x, 3);
		Touch (TouchPhase.Ended, 193.6f, 144);
		Vector2 v = c.rigidbody2D.velocity;
		// The pull was (-14.4, -72) pixels, and the cat flies the opposite way, where 14.4 / 72 =
		// 0.2.
		Assert.True (v.y > 0 && Mathf.Abs (v.x / v.y - 0.2f) < 1e-3f);
		Engine.Run (4);
		Assert.Equal (new Vector3 (-6, -2, 0), Find<Transform> ("Kamikaze").position);
	}

	[Fact]
	public void KillingEveryEnemyWinsWithStarsSavedUnlockingTheNextLevelForTheNextRun ()
	{
		string file = Path.GetTempFileName ();
		PlayerPrefs.UseFile (file);
		PlainLevel (1, 1);
		Enemy[] enemies = All<Enemy> ();
		enemies [0].die ();
		Assert.Equal ("5000", Find<TextMesh> ("Score").text);
		enemies [1].die ();
		// Two kills at 5000 each give 10000, which earns two of the three stars.
		Engine.Run (3.5f);
		string screen = Scenes.Show ();
		Assert.Contains ("FinishScore: 10000", screen);
		Assert.Contains ("button NextLevel", screen);
		Assert.Equal (new [] { true, true, false, true },
			new [] { "Star1On", "Star2On", "Star3On", "Star3Off" }.Select (n => Find<Transform> (n).gameObject.activeSelf));
		Tap ("LevelSelect");
		Engine.Frame ();
		Transform level1 = Find<Transform> ("level1");
		Assert.True (level1.Find ("Star2").gameObject.activeSelf && !level1.Find ("Star3").gameObject.activeSelf);
		Assert.NotNull (Find<ButtonLevel> ("level2"));
		// After the reset the file is named again, so the stars and unlock checked next come from
		// it.
		Engine.Reset ();
		PlayerPrefs.UseFile (file);
		Scenes.Start ();
		Assert.False (GameMain.Instance.getLevelData (1, 2).Locked);
		Assert.Equal (2, GameMain.Instance.getLevelData (1, 1).Stars);
		File.Delete (file);
	}

	[Fact]
	public void RunningOutOfCatsLoses ()
	{
		PlainLevel (1, 1);
		for ( int i = 0; i < 3; i++ ) {
			// A short pull of 16 pixels launches each cat weakly, and three launches use up the
			// cats.
			Scenes.Drag (208, 216, 208, 200);
			Engine.Run (4);
		}
		Engine.Run (2.5f);
		string screen = Scenes.Show ();
		Assert.Contains ("button Retry ", screen);
		Assert.DoesNotContain ("NextLevel", screen);
	}

	[Fact]
	public void WinsKeepTheBestAndUnlockTheNextLevelAcrossWorldsUntilTheLast ()
	{
		GameMain g = GameMain.Instance;
		g.gotoLevel (1, 24);
		// The lower second win keeps the best score of 9000 and its one star.
		g.saveLevelWon (9000, 1);
		g.saveLevelWon (100, 0);
		LevelData d = g.getLevelData (1, 24);
		Assert.True (d.BestScore == 9000 && d.Stars == 1);
		// Winning world 1's last level unlocks only the first level of world 2.
		Assert.True (!g.getLevelData (2, 1).Locked && g.getLevelData (2, 2).Locked);
		g.gotoLevel (4, 24);
		// World 4's last level has no next level, and winning it must still go through.
		Assert.Null (g.getNextLevelData ());
		g.saveLevelWon (1, 1);
	}
}
