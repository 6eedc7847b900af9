/*
 * Moves a curtain up or down at a speed that grows every frame, playing its sound and holding the
 * static Button.bEnabled false until the move ends. PullUp and PullDown reset the speed and pick
 * one direction, and Update moves the object until it passes fHighestPoint or fLowestPoint.
 */
using UnityEngine;

public class Curtain : MonoBehaviour 
{
	private const float fPullForce = 5.0f;

	private bool bPullUp = false;
	private bool bPullDown = false;
	
	private float fPullSpeed = fPullForce;
	private float fPullSpeedFactor = 15.0f;

	public bool bStartUp = true;

	public float fLowestPoint = -0.5f;
	public float fHighestPoint = 11.0f;

    void Start()
	{
		renderer.enabled = true;
		
		if(bStartUp)
		{
			PullUp();
		}
		else
		{
			PullDown();
		}
    }

    void Update() 
	{
		if(bPullUp)
		{
			transform.Translate(Vector3.up * fPullSpeed * Time.deltaTime);
		
			// Starting at 5 with a factor of 15, the speed is about 20 after one second.
			fPullSpeed += fPullSpeedFactor * Time.deltaTime;
		
			if(transform.localPosition.y > fHighestPoint)
			{
				bPullUp = false;
				Button.bEnabled = true;
			}
		}
		else if(bPullDown)
		{
			transform.Translate(-Vector3.up * fPullSpeed * Time.deltaTime);
		
			fPullSpeed += fPullSpeedFactor * Time.deltaTime;
		
			if(transform.localPosition.y < fLowestPoint)
			{
				bPullDown = false;
				// Only the downward stop snaps the object back to its limit.
				transform.localPosition = new Vector3(transform.localPosition.x, fLowestPoint, transform.localPosition.z);
				Button.bEnabled = true;
			}
		}
	}
	
	public void PullUp()
	{
		audio.Play();
		fPullSpeed = fPullForce;
		bPullUp = true;
		bPullDown = false;
		Button.bEnabled = false;
	}
	
	public void PullDown()
	{
		audio.Play();
		fPullSpeed = fPullForce;
		bPullUp = false;
		bPullDown = true;
		Button.bEnabled = false;
	}
}
