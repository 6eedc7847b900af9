/*
 * Checks scene-wide pieces: the curtain, the music player, shadows, the medal text, lifts, the
 * pedestal, hazards, the tutorial bubble and touch input. Static state such as Button.bEnabled,
 * MusicPlayer.bInst and the Screen fields outlives a scene, so each case sets or restores it
 * wherever the next load depends on it.
 */
using UnityEngine;
using Xunit;

public class SceneTests : Game
{
	[Fact]
	public void Curtain_RisesFasterAndFasterWithButtonsDisabled_ThenPullDownStopsAtTheBottom()
	{
		Load("LevelSelect");
		Assert.False(Button.bEnabled);
		float y0 = At("curtain").y;
		Engine.Step(10);
		float y1 = At("curtain").y;
		Engine.Step(10);
		// The second ten frames must cover more height than the first ten, which is what rising
		// faster means here.
		Assert.True(At("curtain").y - y1 > y1 - y0 && y1 > y0);
		Play("wait 2");
		Assert.True(Button.bEnabled && At("curtain").y > 11);
		Find("curtain").GetComponent<Curtain>().PullDown();
		Assert.False(Button.bEnabled);
		Play("wait 2");
		Assert.True(Button.bEnabled);
		Assert.Equal(-0.5f, At("curtain").y);
	}

	[Fact]
	public void Music_OnePlayerAcrossScenes_AVolumeCycleSaved_AndTheMutePreference()
	{
		Load("LevelSelect");
		Reload("ACT 1-1");
		Engine.Step();
		MusicPlayer music = Assert.Single(Object.FindObjectsOfType<MusicPlayer>());
		Assert.True(music.audio.isPlaying && music.audio.clip);
		while (PlayerPrefs.GetFloat("music_volume") != 0 || !PlayerPrefs.All.ContainsKey("music_volume")) music.ToggleVolume();
		foreach (float volume in new[] { 0.25f, 0.5f, 0.75f, 1f, 0f })
		{
			music.ToggleVolume();
			Assert.Equal(volume, PlayerPrefs.GetFloat("music_volume"));
			// The player's volume is 0.8 times the saved level, checked to 4 places: a saved 0.5
			// gives 0.4.
			Assert.Equal(0.8f * volume, music.audio.volume, 4);
		}
		music.ToggleVolume();
		Object.Destroy(music.gameObject);
		Engine.Step();
		// The flag is cleared by hand so that the LevelSelect load below makes a fresh player.
		// After the one extra toggle the saved level is 0.25, which gives 0.8 × 0.25 = 0.2.
		MusicPlayer.bInst = false;
		Reload("LevelSelect");
		Assert.Equal(0.2f, Assert.Single(Object.FindObjectsOfType<MusicPlayer>()).audio.volume, 4);
		PlayerPrefs.SetInt("music_enabled", 1);
		Reload("LevelSelect");
		Assert.False(MusicPlayer.bEnabled);
		// Load empties preferences, so music_enabled is gone again.
		Load("LevelSelect");
		Assert.True(MusicPlayer.bEnabled);
	}

	[Fact]
	public void Shadows_OffWhenThePreferenceIsOne_HardOtherwise()
	{
		PlayerPrefs.Open(null);
		PlayerPrefs.SetInt("shadows_enabled", 1);
		Reload("LevelSelect");
		Light light = Find("light").GetComponent<Light>();
		Assert.Equal(LightShadows.None, light.shadows);
		PlayerPrefs.SetInt("shadows_enabled", 0);
		// UpdateLighting is called directly, so the preference is read again without reloading the
		// scene.
		light.GetComponent<GlobalLighting>().UpdateLighting();
		Assert.Equal(LightShadows.Hard, light.shadows);
	}

	[Fact]
	public void Medals_TheTextShowsTheTotalEveryFrame()
	{
		Load("LevelSelect");
		PlayerPrefs.SetInt("total_medals", 7);
		Engine.Step();
		Assert.Equal("7", Text("medals"));
	}

	[Fact]
	public void Lifts_StartByThemselvesAfterTheirDelayOrWhenThePlayerEnters_AndWaitAtEachEnd()
	{
		Load("ACT 1-2");
		Play("wait 0.8");
		Assert.Equal(0, At("lift_auto").y);
		Play("wait 0.8");
		Assert.InRange(At("lift_auto").y, 0.1f, 2.9f);
		Play("wait 1.5");
		Assert.True(At("lift_auto").y > 3);
		float top = At("lift_auto").y;
		Play("wait 1");
		Assert.Equal(top, At("lift_auto").y);
		Play("wait 1.5");
		Assert.True(At("lift_auto").y < top);
		// Unlike lift_auto, lift_gate is still at 1 here and rises only after the walk below.
		Assert.Equal(1, At("lift_gate").y);
		Walk(2);
		Assert.True(At("lift_gate").y > 1);
	}

	[Fact]
	public void Pedestal_SinksWhileTouched_AndRisesWhenContactLeaves()
	{
		Load("ACT 1-2");
		Walk(3);
		Play("wait 0.5");
		Assert.True(At("pedestal").y < -1.2f);
		float low = At("pedestal").y;
		Play("A 0.3");
		Assert.True(At("pedestal").y > low);
	}

	[Fact]
	public void Hazards_TheRollingBarrelKillsWithAnImpact_TheSlipperyTrapKills_AndOtherHitsOnlyMakeAnImpact()
	{
		Load("ACT 1-1");
		Walk(4);
		Assert.Equal(0, Find("barrel").layer);
		Assert.Null(Find("barrel").GetComponent<BoxCollider>());
		float z = At("barrel").z;
		Play("wait 0.2");
		Assert.True(At("barrel").z < z);
		while (!Player.bDead) Engine.Step();
		Assert.NotNull(Find("particle(Clone)"));
		Load("ACT 1-2");
		Walk(4);
		Play("wait 0.5");
		Assert.True(Player.bDead);
		// Fixes the random draws so the same Endless pieces come up before the wait.
		Random.seed = 2;
		Load("Endless");
		Play("wait 2.5");
		Assert.False(Player.bDead);
		Assert.NotNull(Find("particle(Clone)"));
		Assert.Contains(GameObject.FindGameObjectsWithTag("EndlessPiece"), p => p.name.StartsWith("sandbag") && !p.GetComponent<LethalObject>());
	}

	[Fact]
	public void Tutorial_TheBubbleAppearsFollowsTheHeadAndShrinksAwayAtTheExit()
	{
		Load("ACT 1-1");
		GameObject bubble = Find("tutorial_show").GetComponent<GameObjectActivator>().targetObject;
		Assert.False(bubble.activeSelf);
		Walk(1);
		Assert.True(bubble.activeSelf && Find("tutorial_show") == null);
		Vector3 head = At("head"), at = bubble.transform.position;
		// Tuple equality compares the floats exactly: the bubble sits at x 0, one unit above the
		// head.
		Assert.Equal((0, head.y + 1, head.z), (at.x, at.y, at.z));
		Play("D 0.45", "wait 0.2", "A 0.45", "wait 0.5");
		Assert.True(bubble == null);
	}

	[Fact]
	public void Touch_TheLeftAndRightButtonsMoveTheFeet_AndWideScreensRunAtHalfResolution()
	{
		Load("ACT 1-1");
		Play("touch 120 105 0.45");
		Assert.True(At("foot_l").y > 1);
		Play("wait 0.3", "touch 680 105 0.45", "wait 0.3");
		Assert.Equal("2 / 10", Text("steps"));
		Assert.True(At("foot_r").z > 1.5f);
		Assert.Equal(60, Application.targetFrameRate);
		Load("ACT 1-1");
		Screen.width = 2560;
		Screen.currentResolution = new Resolution { width = 2560, height = 1440 };
		Play("touch 1 1");
		Assert.Equal(1280, Screen.width);
		// Reload resets width and height but not currentResolution, so that field is put back here
		// for the cases that follow.
		Screen.currentResolution = new Resolution { width = 800, height = 600 };
	}
}
