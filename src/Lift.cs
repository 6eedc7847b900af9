/*
 * Moves a platform back and forth between two marker transforms, pausing 2 seconds at each end. It
 * moves vertically when bUpDirection is set and along world Z otherwise. It starts going up at
 * Start, or, when bAutostart is off, when the player enters its trigger, in either case after an
 * optional fStartDelay. A lift flagged bHook instead passes its FixedJoint to the controller when
 * a HandJoint touches it.
 */
using UnityEngine;
using System.Collections;

public class Lift : MonoBehaviour
{
	public Transform state1;
	public Transform state2;

	public float fLiftSpeed = 2.5f;

	public bool bUpDirection = true;

	public bool bAutostart = true;

	public float fStartDelay;

	private bool bGoingUp = false;
	private bool bGoingDown = false;

	public bool bHook = false;

	void Start()
	{
		// The markers only mark the end positions, so they are hidden.
		state1.renderer.enabled = false;
		state2.renderer.enabled = false;

		if(bAutostart)
		{
			// The box collider only serves to start a waiting lift, so an autostarting lift drops
			// it.
			Destroy(gameObject.GetComponent<BoxCollider>());

			if(fStartDelay == 0)
			{
				GoUp();
			}
			else
			{
				StartCoroutine(StartDelay());
			}
		}
	}

	IEnumerator StartDelay()
	{
		yield return new WaitForSeconds(fStartDelay);
		GoUp();
	}

	void Update()
	{
		if(bUpDirection == true)
		{
			if(bGoingUp == true)
			{
				transform.Translate(Vector3.up * fLiftSpeed * Time.deltaTime, Space.World);

				// The direction flag is cleared before Wait starts, so each arrival starts only
				// one coroutine.
				if(transform.position.y > state2.position.y && bGoingUp == true)
				{
					bGoingUp = false;
					StartCoroutine(Wait(false));
				}
			}
			else if (bGoingDown == true)
			{
				transform.Translate(-Vector3.up * fLiftSpeed * Time.deltaTime, Space.World);

				if(transform.position.y < state1.position.y && bGoingDown == true)
				{
					bGoingDown = false;
					StartCoroutine(Wait(true));
				}
			}
		}
		else
		{
			if(bGoingUp == true)
			{
				transform.Translate(Vector3.forward * fLiftSpeed * Time.deltaTime, Space.World);

				if(transform.position.z > state2.position.z && bGoingUp == true)
				{
					bGoingUp = false;
					StartCoroutine(Wait(false));
				}
			}
			else if (bGoingDown == true)
			{
				transform.Translate(-Vector3.forward * fLiftSpeed * Time.deltaTime, Space.World);

				if(transform.position.z < state1.position.z && bGoingDown == true)
				{
					bGoingDown = false;
					StartCoroutine(Wait(true));
				}
			}
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if(bHook == true)
		{
			if(other.tag == "HandJoint")
			{
				audio.Play();
				Camera.main.GetComponent<Controller>().HandHooked(gameObject.GetComponent<FixedJoint>());
			}
		}
		else
		{
			if(bAutostart == false && other.tag == "Player")
			{
				bAutostart = true;
				
				if(fStartDelay == 0)
				{
					GoUp();
				}
				else
				{
					StartCoroutine(StartDelay());
				}
			}
		}
	}

	IEnumerator Wait(bool bUp)
	{
		yield return new WaitForSeconds(2.0f);

		if(bUp)
		{
			GoUp();
		}
		else
		{
			GoDown();
		}
	}
	
	void GoUp()
	{
		bGoingUp = true;
		bGoingDown = false;
	}
	
	void GoDown()
	{
		bGoingUp = false;
		bGoingDown = true;
	}
}
