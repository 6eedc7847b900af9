/*
 * Makes the object pulse: fScaleValue swings between -fScaleRange and +fScaleRange at fScaleSpeed
 * per second, and its change from the last frame is added to all three scale axes. With
 * bRandomize, the speed and range are re-rolled around their starting values at Start and at each
 * turning point.
 */
using UnityEngine;

public class ScaleObject : MonoBehaviour
{
	private float fScaleValue;
	
	private bool bScaleUp = true;
	
	public bool bRandomize;
	
	public float fScaleSpeed = 0.05f;
	public float fScaleRange = 0.02f;
	
	/// <summary>
	/// Filled in Start from the public fields, so random values vary around those settings instead
	/// of drifting.
	/// </summary>
	private float fOrigScaleSpeed = 0.05f;
	private float fOrigScaleRange = 0.02f;
	
	public float fRandomizeRange = 0.01f;
	
	private float fLastScaleValue;
	
	void Start()
	{
		fOrigScaleRange = fScaleRange;
		fOrigScaleSpeed = fScaleSpeed;
		
		if(bRandomize)
		{
			RandomizeValues();
		}
	}
	
	void RandomizeValues()
	{
		fScaleSpeed = fOrigScaleSpeed + Random.Range(-fRandomizeRange, fRandomizeRange);
		fScaleRange = fOrigScaleRange + Random.Range(-fRandomizeRange, fRandomizeRange);
	}

    void Update()
	{
		if(bScaleUp)
		{
			fScaleValue += (fScaleSpeed * Time.deltaTime);
		}
		else if(!bScaleUp)
		{
			fScaleValue -= (fScaleSpeed * Time.deltaTime);
		}
		
		if(fScaleValue > fScaleRange && bScaleUp)
		{
			bScaleUp = false;
			// Clamping to the limit keeps the swing even: a range of 0.02 changes the scale by
			// 0.04 in total.
			fScaleValue = fScaleRange;
			
			if(bRandomize)
			{
				RandomizeValues();
			}
		}
		else if(fScaleValue < -fScaleRange && !bScaleUp)
		{
			bScaleUp = true;
			fScaleValue = -fScaleRange;
			
			if(bRandomize)
			{
				RandomizeValues();
			}
		}
		
		if(Time.timeScale > 0.0f)
		{
			// Only the offset's change since the last frame is added, so the object pulses around its
			// own size and keeps a scale that another script sets.
			transform.localScale = new Vector3(transform.localScale.x + fScaleValue - fLastScaleValue, 
										  	   transform.localScale.y + fScaleValue - fLastScaleValue, 
										  	   transform.localScale.z + fScaleValue - fLastScaleValue);
			fLastScaleValue = fScaleValue;
		}
    }
}
