/*
 * Drives a two-legged character across a level: alternating foot presses walk it, a dragged hand
 * can hook onto joints to hang, and a quick second press jumps. Each frame Update refreshes the
 * timer text, then runs ControlBindings (input), FeetTranslation (moves or hangs the feet),
 * CheckGround (ground heights, landings, obstacles) and CheckState (leg spread, endless looping)
 * in that order. The shared flags bMoveLeftLeg, bMoveRightLeg, their Up variants, bJumping,
 * bHooked and bDead decide which actions are allowed, and a landing clears them and counts a step.
 * Finishing a level awards stars saved in PlayerPrefs under the scene name, while death snaps the
 * body apart and shows a retry message. Endless mode replaces the targets with a countdown and
 * rebuilds random pieces each time the pelvis passes fLoopDistance.
 */
using UnityEngine;
using System.Collections;

public class Controller : MonoBehaviour {
	private const float fTorsoTrans = 1.7f;
	/// <summary>
	/// Units per second that a held foot rises in FeetTranslation. fFootLowerSpeed is the rate a
	/// released foot drops back toward its ground height.
	/// </summary>
	private const float fFootRaiseSpeed = 5.0f;
	private const float fFootLowerSpeed = 10.0f;
	
	public Transform foot_l;
	public Transform foot_r;
	public Transform torso;
	public Transform hand_r;
	public GameObject handConstraint;
	public GameObject pelvisConstraint;
	public Material playerMat;
	
	public GameObject ctrl_but_left;
	public GameObject ctrl_but_right;
	
	public GameObject level_complete;
	public GameObject mask1;
	public GameObject mask2;
	public GameObject mask3;
	
	public GameObject fail_buttons;
	
	public GameObject ctrl_but_steps;
	public GameObject ctrl_but_time;
	
	public GameObject audio_footstep;
	public GameObject audio_footraise;
	public GameObject audio_gasp;
	public GameObject audio_failure;
	public GameObject audio_snap;
	public GameObject audio_jump;
	public GameObject audio_starget;
	/// <summary>
	/// Set in Start when a star was earned on an earlier attempt. The HUD then shows a plain count
	/// without its target and never turns red for that target.
	/// </summary>
	private bool bStepsDone = false;
	private bool bTimeDone = false;
	
	public GameObject particle_snap;
	public GameObject fail;
	
	/// <summary>
	/// The plain flags mean a foot is travelling forward. The Up flags mean it is still rising
	/// because its key or button is held. A foot stays in motion until CheckGround finds it back at
	/// ground height.
	/// </summary>
	private bool bMoveLeftLeg;
	private bool bMoveRightLeg;
	private bool bMoveLeftLegUp;
	private bool bMoveRightLegUp;
	private bool bHandInUse;
	
	/// <summary>
	/// Measured when a step starts and used to scale the forward speed, so a foot that starts
	/// farther from the other one covers the gap faster.
	/// </summary>
	private float fDistanceBetweenLegs = 1f;
	private float fDragTime = 0f;
	/// <summary>
	/// Holds elapsed seconds in level mode and remaining seconds in endless mode.
	/// LevelCompleteDelay compares it against iTargetSeconds.
	/// </summary>
	private float fCurrentTime = 10f;
	/// <summary>
	/// Per-step speed multiplier. It is reset to 1 when a step starts and on every landing, and
	/// grows by fFootTransIncrement per second while a foot moves. A new step needs it to be
	/// exactly 1, so no step can start until the previous foot has landed.
	/// </summary>
	private float fFootTrans = 1;
	private float fFootTransIncrement = 6f;
	
	/// <summary>
	/// Ground height under each foot from the latest downward ray in CheckGround. Feet are clamped
	/// so they never sit below it.
	/// </summary>
	private float fLeftFootGroundY;
	private float fRightFootGroundY;
	
	public TextMesh go;
	public TextMesh time;
	public TextMesh steps;
	public int iTargetSteps = 10;
	public int iTargetSeconds = 20;
	
	public bool bDead;
	public bool bDanger;
	public bool bHooked;
	public bool bGasp;
	private bool bJumping;
	
	/// <summary>
	/// Recomputed every frame while hooked by a ray under the right foot. If it is false when the
	/// hand is released, the character dies.
	/// </summary>
	private bool bSafeHangLand = true;
	private int iCurrentSteps = 0;
	
	/// <summary>
	/// Joint passed to HandHooked. FeetTranslation connects it to the hand body each frame while
	/// hooked, and the release code disconnects it.
	/// </summary>
	private FixedJoint hangingTarget;
	
	public bool bEndlessMode;
	/// <summary>
	/// Once the pelvis z passes this value in endless mode, CheckState shifts the body back by this
	/// distance and rebuilds the pieces.
	/// </summary>
	public float fLoopDistance = 10.0f;
	private float fRandomEventDistance = 15.0f;
	private float fRandomEvent;
	
	//Endless Mode
	public GameObject Tile;
	public GameObject Pedestal;
	public GameObject Flag;
	public GameObject Barrel;
	public GameObject Sandbag;
	
	void Start () {
		// In level mode, a star already earned for steps or time dims that HUD icon and its child
		// to half alpha and switches the counter to its plain form.
		if(!bEndlessMode)
		{
		//Level Modifications
		if(PlayerPrefs.GetInt(Application.loadedLevelName + "_star_steps") == 1)
		{
			ctrl_but_steps.renderer.material.SetColor("_Color",new Color(ctrl_but_steps.renderer.material.color.r,ctrl_but_steps.renderer.material.color.g,ctrl_but_steps.renderer.material.color.b,0.5f));
			ctrl_but_steps.transform.GetChild(0).renderer.material.SetColor("_Color",new Color(0.7f,0.7f,0.7f,0.5f));
			bStepsDone = true;
			
		}
		
		if(PlayerPrefs.GetInt(Application.loadedLevelName + "_star_time") == 1)
		{
			
			ctrl_but_time.renderer.material.SetColor("_Color",new Color(ctrl_but_time.renderer.material.color.r,ctrl_but_time.renderer.material.color.g,ctrl_but_time.renderer.material.color.b,0.5f));
			ctrl_but_time.transform.GetChild(0).renderer.material.SetColor("_Color",new Color(0.7f,0.7f,0.7f,0.5f));
			bTimeDone = true;
		}
		
		// For example, "0 / 10" is shown until the steps star has been earned; after that only "0"
		// is shown.
		if(bStepsDone == false)
		{
			steps.text = iCurrentSteps + " / " + iTargetSteps;
		}else
		{
			steps.text = iCurrentSteps + "";
		}
		}else
		{
			steps.text = iCurrentSteps +"";
		}
		
		// Recording starts only where it is supported. EndRecording stops it on death or on level
		// completion.
		if(Everyplay.IsSupported() && Everyplay.IsRecordingSupported())
		{
			Everyplay.StartRecording();
		}
		
		go.renderer.enabled = false;
		playerMat.SetColor("_Color",Color.white);
		
		// The hand constraint stays hidden until ControlBindings starts a drag on the hand.
		handConstraint.SetActive(false);
		// Run once here so the ground heights are measured before the first FeetTranslation lowers
		// feet toward them.
		CheckGround();
		
		if(bEndlessMode)
		{
			Generate_Level();
		}
	}
	
	public void HideHUD()
	{
		steps.renderer.enabled = false;
		time.renderer.enabled = false;
	}
	
	void EndRecording()
	{
		if(Everyplay.IsSupported() && Everyplay.IsRecordingSupported())
		{
			Everyplay.StopRecording();
		}
	}
	
	//player left foot movement (for screen buttons)
	public void LeftFoot() {
		
		// Shifts the button texture by half while the button is held. LowerLegLeft shifts it back
		// to zero.
		ctrl_but_left.renderer.material.SetTextureOffset("_MainTex", new Vector2(0.5f,0.0f));
		
		// ControlBindings calls this every frame that A is held; this guard ignores those repeats
		// while a step is running. The else branch turns a press of this foot while the right foot
		// has only just started into a jump. fFootTrans grows 6 per second from 1, so the window
		// (below 1.5) lasts about 0.083 s.
		if(!bMoveLeftLeg && !bMoveRightLeg && !bHandInUse && !bHooked && !bDead && !bJumping && fFootTrans == 1f)
			{
				Instantiate(audio_footraise,foot_l.position,transform.rotation);
				fDistanceBetweenLegs = Vector3.Distance(foot_l.position,foot_r.position);
				
				bMoveLeftLeg = true;
				bMoveLeftLegUp = true;
				
				fFootTrans = 1f;
			}else if (bMoveRightLeg == true && fFootTrans < 1.5f)
			{
				Jump();
			}
	}
	
	//player right foot movement (for screen buttons)
	public void RightFoot() {
		// Mirror of LeftFoot, with the feet swapped.
		ctrl_but_right.renderer.material.SetTextureOffset("_MainTex", new Vector2(0.5f,0.0f));
		
		if(!bMoveLeftLeg && !bMoveRightLeg && !bHandInUse && !bHooked && !bDead && !bJumping && fFootTrans == 1f)
			{
				Instantiate(audio_footraise,foot_r.position,transform.rotation);
				
				fDistanceBetweenLegs = Vector3.Distance(foot_l.position,foot_r.position);
				
				bMoveRightLeg = true;
				bMoveRightLegUp = true;
			
				fFootTrans = 1f;
			}else if (bMoveLeftLeg == true && fFootTrans < 1.5f)
			{
				Jump();
			}
	}
	
	/// <summary>
	/// Cancels any step, pushes the hand and pelvis upward, and lets both feet be moved by physics.
	/// It pushes the body jointed to the right foot forward and the one jointed to the left foot
	/// back, then starts JumpDuration.
	/// </summary>
	public void Jump()
	{
		if(!bJumping && !bHooked && !bDead)
		{
			bMoveLeftLeg = false;
			bMoveRightLeg = false;
			bMoveLeftLegUp = false;
			bMoveRightLegUp = false;
			
			Instantiate(audio_jump,transform.position,transform.rotation);
		
			hand_r.rigidbody.AddForce(Vector3.up*35f,ForceMode.Impulse);
			
			pelvisConstraint.rigidbody.AddForce(Vector3.up*50f,ForceMode.Impulse);
			// Locks the pelvis to vertical motion in the air. The grounded handlers restore the
			// lock to X only, so forward motion works again after landing.
			pelvisConstraint.rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ ;
			
			foot_r.rigidbody.isKinematic = false;
			foot_l.rigidbody.isKinematic = false;
			
			foot_r.GetComponent<FixedJoint>().connectedBody.gameObject.rigidbody.AddForce(Vector3.forward*30f,ForceMode.Impulse);
			foot_l.GetComponent<FixedJoint>().connectedBody.gameObject.rigidbody.AddForce(-Vector3.forward*30f,ForceMode.Impulse);
			
			StartCoroutine("JumpDuration");
		}
	}
	
	/// <summary>
	/// StartCoroutine runs this up to its first yield immediately, so bJumping is set before Jump
	/// returns. After 0.5 s both move flags are set so CheckGround can detect the landing, and the
	/// grounded handlers then end the jump.
	/// </summary>
	IEnumerator JumpDuration() {
		bJumping = true;
		yield return new WaitForSeconds(0.5f);
		bMoveLeftLeg = true;
		bMoveRightLeg = true;
		
	}
	
	/// <summary>
	/// Counts a step only if this foot was moving; clearing the flags stops the same landing from
	/// counting twice. After a jump, the first foot to land restores the kinematic feet. The other
	/// foot still has its move flag set, so it adds its own step when it lands.
	/// </summary>
	void LeftGrounded()
	{
		if(bMoveLeftLeg == true || bMoveLeftLegUp == true)
		{
			AddStep();
			bMoveLeftLeg = false;
			bMoveLeftLegUp = false;
			fFootTrans = 1f;
			
			if(bJumping == true)
			{
				bJumping = false;
				
				foot_l.rigidbody.isKinematic = true;
				foot_r.rigidbody.isKinematic = true;

				pelvisConstraint.rigidbody.constraints = RigidbodyConstraints.FreezePositionX ;
			}
			
			Instantiate(audio_footstep,foot_l.position,transform.rotation);
		}
	}
	
	void RightGrounded()
	{
		if(bMoveRightLeg == true || bMoveRightLegUp == true)
		{
			AddStep();
			bMoveRightLeg = false;
			bMoveRightLegUp = false;
			fFootTrans = 1f;
			
			if(bJumping == true)
			{
				bJumping = false;
				
				foot_r.rigidbody.isKinematic = true;
				foot_l.rigidbody.isKinematic = true;

				pelvisConstraint.rigidbody.constraints = RigidbodyConstraints.FreezePositionX;	
			}
			
			Instantiate(audio_footstep,foot_r.position,transform.rotation);
		}
	}
	
	/// <summary>
	/// In level mode the counter turns red once it passes the target, unless the steps star is
	/// already owned. For example, with a target of 10, the eleventh step turns it red.
	/// </summary>
	void AddStep()
	{
		iCurrentSteps++;
		if(bEndlessMode == false)
		{
			if(iCurrentSteps > iTargetSteps && bStepsDone == false)
			{
				steps.renderer.material.SetColor("_Color",new Color(1f,0f,0f,0.5f));
			}
			
			if(bStepsDone == false)
			{
				steps.text = iCurrentSteps + " / " + iTargetSteps;
			}else
			{
				steps.text = iCurrentSteps + "";
			}
		}else
		{
			steps.text = iCurrentSteps + "";
		}
	}
	
	/// <summary>
	/// The first joint reported is kept until the hand is released, where bHooked is cleared.
	/// </summary>
	public void HandHooked(FixedJoint targetJoint)
	{
	if(bHooked == false)
		{
			hangingTarget = targetJoint;
			bHooked = true;
		}
	}
	
	//screen buttons only
	public void LowerLegLeft()
	{
		ctrl_but_left.renderer.material.SetTextureOffset("_MainTex", new Vector2(0,0));
		
		if(bMoveLeftLeg == true)
		{
			bMoveLeftLegUp = false;
		}
	}
	
	public void LowerLegRight()
	{
		ctrl_but_right.renderer.material.SetTextureOffset("_MainTex", new Vector2(0,0));
		
		if(bMoveRightLeg == true)
		{
			bMoveRightLegUp = false;
		}
	}
	
	/// <summary>
	/// The downward rays start 2 units above each foot, so a foot that has sunk slightly still
	/// finds the surface. If a ray hits nothing, the previous height is kept.
	/// </summary>
	void CheckGround()
	{
		Ray feet = new Ray(new Vector3(foot_l.position.x,foot_l.position.y+2,foot_l.position.z),Vector3.down);
		RaycastHit hit;
		
		if(Physics.Raycast(feet,out hit))
		{
			fLeftFootGroundY = hit.point.y;
		}
		
		feet = new Ray(new Vector3(foot_r.position.x,foot_r.position.y+2,foot_r.position.z),Vector3.down);
		
		if(Physics.Raycast(feet,out hit))
		{
			fRightFootGroundY = hit.point.y;
		}
		
		// A forward ray 0.25 units above each foot and 0.3 units long kills the character on any
		// hit, unless it is hanging.
		Ray footcheck = new Ray(new Vector3(foot_r.position.x,foot_r.position.y+0.25f,foot_r.position.z),Vector3.forward);
		
		if(Physics.Raycast(footcheck,0.3f) && !bHooked)
		{
			Death();
		}
		
		footcheck = new Ray(new Vector3(foot_l.position.x,foot_l.position.y+0.25f,foot_l.position.z),Vector3.forward);

		if(Physics.Raycast(footcheck,0.3f) && !bHooked)
		{
			Death();
		}
		
		// The landing test runs before the clamp below, so a foot that moved under the surface
		// this frame still counts as landed and is then snapped up.
		if(foot_l.position.y <= fLeftFootGroundY && bMoveLeftLeg == true)
		{
			LeftGrounded();
		}
		
		if(foot_r.position.y <= fRightFootGroundY && bMoveRightLeg == true)
		{
			RightGrounded();
		}
		
		// Keeps each foot between its ground height and 100 in y, and between -4.5 and 1000 in z.
		foot_r.position = new Vector3(foot_r.position.x,Mathf.Clamp(foot_r.position.y,fRightFootGroundY,100f),Mathf.Clamp(foot_r.position.z,-4.5f,1000));
		
		foot_l.position = new Vector3(foot_l.position.x,Mathf.Clamp(foot_l.position.y,fLeftFootGroundY,100f),Mathf.Clamp(foot_l.position.z,-4.5f,1000));
	}
	
	void ControlBindings ()
	{	//---Touch controls
		// Dragging and releasing the hand are only handled while no foot is moving and the
		// character is neither jumping nor dead.
		if(!bJumping && !bMoveLeftLeg && !bMoveLeftLegUp && !bMoveRightLeg && !bMoveRightLegUp && !bDead)
		{
			//Dragging right hand
			if(Input.GetMouseButton(0))
			{
				// The mask limits the pointer ray to colliders on layer 9, and only a hit tagged
				// "Hand" starts or continues a drag.
				int layerMask = 1 << 9;
	
				Ray mousePos = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				
					if(Physics.Raycast(mousePos, out hit, Mathf.Infinity, layerMask))
					{
					
						if(hit.collider.tag != "Untagged")
						{
							if(hit.collider.tag == "Hand")
							{
								fDragTime += Time.deltaTime;
								
								// On the first frame of a drag, the constraint appears at the
								// hand's current position. bHandInUse then blocks new steps until
								// release.
								if(handConstraint.activeSelf == false)
								{
									handConstraint.SetActive(true);
									handConstraint.transform.position = hand_r.position;
									hand_r.tag = "HandJoint";
									bHandInUse = true;
								}
								
								handConstraint.transform.position = hit.point;
								// Keeps the drag target within 2.5 units above and ahead of the
								// pelvis. For example, with the pelvis at y 1, z 5 and a hit at y
								// 6, z 3, the target becomes y 3.5, z 5.
								handConstraint.transform.position = new Vector3(handConstraint.transform.position.x, Mathf.Clamp(handConstraint.transform.position.y,pelvisConstraint.transform.position.y, pelvisConstraint.transform.position.y + 2.5f), Mathf.Clamp(handConstraint.transform.position.z,pelvisConstraint.transform.position.z, pelvisConstraint.transform.position.z + 2.5f));
							}
						}		
					}
			}
			
			//Releasing right hand
			if(Input.GetMouseButtonUp(0))
			{
				// Release undoes the hanging setup from FeetTranslation. The feet become kinematic
				// again without gravity, their rotation is zeroed, and the joint is disconnected.
				// A release over an unsafe spot then kills the character.
				if(handConstraint.activeSelf == true)
				{
					bHandInUse = false;
					
					if(hangingTarget && bHooked)
					{
						hangingTarget.gameObject.audio.Play();
					}
					
					handConstraint.transform.position = hand_r.position;
					handConstraint.SetActive(false);
					
					foot_l.gameObject.GetComponent<Rigidbody>().isKinematic = true;
					foot_l.gameObject.GetComponent<Rigidbody>().useGravity = false;
					foot_r.gameObject.GetComponent<Rigidbody>().isKinematic = true;
					foot_r.gameObject.GetComponent<Rigidbody>().useGravity = false;

					foot_l.eulerAngles = new Vector3(0,0,0);
					foot_r.eulerAngles = new Vector3(0,0,0);
					
					if(hangingTarget)
					{
						hangingTarget.connectedBody = null;
					}
					
					hand_r.tag = "Untagged";
					bHooked = false;
					
					fDragTime = 0;
					if(bSafeHangLand == false)
					{
						Death();
					}
				}	
			}
		}
		
		//Input movement-----------
		
		//"A" button left foot
		if(Input.GetKey(KeyCode.A))
		{
			LeftFoot();
		}else if(Input.GetKeyUp(KeyCode.A))
		{
			LowerLegLeft();
		}
		
		//"D" button rightfoot
		if(Input.GetKey(KeyCode.D))
		{
			RightFoot();
		}else if(Input.GetKeyUp(KeyCode.D))
		{
			LowerLegRight();
		}
		
		//"W" button jump
		if(Input.GetKeyDown(KeyCode.W))
		{
			Jump();
		}
		
		//"O" button level complete (TESTING)
		if(Input.GetKeyDown(KeyCode.O))
		{
			bDead = true;
			GameObject.FindWithTag("Curtain").GetComponent<Curtain>().PullDown();
			LevelComplete();
		}
		
		//"U" button delete all saved data (TESTING)
		if(Input.GetKeyDown(KeyCode.U))
		{
			PlayerPrefs.DeleteAll();
		}
		
		//"L" button add 100 medals (TESTING)
		if(Input.GetKeyDown(KeyCode.L))
		{
			PlayerPrefs.SetInt("total_medals",100);
		}
	}
	
	/// <summary>
	/// Forward speed per second is fFootTrans times the leg gap. For example, with a gap of 1.2 and
	/// fFootTrans at 1.6, the foot moves 1.92 units per second. Both moving feet add to fFootTrans,
	/// so it grows twice as fast when both move.
	/// </summary>
	void FeetTranslation()
	{
		if(bHooked == false)
		{
			if(!bDead && !bJumping)
			{
				if(bMoveLeftLeg == true)
				{
					fFootTrans += fFootTransIncrement * Time.deltaTime;
					foot_l.Translate(Vector3.forward*(fFootTrans*fDistanceBetweenLegs)*Time.deltaTime);
					
					if(bMoveLeftLegUp == true)
					{
						foot_l.Translate(Vector3.up*fFootRaiseSpeed*Time.deltaTime);
					}
					
				}
				
				if(bMoveRightLeg == true)
				{
					fFootTrans += fFootTransIncrement * Time.deltaTime;
					foot_r.Translate(Vector3.forward*(fFootTrans*fDistanceBetweenLegs)*Time.deltaTime);
					
					if(bMoveRightLegUp == true)
					{
						foot_r.Translate(Vector3.up*fFootRaiseSpeed*Time.deltaTime);
					}
					
				}
				
			}
			
		}else
		{
			// While hooked, the feet hang under gravity, are lined up with the pelvis in z, and
			// the target joint is reconnected to the hand every frame.
			foot_l.gameObject.GetComponent<Rigidbody>().isKinematic = false;
			foot_l.gameObject.GetComponent<Rigidbody>().useGravity = true;
			foot_r.gameObject.GetComponent<Rigidbody>().isKinematic = false;
			foot_r.gameObject.GetComponent<Rigidbody>().useGravity = true;
			foot_r.position = new Vector3(foot_r.position.x,foot_r.position.y,pelvisConstraint.transform.position.z);
			foot_l.position = new Vector3(foot_l.position.x,foot_l.position.y,pelvisConstraint.transform.position.z);
			hangingTarget.connectedBody = hand_r.GetComponent<Rigidbody>();
			
			Ray feet = new Ray(new Vector3(foot_r.position.x,foot_r.position.y+0.2f,foot_r.position.z),-Vector3.up);
			
			// A hit within 3 units below the right foot marks the hang as safe to release.
			if(Physics.Raycast(feet,3))
			{
				bSafeHangLand = true;
			}else
			{
				bSafeHangLand = false;
			}
			
		}
		
		// Lowering runs whether or not the character is hooked, for any foot that is not rising
		// and is above its ground height.
		if(bMoveRightLegUp == false)
		{
			if(foot_r.position.y > fRightFootGroundY)
			{
				foot_r.Translate(-Vector3.up*fFootLowerSpeed*Time.deltaTime);
			}
		}
		
		if(bMoveLeftLegUp == false)
		{
			if(foot_l.position.y > fLeftFootGroundY)
			{
				foot_l.Translate(-Vector3.up*fFootLowerSpeed*Time.deltaTime);
			}
		}
		
		// Keeps the torso at the pelvis depth so the body cannot drift in z.
		torso.position = new Vector3(torso.position.x, torso.position.y, pelvisConstraint.transform.position.z);
	}
	
	void Update () {
		// Destroy takes effect at the end of the frame, so a death midway through still finishes
		// this frame. This check stops later frames once the feet or torso are gone.
		if(torso && foot_l && foot_r)
		{
			if(time && !bDead)
			{
			// Level mode counts up from scene load; endless mode counts down from iTargetSeconds
			// and kills the character at zero. The format shows minutes and seconds, so 75.4 s
			// reads "01:15".
			if(bEndlessMode == false)
			{
				fCurrentTime = Time.timeSinceLevelLoad;
				
				if(fCurrentTime > iTargetSeconds && bTimeDone == false)
				{
					time.renderer.material.SetColor("_Color",new Color(1f,0f,0f,0.5f));
				}
				
				if(bTimeDone == false)
				{
					time.text = System.TimeSpan.FromSeconds(fCurrentTime).ToString("mm\\:ss") + " / " + System.TimeSpan.FromSeconds(iTargetSeconds).ToString("mm\\:ss");	
				}else
				{
					time.text = System.TimeSpan.FromSeconds(fCurrentTime).ToString("mm\\:ss");	
				}
			}else
			{
				fCurrentTime = iTargetSeconds - Time.timeSinceLevelLoad;
				
				if(fCurrentTime <= 0)
				{
					time.renderer.material.SetColor("_Color",Color.red);
					fCurrentTime = 0;
					Death();
				}
				time.text = System.TimeSpan.FromSeconds(fCurrentTime).ToString("mm\\:ss");
			}
			}

			// The order matters. Input sets flags before the feet move, the ground check sees this
			// frame's positions, and the state check uses the final positions.
			ControlBindings();
			FeetTranslation();
			CheckGround();
			CheckState();
		}
	}
	
	void CheckState()
	{
		
		// For example, feet 3.5 apart put the character in danger, and 4.5 apart kill it.
		float fLegDistance = Vector3.Distance(foot_l.position,foot_r.position);

		if(fLegDistance > 3.2f&& bDead == false)
		{
			State_Danger();
			
			// The gasp plays once per danger spell, because State_Normal clears bGasp.
			if(bGasp == false)
			{
				bGasp = true;
				Instantiate(audio_gasp,transform.position,transform.rotation);
			}
		}else
		{
			State_Normal();
		}
		
		if(fLegDistance > 4.3f && !bDead)
		{
			Death();
		}
		
		if(bEndlessMode)
		{
			// Subtracts fLoopDistance from the z of the pelvis, both feet and the torso, so the
			// pose is unchanged. For example, with 10, a pelvis at 10.2 moves to 0.2, and then the
			// pieces are rebuilt.
			if(pelvisConstraint.transform.position.z > fLoopDistance)
			{
				pelvisConstraint.transform.position = new Vector3(pelvisConstraint.transform.position.x, pelvisConstraint.transform.position.y, pelvisConstraint.transform.position.z - fLoopDistance);
				foot_l.transform.position = new Vector3(foot_l.transform.position.x, foot_l.transform.position.y, foot_l.transform.position.z - fLoopDistance);
				foot_r.transform.position = new Vector3(foot_r.transform.position.x, foot_r.transform.position.y, foot_r.transform.position.z - fLoopDistance);
				torso.transform.position = new Vector3(torso.transform.position.x, torso.transform.position.y, torso.transform.position.z - fLoopDistance);
				Generate_Level();
			}
			
			if(pelvisConstraint.transform.position.z > fRandomEvent)
			{
				fRandomEventDistance = pelvisConstraint.transform.position.z+fRandomEventDistance;
				
				
			}
		}
	}
	
	/// <summary>
	/// Clears everything tagged "EndlessPiece" and lays out a fresh course ahead of the player,
	/// including a flag at z 14 marked for endless mode.
	/// </summary>
	void Generate_Level() {
		
		Quaternion pieceRotation = new Quaternion();
		
		float fTileSpawnDist = 15f;
		float fTileHeight = 0f;
		
		//delete all tiles
		GameObject[] tile_All = GameObject.FindGameObjectsWithTag("EndlessPiece");
		foreach(GameObject tile in tile_All)
		{
			Destroy(tile);
		}
		
		
		pieceRotation.eulerAngles = new Vector3(270f,90f,0);
		
		fRandomEvent = fRandomEventDistance;
		
		GameObject FlagStart = Instantiate(Flag,new Vector3(-3.5f,0,14f),pieceRotation) as GameObject;
		FlagStart.GetComponent<Flag>().bEndlessMode = true;
	
		// Five sandbags hang at height 17: the first between z 5 and 20, each next one 20 to 30
		// further.
		float fSandBagDist = Random.Range(5f, 20f);
		
		for(int y = 0; y < 5; y++){
		Instantiate(Sandbag, new Vector3(0, 17, fSandBagDist), pieceRotation);
		fSandBagDist += Random.Range(20f, 30f);
		
		}
		
		// Twelve pieces start at z 15. The first four may be raised to 0.7, and the first five may
		// be pedestals. A tile advances z by 10 and a pedestal by 3, and among the first four each
		// gap may grow by 1.7. For example, a pedestal at 15 with the longer gap puts the next
		// piece at 19.7.
		for(int i = 0; i < 12; i++)
		{
			Random.seed = Random.Range(0,256);
			int iRandHeight = Random.Range(0, 2);
			
			if(i < 4){
				if(iRandHeight == 0){
				fTileHeight = 0.7f;
				}else{
				fTileHeight = 0;
				}
			}else{
				fTileHeight = 0;
			}
			
			bool bPedestal = false;
			
			if(i < 5){
				if(Random.Range(0, 2) == 1){
					bPedestal = true;
				}
			}
			
			
			if(bPedestal){
				Instantiate(Pedestal,new Vector3(-1.5f,fTileHeight,fTileSpawnDist),pieceRotation);
			}else{
				Instantiate(Tile,new Vector3(-2.533213f,fTileHeight,fTileSpawnDist),pieceRotation);
			}
						
			
			if(i < 4){
				
					iRandHeight = Random.Range(0, 2);
				
				if(!bPedestal){
				if(iRandHeight == 0){
				fTileSpawnDist += 11.7f;
				}else{
				fTileSpawnDist += 10f;
				}}else{
					if(iRandHeight == 0){
				fTileSpawnDist += 4.7f;
				}else{
				fTileSpawnDist += 3f;
				}
				}
				
			}else{
				if(!bPedestal){
				fTileSpawnDist += 10f;
				}else{
					fTileSpawnDist += 3f;
				}
			}
			
		}
	}
	
	void State_Normal()
	{
		// Acts only on the change out of danger. It stops the flicker loop, restores white and
		// allows the next gasp.
		if(bDanger == true)
		{
			bGasp = false;
			bDanger = false;
			playerMat.SetColor("_Color", Color.white);
			StopCoroutine("Danger_Flicker");
		}
	}
	
	void State_Danger()
	{
		if(bDanger == false)
		{
			bDanger = true;
			StartCoroutine("Danger_Flicker");
		}
	}
	
	/// <summary>
	/// Each call runs one red-then-white cycle and restarts itself while bDanger holds. CheckState
	/// starts it before setting bGasp, so the first cycle lasts 0.3 s per colour and later cycles
	/// 0.1 s.
	/// </summary>
	IEnumerator Danger_Flicker()
	{
		float fFlickerSpeed = 0.3f;
		
		if(bGasp)
		{
			fFlickerSpeed = 0.1f;
		}
		
		playerMat.SetColor("_Color", new Color(0.8f,0.3f,0.3f,1f));
		yield return new WaitForSeconds(fFlickerSpeed);
		playerMat.SetColor("_Color", Color.white);
		yield return new WaitForSeconds(fFlickerSpeed);
		
		if(bDanger)
		{
			StartCoroutine("Danger_Flicker");
		}
	}
	
	public void LevelComplete()
	{
		//Destroy Pause Button
		Destroy(GameObject.Find("button_pause_pause"));
		
		//Controller buttons fade out
		ctrl_but_left.renderer.enabled = false;
		// Disabling the child colliders stops taps on the foot buttons from registering.
		ctrl_but_right.renderer.enabled = false;
		ctrl_but_left.transform.GetChild(0).collider.enabled = false;
		ctrl_but_right.transform.GetChild(0).collider.enabled = false;
		
		//GO! text fade in
		go.renderer.enabled = true;
		go.gameObject.AddComponent<MaterialFade>();
		// The MaterialFade component is added here before it is used, so the object needs none
		// beforehand.
		go.gameObject.GetComponent<MaterialFade>().FadeIn(8f,go.renderer.material.color);
		
		//Level Complete
		level_complete.SetActive(true);
		
		StartCoroutine("LevelCompleteDelay");
	}
	
	/// <summary>
	/// Earned stars are kept in three PlayerPrefs keys per level, and each new star adds one to
	/// "total_medals". For example, on a first clear with 9 of 10 steps in 18 of 20 seconds: the
	/// clear star shows mask2, the steps star shows mask1, the time star then shows mask3, three
	/// medals are added and "_stars" becomes 3.
	/// </summary>
	IEnumerator LevelCompleteDelay()
	{
		//Star holder
		int iStarsGot = 1;
		bool bGotSteps = false; //used for false positive
		
		//Load data
		if(PlayerPrefs.GetInt(Application.loadedLevelName + "_stars") != 0)
		{
			iStarsGot = PlayerPrefs.GetInt(Application.loadedLevelName + "_stars");
		}
		
		//Show stars obtained in previous attempts
		if(PlayerPrefs.GetInt(Application.loadedLevelName + "_stars") > 0)
		{
			mask2.SetActive(true);
		}
		
		if(PlayerPrefs.GetInt(Application.loadedLevelName + "_stars") > 1)
		{
			mask1.SetActive(true);
		}
		
		if(PlayerPrefs.GetInt(Application.loadedLevelName + "_stars") > 2)
		{
			mask3.SetActive(true);
		}
		
		yield return new WaitForSeconds(1.5f);
		
		EndRecording();
		
		//Always give a star
		if(PlayerPrefs.GetInt(Application.loadedLevelName + "_stars") == 0)
		{
			PlayerPrefs.SetInt("total_medals",PlayerPrefs.GetInt("total_medals") + 1);
			mask2.SetActive(true);
			Instantiate(audio_starget,transform.position,transform.rotation);
		}
		
		//Steps or Seconds
		if(PlayerPrefs.GetInt(Application.loadedLevelName + "_star_steps") != 1) //has not got steps target
		{
			// The time star is only checked here when the steps target was missed. When steps are
			// met, the time check comes later, after another 0.25 s.
			if(iCurrentSteps <= iTargetSteps)
			{
				yield return new WaitForSeconds(0.25f);
				
				//reach steps target
				PlayerPrefs.SetInt("total_medals",PlayerPrefs.GetInt("total_medals") + 1);
				bGotSteps = true;
				
				//if time target is not done, show steps target
				if(PlayerPrefs.GetInt(Application.loadedLevelName + "_star_time") == 1)
				{
					mask3.SetActive(true);
				}else
				{
					mask1.SetActive(true);
				}
				
				iStarsGot++;
				Instantiate(audio_starget,transform.position,transform.rotation);
				
				//save info
				PlayerPrefs.SetInt(Application.loadedLevelName + "_star_steps",1);
				
			}else if(fCurrentTime <= iTargetSeconds && PlayerPrefs.GetInt(Application.loadedLevelName + "_star_time") != 1)
			{
				
				yield return new WaitForSeconds(0.25f);
				
				//reach seconds target after failing step target
				PlayerPrefs.SetInt("total_medals",PlayerPrefs.GetInt("total_medals") + 1);
				
				mask1.SetActive(true);
				
				iStarsGot++;
				Instantiate(audio_starget,transform.position,transform.rotation);
				
				//save info
				PlayerPrefs.SetInt(Application.loadedLevelName + "_star_time",1);
			}
		}else if(PlayerPrefs.GetInt(Application.loadedLevelName + "_star_time") != 1) //has not done seconds target
		{
			
			if(bGotSteps == false)//avoid false positive
			{
				if(fCurrentTime <= iTargetSeconds)
				{
					yield return new WaitForSeconds(0.25f);
					
					//reach seconds target
					PlayerPrefs.SetInt("total_medals",PlayerPrefs.GetInt("total_medals") + 1);
					
					mask3.SetActive(true);
					
					iStarsGot++;
					Instantiate(audio_starget,transform.position,transform.rotation);
					
					//save info
					PlayerPrefs.SetInt(Application.loadedLevelName + "_star_time",1);
				}
			}
		}
		
		yield return new WaitForSeconds(0.25f);
		
		// Handles the time star on a run that also just earned the steps star.
		if(bGotSteps) //reached second target in first try
		{
			if(PlayerPrefs.GetInt(Application.loadedLevelName + "_star_time") != 1)
			{
				//reached seconds target in first attempt
				if(fCurrentTime <= iTargetSeconds)
				{
					
					PlayerPrefs.SetInt("total_medals",PlayerPrefs.GetInt("total_medals") + 1);

					mask3.SetActive(true);
					
					iStarsGot++;
					Instantiate(audio_starget,transform.position,transform.rotation);
					
					//save info
					PlayerPrefs.SetInt(Application.loadedLevelName + "_star_time",1);
				}
			}
		}
		
		//Save star info
		if(PlayerPrefs.GetInt(Application.loadedLevelName + "_stars") < iStarsGot)
		{
			PlayerPrefs.SetInt(Application.loadedLevelName + "_stars",iStarsGot);
		}
		
	}
	
	public void Death()
	{
		// The guard makes repeated calls in the same frame, or later, do nothing.
		if(bDead == false)
		{
			EndRecording();
			bDanger = false;
			
			Instantiate(audio_failure,transform.position,transform.rotation);
			
			playerMat.SetColor("_Color", Color.white);
			
			ctrl_but_left.renderer.enabled = false;
			ctrl_but_left.transform.GetChild(0).collider.enabled = false;
			ctrl_but_right.renderer.enabled = false;
			ctrl_but_right.transform.GetChild(0).collider.enabled = false;
			
			bDead = true;
			
			Destroy(foot_l.gameObject);
			Destroy(foot_r.gameObject);
			
			StartCoroutine("Restart");
		}
	}
	
	/// <summary>
	/// Needs the torso to have at least four children. After each destroyed child the coroutine
	/// yields, and the destruction completes at frame end, so index 0 then refers to the next
	/// child.
	/// </summary>
	IEnumerator Restart()
	{
		Destroy(torso.gameObject.GetComponent<SpringJoint>());
		Destroy(torso.transform.GetChild(0).gameObject.GetComponent<SpringJoint>());
		Destroy(torso.transform.GetChild(1).gameObject.GetComponent<SpringJoint>());
		Destroy(torso.transform.GetChild(2).gameObject.GetComponent<SpringJoint>());
		Destroy(torso.transform.GetChild(3).gameObject.GetComponent<SpringJoint>());
		
		
		for(int i = 0; i <4; i++)
		{
		Instantiate(audio_snap,transform.position,transform.rotation);
		Instantiate(particle_snap,pelvisConstraint.transform.position+new Vector3(0,4f,0),transform.rotation);
		Destroy(torso.transform.GetChild(0).gameObject);
		yield return new WaitForSeconds(Random.Range(0.08f,0.2f));
		}
		
		Instantiate(audio_snap,transform.position,transform.rotation);
		Instantiate(particle_snap,pelvisConstraint.transform.position+new Vector3(0,4f,0),transform.rotation);
		Destroy(torso.gameObject);
		
		GameObject.FindWithTag("Curtain").GetComponent<Curtain>().PullDown();
		
		yield return new WaitForSeconds(0.2f);
			
		fail.SetActive(true);
		fail.gameObject.AddComponent<MaterialFade>();
		fail.gameObject.GetComponent<MaterialFade>().FadeIn(6f,fail.renderer.material.color);
		
		// Random.Range with integer bounds excludes the upper bound, so each message is picked
		// from four. The headline and the tip are chosen independently.
		int iRandQuote = Random.Range(0, 4);
		
		if(iRandQuote == 0)
		{
			fail.gameObject.GetComponent<TextMesh>().text = "TRY AGAIN!";
		}else if(iRandQuote == 1)
		{
			fail.gameObject.GetComponent<TextMesh>().text = "ALMOST THERE!";
		}else if(iRandQuote == 2)
		{
			fail.gameObject.GetComponent<TextMesh>().text = "ONE MORE TIME!";
		}else if(iRandQuote == 3)
		{
			fail.gameObject.GetComponent<TextMesh>().text = "KEEP TRYING!";
		}
		
		iRandQuote = Random.Range(0, 4);
		
		if(iRandQuote == 0)
		{
			fail.gameObject.transform.GetChild(0).GetComponent<TextMesh>().text = "Don't get greedy, take one step at a time!";
		}else if(iRandQuote == 1)
		{
			fail.gameObject.transform.GetChild(0).GetComponent<TextMesh>().text = "The longer the step, the harder the fall!";
		}else if(iRandQuote == 2)
		{
			fail.gameObject.transform.GetChild(0).GetComponent<TextMesh>().text = "Take your time, speed will follow.";
		}else if(iRandQuote == 3)
		{
			fail.gameObject.transform.GetChild(0).GetComponent<TextMesh>().text = "Patience is the key to success!";
		}
		
		fail_buttons.SetActive(true);
	}
}
