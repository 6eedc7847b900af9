/*
 * Checks the player's body: walking, the step and time texts, jumping, tripping, hanging by the
 * hand, over-stretching and death. These cases read the Controller on Camera.main through Game's
 * Player and the positions of named body parts. Some of them set Input fields and step frames
 * directly instead of playing typed lines.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlayerTests : Game
{
	/// <summary>
	/// The distance between the feet, which the over-stretch check compares with its thresholds.
	/// </summary>
	static float Stance => Vector3.Distance(Player.foot_l.position, Player.foot_r.position);

	[Fact]
	public void Walk_TheLegRisesSwingsForwardAndLandsCountingAStep()
	{
		Load("ACT 1-1");
		Play("A 0.45");
		Assert.True(At("foot_l").y > 1 && At("foot_l").z > 0);
		Play("wait 0.2");
		Assert.Equal(0, At("foot_l").y, 3);
		Assert.Equal("1 / 10", Text("steps"));
	}

	[Fact]
	public void StepsText_TurnsRedPastTheTarget_AndIsABareCountOnceTheStarIsEarned()
	{
		Load("ACT 1-1");
		Player.iTargetSteps = 1;
		Walk(2);
		Assert.Equal("2 / 1", Text("steps"));
		// Half-transparent red; the Color constructor takes r, g, b and a.
		Assert.Equal(new Color(1, 0, 0, 0.5f), Find("steps").renderer.material.color);
		PlayerPrefs.SetInt("ACT 1-1_star_steps", 1);
		Reload("ACT 1-1");
		Player.iTargetSteps = 1;
		Walk(2);
		Assert.Equal("2", Text("steps"));
		Assert.Equal(Color.white, Find("steps").renderer.material.color);
	}

	[Fact]
	public void Jump_LaunchesHandAndPelvis_AndALandingEndsIt()
	{
		Load("ACT 1-1");
		Play("W");
		Assert.NotNull(Find("audio_jump(Clone)"));
		Assert.True(Find("pelvis").rigidbody.velocity.y > 0 && Find("hand_r").rigidbody.velocity.y > 0);
		Play("wait 0.4");
		Assert.False(Player.foot_l.rigidbody.isKinematic);
		Play("wait 0.2");
		Assert.True(Player.foot_l.rigidbody.isKinematic && Player.foot_r.rigidbody.isKinematic);
		Assert.Equal(RigidbodyConstraints.FreezePositionX, Find("pelvis").rigidbody.constraints);
		Assert.NotEqual("0 / 10", Text("steps"));
	}

	[Fact]
	public void JumpWindow_TheOtherFootJumpsOnlyInTheStepsFirstTwelfthOfASecond()
	{
		Load("ACT 1-1");
		// At 1/60 s a frame, 0.05 s is 3 frames and 0.1 s is 6, either side of the 5 frames in a
		// twelfth of a second.
		Play("A 0.05", "D");
		Assert.False(Player.foot_r.rigidbody.isKinematic);
		Load("ACT 1-1");
		Play("A 0.1", "D");
		Assert.True(Player.foot_r.rigidbody.isKinematic);
	}

	[Fact]
	public void Trip_AWallAtAnkleHeightJustAheadOfAFootKills()
	{
		Load("ACT 1-3");
		Walk(1);
		Assert.True(Player.bDead);
		Assert.InRange(At("curb").z - Player.foot_l.position.z, 0, 0.3f + 0.15f);
	}

	[Fact]
	public void Hook_TheHandHangsThePlayerOverTheGap_AndLettingGoOverGroundLandsSafely()
	{
		Load("ACT 1-3");
		// Input is set directly and held through 60 frames, one second, before the hook is
		// checked.
		Input.mousePosition = new Vector3(183, 369, 0);
		Input.mouseHeld = true;
		Engine.Step(60);
		Assert.True(Player.bHooked);
		Assert.True(Player.foot_l.rigidbody.useGravity && !Player.foot_l.rigidbody.isKinematic);
		Play("mouse 183 369 5.5", "wait 0.5");
		Assert.False(Player.bDead);
		Assert.True(Player.foot_r.position.z > 8 && Player.foot_r.rigidbody.isKinematic);
	}

	[Fact]
	public void HandRelease_OverTheGapKills_AndTheHandTargetStaysWithinReachOfThePelvis()
	{
		Load("ACT 1-3");
		Play("mouse 183 369 5");
		Assert.True(Player.bDead);
		Load("ACT 1-1");
		// Each tuple is mouse x, mouse y and the expected offset of the hand target above and
		// ahead of the pelvis. A point near the top-right corner gives 2.5, and one near the
		// bottom-left gives 0.
		foreach (var (x, y, reach) in new[] { (790f, 590f, 2.5f), (5f, 60f, 0f) })
		{
			Input.mousePosition = new Vector3(x, y, 0);
			Input.mouseHeld = true;
			Engine.Step(5);
			Vector3 target = Player.handConstraint.transform.position, pelvis = At("pelvis");
			Assert.Equal(pelvis.y + reach, target.y, 3);
			Assert.Equal(pelvis.z + reach, target.z, 3);
		}
	}

	[Fact]
	public void OverStretch_FlickersAndGaspsPast3Point2_AndKillsPast4Point3()
	{
		Load("ACT 1-1");
		Input.held.Add(KeyCode.A);
		float last = 0;
		// last keeps the stance of the frame before, so last <= 3.2 < Stance pins the danger
		// switch to the frame in which the threshold is crossed.
		for (; !Player.bDanger; Engine.Step()) last = Stance;
		Assert.True(last <= 3.2f && Stance > 3.2f && !Player.bDead);
		Assert.NotNull(Find("audio_gasp(Clone)"));
		Assert.Equal(new Color(0.8f, 0.3f, 0.3f, 1), Player.playerMat.color);
		for (; !Player.bDead; Engine.Step()) last = Stance;
		Assert.True(last <= 4.3f && Stance > 4.3f);
	}

	[Fact]
	public void Death_StopsRecording_SnapsTheTorsoApartPartByPart_AndShowsAFailMessage()
	{
		Load("ACT 1-2");
		Assert.True(Everyplay.IsRecording);
		Walk(3);
		Play("D 0.45");
		while (!Player.bDead) Engine.Step();
		Assert.False(Everyplay.IsRecording);
		Transform torso = Player.torso;
		var counts = new HashSet<int>();
		// Samples the torso's child count over 90 frames, 1.5 s, recording 0 once the torso is
		// gone. xUnit's Subset takes the superset first, so each of 3, 2, 1 and 0 must have been
		// seen in some frame.
		for (int i = 0; i < 90; i++, Engine.Step()) counts.Add(torso ? torso.childCount : 0);
		Assert.Subset(counts, new HashSet<int> { 3, 2, 1, 0 });
		Assert.Null(Find("foot_l"));
		Assert.Contains(Text("fail"), new[] { "TRY AGAIN!", "ALMOST THERE!", "ONE MORE TIME!", "KEEP TRYING!" });
		Assert.NotEqual("", Text("tip"));
		Assert.True(Player.fail_buttons.activeSelf);
		Play("wait 1");
		Assert.Equal(-0.5f, At("curtain").y, 3);
	}

	[Fact]
	public void Timer_ShowsMinutesAndSecondsAgainstTheTarget_RedPastIt_AndBareOnceTheStarIsEarned()
	{
		Load("ACT 1-1");
		// 75 s shows as minutes and seconds, 01:15, against a 20 s target.
		Play("wait 75");
		Assert.Equal("01:15 / 00:20", Text("time"));
		Assert.Equal(new Color(1, 0, 0, 0.5f), Find("time").renderer.material.color);
		PlayerPrefs.SetInt("ACT 1-1_star_time", 1);
		Reload("ACT 1-1");
		Play("wait 2");
		Assert.Equal("00:02", Text("time"));
	}
}
