// Example host: builds the game's scenes in code, as the engine would load them from scene files.
// Art is a blank placeholder: renderers and materials with no texture. Sizes and positions are the example's own.
using UnityEngine;

public static class Scenes
{
	/// <summary>The camera looks along -X from x = 12, so screen right is +Z and screen up is +Y.</summary>
	public static void Build(string name)
	{
		// Every scene, level or not, starts with the same camera, curtain, light and music
		// objects; only the last step depends on the name.
		GameObject cam = Obj("Main Camera", 12, 2, 7);
		cam.tag = "MainCamera";
		// Yaw 270: the Y rotation turns forward (0, 0, 1) into (sin 270, 0, cos 270) = (-1, 0, 0),
		// toward the scene at smaller x.
		cam.transform.rotation = Quaternion.Euler(new Vector3(0, 270, 0));
		cam.AddComponent<Camera>();
		// With zero sizes Shape adds no collider, so the curtain is a renderer only, placed at x =
		// 6, between the camera at x = 12 and the scene near x = 0.
		GameObject curtain = Shape("curtain", 6, -0.5f, 7, 0, 0, 0);
		curtain.tag = "Curtain";
		curtain.AddComponent<AudioSource>();
		curtain.AddComponent<Curtain>();
		Obj("light", 0, 10, 0).AddComponent<Light>().gameObject.AddComponent<GlobalLighting>();
		GameObject music = Obj("music", 0, 0, 0);
		// With playOnAwake off, the source stays silent until something calls Play. MusicPlayer
		// gets three clips of 3, 4 and 5 seconds. AudioSource.isPlaying measures those lengths
		// from the last Play to decide when a clip has ended.
		music.AddComponent<AudioSource>().playOnAwake = false;
		music.AddComponent<MusicPlayer>().track = new[] { new AudioClip("track 1", 3), new AudioClip("track 2", 4), new AudioClip("track 3", 5) };
		// Any name other than exactly "LevelSelect" goes to Level, which parses it.
		if (name == "LevelSelect") LevelSelect();
		else Level(cam, name);
	}

	static void LevelSelect()
	{
		// The panel is 0.2 deep along X, the camera's depth axis, and 12 high by 18 wide on
		// screen, centred at z = 7 like the tiles.
		Shape("panel", 0, 2, 7, 0.2f, 12, 18).AddComponent<Scroller>();
		for (int i = 1; i <= 3; i++)
		{
			// Tiles sit at z = 4i - 1, which is 3, 7 and 11 for i = 1 to 3: 4 units apart and
			// centred on z = 7.
			GameObject tile = Shape("1-" + i, 1, 3, 4 * i - 1, 0.2f, 2, 2);
			tile.AddComponent<AudioSource>().playOnAwake = false;
			LevelBox box = tile.AddComponent<LevelBox>();
			box.levelToLoad = "1-" + i;
			// The number text starts empty, and Program's report skips empty texts, so it shows
			// only once a script fills it.
			box.levelNo = Text("number", 0.2f, 0, 0, tile);
			// The three stars are children at z offsets -0.6, 0 and 0.6, below the number.
			// LevelBox receives their GameObjects, not their TextMesh components.
			box.star1 = Text("star1", 0.2f, -0.8f, -0.6f, tile, "*").gameObject;
			box.star2 = Text("star2", 0.2f, -0.8f, 0, tile, "*").gameObject;
			box.star3 = Text("star3", 0.2f, -0.8f, 0.6f, tile, "*").gameObject;
			tile.AddComponent<ScaleObject>();
		}
		Text("medals", 1, 6, 7).gameObject.AddComponent<Medals>();
	}

	/// <summary>"ACT a-b" builds one of three levels by b; "Endless" builds the endless run.</summary>
	static void Level(GameObject cam, string name)
	{
		bool endless = name == "Endless";
		// The number after the first '-' picks the layout by its remainder: "1-1" gives 0, and
		// "1-5" gives (5 - 1) % 3 = 1. With no '-', IndexOf gives -1 and the whole name is parsed,
		// so "2" gives 1, and a non-numeric part makes int.Parse throw FormatException. "1-0"
		// gives -1 % 3 = -1, which falls to the last layout.
		int kind = endless ? -1 : (int.Parse(name.Substring(name.IndexOf('-') + 1)) - 1) % 3;
		Controller c = cam.AddComponent<Controller>();
		// A desktop host: TouchControl, which relaxes both legs every frame that has no touch, waits for the first touch.
		cam.AddComponent<TouchControl>().enabled = false;
		c.playerMat = new Material();

		// The player: feet carry the legs, legs and hand carry the pelvis, the torso's arm carries the hand.
		GameObject pelvis = Body("pelvis", 0, 1.5f, 0, 0.5f);
		// Freezing X keeps the pelvis from moving along the camera's depth axis, so the body stays
		// in the plane that faces the camera.
		pelvis.rigidbody.constraints = RigidbodyConstraints.FreezePositionX;
		// The legs stand 0.5 to either side of the pelvis along z and 0.15 along x. Size 0 leaves
		// them without colliders.
		GameObject legL = Body("leg_l", -0.15f, 0.75f, -0.5f, 0), legR = Body("leg_r", 0.15f, 0.75f, 0.5f, 0);
		GameObject hand = Body("hand_r", 0, 2.3f, 0.4f, 0.3f);
		// Each foot is placed straight under its leg (same x and z) at y = 0.
		c.foot_l = Foot("foot_l", -0.15f, -0.5f, legL);
		c.foot_r = Foot("foot_r", 0.15f, 0.5f, legR);
		c.hand_r = hand.transform;
		c.pelvisConstraint = pelvis;
		legL.AddComponent<SpringJoint>().connectedBody = pelvis.rigidbody;
		legR.AddComponent<SpringJoint>().connectedBody = pelvis.rigidbody;
		hand.AddComponent<SpringJoint>().connectedBody = pelvis.rigidbody;
		// The holder starts exactly where the hand is, so fixing it to the hand does not jerk the
		// hand on the first step.
		c.handConstraint = Obj("handConstraint", 0, 2.3f, 0.4f);
		c.handConstraint.AddComponent<FixedJoint>().connectedBody = hand.rigidbody;
		GameObject torso = Obj("torso", 0, 2.2f, 0);
		c.torso = torso.transform;
		// These parts are children, so their offsets are relative to the torso at y = 2.2. The
		// head built next ends up at y = 3.1.
		GameObject[] parts = { Obj("chest", 0, 0.3f, 0, torso), Obj("belly", 0, -0.3f, 0, torso), Obj("arm", 0, 0.1f, 0.3f, torso), Obj("back", 0, 0, -0.3f, torso) };
		GameObject head = Body("head", 0, 0.9f, 0, 0, torso);
		// A kinematic head is not moved by the springs that hang the torso and its parts on it.
		head.rigidbody.isKinematic = true;
		torso.AddComponent<SpringJoint>().connectedBody = head.rigidbody;
		// Only the arm springs to the hand. Chest, belly and back spring to the head.
		foreach (GameObject part in parts) part.AddComponent<SpringJoint>().connectedBody = part.name == "arm" ? hand.rigidbody : head.rigidbody;
		// parts[2] is the arm only by the array's order. Reordering the array would put the line
		// renderer on another part.
		parts[2].AddComponent<LineRenderer>();
		parts[2].AddComponent<LineRendererVisualizer>();

		// The HUD and its buttons.
		c.go = Text("go", 8, 4, 7, null, "GO!");
		c.time = Text("time", 8, 6, 2);
		c.steps = Text("steps", 8, 6, 12);
		c.ctrl_but_left = ScreenButton("button_left", true, "Left");
		c.ctrl_but_right = ScreenButton("button_right", false, "Right");
		// The steps and time buttons each get an "icon" child with no collider.
		c.ctrl_but_steps = Shape("button_steps", 8, 5, 12, 0, 0, 0);
		Shape("icon", 0, 0, 0, 0, 0, 0, c.ctrl_but_steps);
		c.ctrl_but_time = Shape("button_time", 8, 5, 2, 0, 0, 0);
		Shape("icon", 0, 0, 0, 0, 0, 0, c.ctrl_but_time);
		// Hidden objects are built whole, children included, and only then deactivated. A later
		// SetActive(true) awakens them.
		c.level_complete = Hidden(Text("level_complete", 8, 3, 7, null, "LEVEL COMPLETE").gameObject);
		c.mask1 = Hidden(Shape("mask1", 8, 2, 6, 0, 0, 0));
		c.mask2 = Hidden(Shape("mask2", 8, 2, 7, 0, 0, 0));
		c.mask3 = Hidden(Shape("mask3", 8, 2, 8, 0, 0, 0));
		c.fail = Text("fail", 8, 3, 7).gameObject;
		// The tip is made under fail before fail is hidden. As a child it is inactive in the
		// hierarchy for as long as fail is.
		Text("tip", 0, -1, 0, c.fail);
		Hidden(c.fail);
		c.fail_buttons = Hidden(Shape("fail_buttons", 8, 1, 7, 0, 0, 0));
		Obj("button_pause_pause", 8, 6, 7);
		// A slab 0.02 thick along X that covers 14 high by 40 wide of the view at x = 1, just in
		// front of the player. It is on layer 9, like the screen buttons' touch colliders.
		GameObject handArea = Shape("hand_area", 1, 3, 7, 0.02f, 14, 40);
		handArea.tag = "Hand";
		handArea.layer = 9;

		// Each length sets the clip's length in seconds, which is all that isPlaying uses.
		c.audio_footstep = Sound("footstep", 0.2f);
		c.audio_footraise = Sound("footraise", 0.2f);
		c.audio_gasp = Sound("gasp", 0.5f);
		c.audio_failure = Sound("failure", 1);
		c.audio_snap = Sound("snap", 0.2f);
		c.audio_jump = Sound("jump", 0.3f);
		c.audio_starget = Sound("starget", 0.5f);
		// Particle adds the ParticleSystem to what Engine.Prefab returns, and the Controller keeps
		// that system's GameObject.
		c.particle_snap = Particle().gameObject;

		if (endless)
		{
			c.bEndlessMode = true;
			c.iTargetSeconds = 30;
			c.fLoopDistance = 40;
			// The only ground placed here runs from z = -6 to 15 (centre 4.5, length 21).
			Ground(-6, 15);
			c.Tile = Piece(Shape("tile", 0, 0, 0, 6, 1, 10));
			// The offset makes the 6 x 1 x 10 box run from z = 0 to 10 with its top at y = 0,
			// relative to the piece's origin. Along X it spans 2.533 - 3 = -0.467 to 5.533.
			c.Tile.collider.center = new Vector3(2.533f, -0.5f, 5);
			c.Pedestal = Piece(Shape("pedestal", 0, 0, 0, 3, 1, 3));
			// The 3 x 1 x 3 box runs from 0 to 3 in x and z from the piece's origin, with its top
			// at y = 0.
			c.Pedestal.collider.center = new Vector3(1.5f, -0.5f, 1.5f);
			c.Pedestal.AddComponent<Pedestal>();
			c.Flag = Piece(MakeFlag(0));
			// Generate_Level places flags at x = -3.5: the trigger lies on the player's path, at the flag's own z.
			c.Flag.collider.center = new Vector3(3.5f, 0, 0);
			c.Barrel = Piece(Barrel(0));
			c.Sandbag = Piece(Shape("sandbag", 0, 0, 0, 1, 1, 1));
			c.Sandbag.AddComponent<Rigidbody>();
			c.Sandbag.AddComponent<AudioSource>().playOnAwake = false;
			// Like the barrel, the sandbag carries LethalObject with a particle prefab of its own.
			c.Sandbag.AddComponent<LethalObject>().particleImpact = Particle();
		}
		else if (kind == 0)
		{
			c.iTargetSteps = 10;
			c.iTargetSeconds = 20;
			Ground(-6, 32);
			GameObject bubble = Hidden(Shape("bubble", 0, 3, 0, 0, 0, 0));
			bubble.AddComponent<TutorialBubble>().targetOffset = new Vector3(0, 1, 0);
			bubble.GetComponent<TutorialBubble>().textString = Text("bubble_text", 0, 0, 0.2f, bubble, "Hold A, then D, to walk");
			bubble.AddComponent<ScaleToSize>();
			// Both activators target the one bubble. Walking toward +z, the player meets the show
			// trigger at z = 1.5 before the hide trigger at z = 5, which differs by bExitTrigger
			// and its own AudioSource.
			Trigger("tutorial_show", 1.5f, 2).AddComponent<GameObjectActivator>().targetObject = bubble;
			GameObject hide = Trigger("tutorial_hide", 5, 2);
			hide.AddComponent<AudioSource>().playOnAwake = false;
			hide.AddComponent<GameObjectActivator>().targetObject = bubble;
			hide.GetComponent<GameObjectActivator>().bExitTrigger = true;
			Shape("tree", -3, 2, 4, 0, 0, 0).AddComponent<Sway>().bRandomize = true;
			Shape("windmill", -3, 4, 10, 0, 0, 0).AddComponent<RotateTransform>().direction = new Vector3(1, 0, 0);
			Shape("cloud", -6, 7, 0, 0, 0, 0).AddComponent<MoveTransform>().direction = new Vector3(0, 0, 0.1f);
			GameObject balloon = Shape("balloon", -4, 3, 12, 0, 0, 0);
			balloon.AddComponent<Rigidbody>().mass = 50;
			balloon.AddComponent<ConstantForce>();
			balloon.AddComponent<RandomConstantForce>().forceDirection = new Vector3(0.1f, 1, 0);
			Shape("sign", -2, 1, 8, 0, 0, 0).AddComponent<MaterialFade>().bAutostart_FadeIn = true;
			// The barrel stands at z = 30, but its trigger box is moved to 30 - 23.5 = 6.5. Being
			// 2 deep, it spans z 5.5 to 7.5, past the hide trigger and before the flag at z = 9.
			// collider here is the box from Shape, since it was added before the SphereCollider.
			Barrel(30).collider.center = new Vector3(0, 0.5f, -23.5f);
			MakeFlag(9);
		}
		else if (kind == 1)
		{
			c.iTargetSteps = 12;
			c.iTargetSeconds = 25;
			// Two strips leave a gap from z = 3.4 to 5.6. The pedestal at z = 4.5 stands in it,
			// and its 2-unit box, centred at y = -1, has its top at y = 0.
			Ground(-6, 3.4f);
			Ground(5.6f, 20);
			GameObject pedestal = Shape("pedestal", 0, -1, 4.5f, 2, 2, 2);
			pedestal.transform.rotation = Quaternion.Euler(new Vector3(270, 90, 0));
			pedestal.AddComponent<Pedestal>();
			// This lift runs from y = 0 to 6 at x = -3, farther from the camera than the player's
			// plane. The gate lift at x = 0 runs from y = 1 to 4.
			MakeLift("lift_auto", -3, 0, 6, 3, true).fStartDelay = 1;
			MakeLift("lift_gate", 0, 1, 3, 4, false);
			// The slippery trigger is only 0.2 high and lies at z = 7.5, on the far ground strip.
			Trigger("slippery", 7.5f, 0.2f).AddComponent<SlipperyTrap>();
			MakeFlag(16);
		}
		else
		{
			c.iTargetSteps = 14;
			c.iTargetSeconds = 30;
			// Here the gap runs from z = 3 to 8, 5 units wide. The hook's lift runs from z = 2 to
			// 10 and so spans it.
			Ground(-6, 3);
			Ground(8, 20);
			// The curb spans z = 2.0 to 2.3 with its top at y = 0.5, at the near edge of the gap
			// and under the hook at z = 2.
			Shape("curb", 0, 0.25f, 2.15f, 3, 0.5f, 0.3f);
			GameObject hook = Obj("hook", 0, 3.6f, 2);
			SphereCollider grip = hook.AddComponent<SphereCollider>();
			grip.isTrigger = true;
			grip.radius = 0.6f;
			// This FixedJoint starts with no connectedBody.
			hook.AddComponent<FixedJoint>();
			hook.AddComponent<AudioSource>().playOnAwake = false;
			Lift lift = hook.AddComponent<Lift>();
			lift.bHook = true;
			lift.bUpDirection = false;
			lift.fStartDelay = 3;
			// Both markers are at y = 3.6, so the path runs only along z, from 2 to 10.
			lift.state1 = Shape("hook_start", 0, 3.6f, 2, 0, 0, 0).transform;
			lift.state2 = Shape("hook_end", 0, 3.6f, 10, 0, 0, 0).transform;
			MakeFlag(11);
		}
	}

	static GameObject Obj(string name, float x, float y, float z, GameObject parent = null)
	{
		// The parent is set before localPosition, so x, y and z are taken relative to the parent
		// when one is given.
		var go = new GameObject(name);
		go.transform.parent = parent?.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>A placeholder with a renderer and, when given a size, a box collider.</summary>
	static GameObject Shape(string name, float x, float y, float z, float sx, float sy, float sz, GameObject parent = null)
	{
		// Only sx decides whether a collider is added, so a positive sx with zero sy or sz gives a
		// flat box.
		GameObject go = Obj(name, x, y, z, parent);
		go.AddComponent<Renderer>();
		if (sx > 0) go.AddComponent<BoxCollider>().size = new Vector3(sx, sy, sz);
		return go;
	}

	static TextMesh Text(string name, float x, float y, float z, GameObject parent = null, string text = "")
	{
		// Shape gives the text a Renderer, which Program's report needs before it lists a
		// TextMesh. The default "" keeps the text out of the report.
		GameObject go = Shape(name, x, y, z, 0, 0, 0, parent);
		TextMesh mesh = go.AddComponent<TextMesh>();
		mesh.text = text;
		return mesh;
	}

	static GameObject Hidden(GameObject go)
	{
		// Only activeSelf is cleared; nothing is awakened again until SetActive(true).
		go.SetActive(false);
		return go;
	}

	/// <summary>A part of the player: on layer 2 (Ignore Raycast), so the feet's rays pass it by.</summary>
	static GameObject Body(string name, float x, float y, float z, float size, GameObject parent = null)
	{
		GameObject go = Obj(name, x, y, z, parent);
		go.layer = 2;
		// Gravity is off for every body part.
		go.AddComponent<Rigidbody>().useGravity = false;
		if (size > 0) go.AddComponent<BoxCollider>().size = new Vector3(size, size, size);
		return go;
	}

	static Transform Foot(string name, float x, float z, GameObject leg)
	{
		// Size 0 here, and the box is added by hand. At 0.3 x 0.3 x 0.6 with its centre 0.15 up,
		// its bottom lies at the foot's origin and it is longest along z, the walking axis.
		GameObject foot = Body(name, x, 0, z, 0);
		foot.tag = "Player";
		// Kinematic feet are moved only by scripts; the legs hang on them through the FixedJoint.
		foot.rigidbody.isKinematic = true;
		BoxCollider box = foot.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 0.15f, 0);
		box.size = new Vector3(0.3f, 0.3f, 0.6f);
		foot.AddComponent<FixedJoint>().connectedBody = leg.rigidbody;
		return foot.transform;
	}

	/// <summary>A screen button placed at a screen edge, with a touch collider on layer 9 tagged Left or Right.</summary>
	static GameObject ScreenButton(string name, bool left, string tag)
	{
		// Both buttons start at (8, 0.5, 7); TransformToEdgeOfScreen receives the side and offset.
		GameObject button = Shape(name, 8, 0.5f, 7, 0, 0, 0);
		TransformToEdgeOfScreen edge = button.AddComponent<TransformToEdgeOfScreen>();
		edge.bAlignToLeft = left;
		edge.fOffSet = 0.15f;
		// The touch collider is a child at the button's own position, only 0.1 deep along X.
		GameObject touch = Shape("touch", 0, 0, 0, 0.1f, 1, 1, button);
		touch.tag = tag;
		touch.layer = 9;
		return button;
	}

	/// <summary>
	/// The strip runs along z from 'from' to 'to', 3 wide and 1 thick with its top at y = 0.
	/// Ground(-6, 32) gives centre 13 and length 38. 'from' must be below 'to', or the size goes
	/// negative.
	/// </summary>
	static GameObject Ground(float from, float to) => Shape("ground", 0, -0.5f, (from + to) / 2, 3, 1, to - from);

	static GameObject Trigger(string name, float z, float height)
	{
		// Centred at half its height, the trigger rests on y = 0. It is 3 wide along X and 1 deep
		// along z.
		GameObject go = Shape(name, 0, height / 2, z, 3, height, 1);
		go.collider.isTrigger = true;
		return go;
	}

	static GameObject Sound(string name, float length)
	{
		GameObject go = Obj("audio_" + name, 0, 0, 0);
		go.AddComponent<AudioSource>().clip = new AudioClip(name, length);
		go.AddComponent<KillAudio>();
		// Callers store what Engine.Prefab returns, not the object built here.
		return Engine.Prefab(go);
	}

	static ParticleSystem Particle()
	{
		GameObject go = Obj("particle", 0, 0, 0);
		go.AddComponent<DestroyInTime>();
		// The ParticleSystem goes onto the result of Engine.Prefab, after the DestroyInTime
		// component.
		return Engine.Prefab(go).AddComponent<ParticleSystem>();
	}

	static GameObject Piece(GameObject go)
	{
		go.tag = "EndlessPiece";
		return Engine.Prefab(go);
	}

	static GameObject MakeFlag(float z)
	{
		// The trigger is 2 x 3 x 1 and centred at y = 1.5, so it covers y = 0 to 3 at the flag's
		// z.
		GameObject flag = Shape("flag", 0, 1.5f, z, 2, 3, 1);
		flag.collider.isTrigger = true;
		flag.AddComponent<AudioSource>().playOnAwake = false;
		flag.AddComponent<Animation>();
		Flag f = flag.AddComponent<Flag>();
		f.flagCloth = Shape("cloth", 0, 1, 0, 0, 0, 0, flag);
		f.audio_Drumroll = Sound("drumroll", 1);
		f.checkPointText = Text("checkpoint", 0, 2, 0, flag);
		f.secondsAddText = Text("seconds_added", 0, 2.5f, 0, flag, "+30");
		// The text is made with "+30" and then hidden; the checkpoint text starts empty.
		Hidden(f.secondsAddText.gameObject);
		f.confetti = Obj("confetti", 0, 2, 0, flag).AddComponent<ParticleSystem>();
		return flag;
	}

	/// <summary>A lift with its two markers, moving along Y from y to top.</summary>
	static Lift MakeLift(string name, float x, float y, float z, float top, bool autostart)
	{
		// The lift body starts at its low marker's position.
		GameObject go = Shape(name, x, y, z, 3, 2, 1);
		go.collider.isTrigger = true;
		Lift lift = go.AddComponent<Lift>();
		lift.bAutostart = autostart;
		lift.state1 = Shape(name + "_low", x, y, z, 0, 0, 0).transform;
		lift.state2 = Shape(name + "_high", x, top, z, 0, 0, 0).transform;
		return lift;
	}

	/// <summary>A lethal barrel that starts rolling when the player enters its trigger.</summary>
	static GameObject Barrel(float z)
	{
		GameObject barrel = Shape("barrel", 0, 0.6f, z, 3, 3, 2);
		// Layer 2, as for the player's parts, so the feet's rays pass the barrel too.
		barrel.layer = 2;
		barrel.collider.isTrigger = true;
		// The trigger box sits 3 units toward -z, on the side the player comes from. The
		// SphereCollider is added after it, so collider still returns the box.
		barrel.collider.center = new Vector3(0, 0.5f, -3);
		barrel.AddComponent<SphereCollider>();
		barrel.AddComponent<Rigidbody>().useGravity = false;
		barrel.AddComponent<AudioSource>().playOnAwake = false;
		barrel.AddComponent<RollingObject>();
		barrel.AddComponent<LethalObject>().particleImpact = Particle();
		return barrel;
	}
}
