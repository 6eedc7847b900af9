/*
 * Checks level progress and saved preferences: finishing, stars and medals, the next level's name,
 * the test keys, the Endless run and the level select screen. Each case loads a scene through
 * Game, plays input lines or steps frames, then asserts on preferences, scene objects and fields
 * of the player's Controller. Reload keeps preferences between loads, while Load empties them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : Game
{
	[Fact]
	public void Finish_WalkingToTheFlagUnlocksTheNextLevelAndSavesEveryStarOnce()
	{
		Load("ACT 1-1");
		Walk(6);
		Play("wait 3");
		Assert.Equal(1, Pref("level_unlocked1-2"));
		Assert.Equal("ACT 1-2", Flag.levelToLoad);
		Assert.Equal(3, Pref("ACT 1-1_stars"));
		Assert.Equal(3, Pref("total_medals"));
		Assert.True(Player.level_complete.activeSelf && Player.mask1.activeSelf && Player.mask2.activeSelf && Player.mask3.activeSelf);
		Assert.True(Player.go.renderer.enabled);
		Assert.False(Everyplay.IsRecording);
		Assert.Null(Find("button_pause_pause"));
		Reload("LevelSelect");
		Assert.NotNull(Find("1-2").GetComponent<LevelBox>());
	}

	[Fact]
	public void Stars_MissingTheStepsTargetEarnsTheTimeStarOnce_AndAMedalOnlyForANewStar()
	{
		Load("ACT 1-1");
		// Reload keeps preferences, so each of the three runs sees what the previous one saved;
		// stars and medals staying at 2 shows that a repeat clear adds nothing.
		for (int clear = 0; clear < 3; clear++)
		{
			Reload("ACT 1-1");
			Player.iTargetSteps = 0;
			Walk(1);
			Play("O", "wait 2.5");
			Assert.Equal(2, Pref("ACT 1-1_stars"));
			Assert.Equal(2, Pref("total_medals"));
			Assert.Equal(0, Pref("ACT 1-1_star_steps"));
		}
		// Here the steps target keeps the value the scene sets and no step is taken, and this
		// clear adds the third star and the third medal.
		Reload("ACT 1-1");
		Play("O", "wait 2.5");
		Assert.Equal(3, Pref("ACT 1-1_stars"));
		Assert.Equal(3, Pref("total_medals"));
	}

	[Fact]
	public void NextScene_AfterSceneTwentyIsLevelSelect()
	{
		Load("ACT 1-20");
		Assert.Equal("LevelSelect", Flag.levelToLoad);
	}

	[Fact]
	public void TestKeys_LSetsAHundredMedals_UDeletesAllSavedData()
	{
		Load("ACT 1-1");
		Play("L");
		Assert.Equal(100, Pref("total_medals"));
		Play("U");
		Assert.Empty(PlayerPrefs.All);
	}

	[Fact]
	public void Endless_BuildsTerrainAhead_FlagsAddThirtySeconds_AndTheBodyLoopsBack()
	{
		// Fixes the random draws before the scene builds, so the piece counts below hold on every
		// run.
		Random.seed = 0;
		Load("Endless");
		GameObject[] pieces = GameObject.FindGameObjectsWithTag("EndlessPiece");
		Assert.Equal(5, pieces.Count(p => p.GetComponent<LethalObject>()));
		Assert.Equal(12, pieces.Count(p => p.name.StartsWith("tile") || p.GetComponent<Pedestal>()));
		Assert.All(pieces.Where(p => p.name.StartsWith("tile")), p => Assert.True(p.transform.position.z >= 15));
		Flag flag = pieces.Single(p => p.GetComponent<Flag>()).GetComponent<Flag>();
		Assert.False(flag.secondsAddText.gameObject.activeSelf);
		// The example's walk, up to the loop: what lies ahead after it depends on the music's draws.
		float z = 0, plusAt = 0, goneAt = 0, farthest = 0;
		// The condition is checked before each line. With farthest at 40, a pelvis z of 9 fails 9
		// > 10 and ends the walk, so the walk stops once the body is 30 behind its farthest point.
		foreach (string line in System.IO.File.ReadLines("walk-endless.txt").TakeWhile(_ => z > farthest - 30))
		{
			Play(line);
			z = At("pelvis").z;
			if (plusAt == 0 && Player.iTargetSeconds == 60) plusAt = z;
			// flag tests false once its object is destroyed, so the text check runs only while the
			// flag still exists.
			if (plusAt != 0 && flag) Assert.True(flag.secondsAddText.gameObject.activeSelf);
			if (goneAt == 0 && !flag) goneAt = z;
			farthest = System.Math.Max(farthest, z);
		}
		Assert.InRange(plusAt, 13, 15);
		Assert.InRange(goneAt, 25, 27);
		Assert.InRange(farthest, 39, Player.fLoopDistance);
		Assert.True(z < 5);
		Assert.False(Player.bDead);
		Assert.All(pieces, p => Assert.True(p == null));
		Assert.Single(GameObject.FindGameObjectsWithTag("EndlessPiece"), p => p.GetComponent<Flag>());
	}

	[Fact]
	public void EndlessCountdown_KillsAtZero()
	{
		Load("Endless");
		Play("wait 10");
		Assert.Equal("00:19", Text("time"));
		Play("wait 21");
		Assert.True(Player.bDead);
		Assert.Equal("00:00", Text("time"));
	}

	[Fact]
	public void LevelSelect_LocksTilesWithoutTheirKey_ShowsSavedStars_AndAClickLoadsTheLevel()
	{
		// The preferences are set before Reload, so the scene is built from them.
		PlayerPrefs.Open(null);
		PlayerPrefs.SetInt("level_unlocked1-2", 1);
		PlayerPrefs.SetInt("ACT 1-2_stars", 2);
		Reload("LevelSelect");
		Assert.Equal(new[] { "number" }, Children("1-1"));
		Assert.Equal(new[] { "number", "star1", "star2" }, Children("1-2"));
		Assert.Equal(new[] { "number" }, Children("1-3"));
		Assert.Equal("3", Find("1-3").transform.GetChild(0).GetComponent<TextMesh>().text);
		Assert.Null(Find("1-3").GetComponent<LevelBox>());
		Assert.Equal(0.6f, Find("1-3").renderer.material.color.a);
		Play("mouse 589 347 0.1", "wait 1.5");
		Assert.Equal("LevelSelect", Application.loadedLevelName);
		Transform tile = Find("1-2").transform;
		Play("mouse 400 347");
		Assert.InRange(tile.localScale.x, 0.88f, 0.92f);
		Play("wait 0.1");
		Assert.InRange(tile.localScale.x, 0.98f, 1.02f);
		Assert.True(At("curtain").y < 11);
		Play("wait 1.5");
		Assert.Equal("ACT 1-2", Application.loadedLevelName);
	}

	static string[] Children(string name)
	{
		Transform t = Find(name).transform;
		// Where(c => c) drops children that test false, so destroyed stars are not listed.
		return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i)).Where(c => c).Select(c => c.name).ToArray();
	}
}
