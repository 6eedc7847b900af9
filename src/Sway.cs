/*
 * Rocks the object back and forth: fRotValue moves between -fRotRange and +fRotRange at fRotSpeed
 * per second and is written as the Z, Y or X Euler angle for iAxis 0, 1 or 2. With bRandomize, the
 * starting direction is random, and speed and range are re-rolled at Start and each time the value
 * crosses zero.
 */
using UnityEngine;

public class Sway : MonoBehaviour 
{
	private float fRotValue;
	
	public int iAxis;
	
	public bool bRandomize;
	
	private bool bRotUp = true;
	
	public float fRotSpeed = 0.05f;
	public float fRotRange = 0.05f;
	
	private float fOrigRotSpeed = 0.05f;
	/// <summary>
	/// Overwritten in Start from the public fields before any use.
	/// </summary>
	private float fOrigRotRange = 0.02f;
	
	public float fRandomizeRange = 0.01f;
	
	void Start()
	{
		fOrigRotRange = fRotRange;
		fOrigRotSpeed = fRotSpeed;
		
		if(bRandomize)
		{
			RandomizeValues();
			
			int iRand = Random.Range(0,2);
			
			if(iRand == 1)
			{
				bRotUp = false;
			}
		}
	}
	
	void RandomizeValues()
	{
		fRotSpeed = fOrigRotSpeed + Random.Range(-fRandomizeRange, fRandomizeRange);
		fRotRange = fOrigRotRange + Random.Range(-fRandomizeRange, fRandomizeRange);
	}
	
	void Update () 
	{
		float fPrevRotValue = fRotValue;
		
		if(bRotUp)
		{
			fRotValue += fRotSpeed *Time.deltaTime;
		}
		else if(!bRotUp)
		{
			fRotValue -= fRotSpeed *Time.deltaTime;
		}
		
		// The value is not clamped, so it can pass the range by one frame's step before it turns.
		if(fRotValue > fRotRange && bRotUp == true)
		{
			bRotUp = false;
		}
		
		if(fRotValue < -fRotRange && bRotUp == false)
		{
			bRotUp = true;
		}
		
		// New values each time the sway passes its centre.
		if((fPrevRotValue < 0) != (fRotValue < 0) && bRandomize == true)
		{
			RandomizeValues();
		}
		
		if(iAxis == 0)
		{
			transform.eulerAngles = new Vector3 (transform.eulerAngles.x, transform.eulerAngles.y, fRotValue);
		}
		else if(iAxis == 1)
		{
			transform.eulerAngles = new Vector3 (transform.eulerAngles.x, fRotValue, transform.eulerAngles.z);
		}
		else if(iAxis == 2)
		{
			transform.eulerAngles = new Vector3 (fRotValue, transform.eulerAngles.y, transform.eulerAngles.z);
		}
	}
}
