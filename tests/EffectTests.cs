/*
 * Checks the example's visual and sound effects by loading a scene through Game, driving it with
 * typed input lines and single frames, and asserting on colours, positions, components and private
 * fields.
 */
using UnityEngine;
using Xunit;

public class EffectTests : Game
{
	[Fact]
	public void Effects_FadeMoveTurnRemoveAndDraw_AsTheirNamesSay()
	{
		Load("ACT 1-1");
		Renderer sign = Find("sign").renderer;
		Assert.True(sign.material.color.a < 0.2f);
		Vector3 cloud = At("cloud"), windmill = Find("windmill").transform.eulerAngles;
		// The readings taken before this stride are compared after it, so each effect must change
		// within one stride and its landing.
		Walk(1);
		Assert.True(sign.material.color.a >= 1);
		Assert.True(At("cloud").z > cloud.z);
		Assert.NotEqual(windmill.x, Find("windmill").transform.eulerAngles.x);
		Assert.Null(Find("audio_footraise(Clone)"));
		Assert.NotNull(Find("audio_footstep(Clone)"));
		LineRenderer line = Find("arm").GetComponent<LineRenderer>();
		Assert.Equal((At("arm").z, At("hand_r").z), (line.positions[0].z, line.positions[1].z));
		// The last argument is a count of decimal places: 0.15 passes for any viewport x that
		// rounds to 0.150.
		Assert.Equal(0.15f, Camera.main.WorldToViewportPoint(At("button_left")).x, 3);
		Assert.Equal(0.85f, Camera.main.WorldToViewportPoint(At("button_right")).x, 3);
		Player.HideHUD();
		Assert.False(Find("steps").renderer.enabled || Find("time").renderer.enabled);
		Load("ACT 1-3");
		Walk(1);
		Assert.NotNull(Find("particle(Clone)"));
		Play("wait 2");
		Assert.Null(Find("particle(Clone)"));
	}

	[Fact]
	public void RandomConstantForce_EachIntervalDrawsAFreshForceAlongTheSetDirection()
	{
		Load("ACT 1-1");
		ConstantForce force = Find("balloon").GetComponent<ConstantForce>();
		for (int i = 0; i < 10; i++)
		{
			// Ten samples cover five seconds of play, and every force drawn in that time must stay
			// inside both ranges.
			Play("wait 0.5");
			Assert.InRange(force.force.x, 20, 70);
			Assert.InRange(force.force.y, 200, 700);
		}
	}

	[Fact]
	public void ScaleObject_ALevelTilePulsesWithinItsRangeAroundItsOwnSize()
	{
		Load("LevelSelect");
		Transform tile = Find("1-1").transform;
		// The scale is read before each step, frame 0 included; 3600 frames at 1/60 s each make
		// one minute.
		for (int i = 0; i < 3600; i++, Engine.Step()) Assert.InRange(tile.localScale.x, 0.98f, 1.02f);
	}

	[Fact]
	public void Sway_DrawsNewValuesEachTimeItPassesItsCentre()
	{
		Load("ACT 1-1");
		Sway tree = Find("tree").GetComponent<Sway>();
		float speed = tree.fRotSpeed, range = tree.fRotRange;
		Play("wait 3");
		Assert.True(tree.fRotSpeed != speed || tree.fRotRange != range);
	}

	[Fact]
	public void Scroller_APressOnThePanelGrabsThePointUnderTheMouseOnThePanel()
	{
		Load("LevelSelect");
		Play("mouse 400 550 0.1");
		// Field reads grabPos by reflection, so renaming that field fails this check at run time,
		// not at compile time.
		Vector3 grab = Field<Vector3>(Find("panel").GetComponent<Scroller>(), "grabPos");
		Assert.Equal(0, grab.x, 2);
		Assert.InRange(grab.y, 2, 8);
		Assert.Equal(7, grab.z, 2);
	}
}
