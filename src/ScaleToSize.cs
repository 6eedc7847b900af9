/*
 * Grows the object from zero to its starting scale, or with bShrink shrinks it toward zero, by
 * fScaleSpeed per second on every axis, then removes this component.
 */
using UnityEngine;

public class ScaleToSize : MonoBehaviour
{
	Vector3 origScale;
	
	public bool bShrink = false;
	
	public float fScaleSpeed = 1.0f;
	
    void Start()
	{
		origScale = transform.localScale;
		
		if(!bShrink)
		{
			transform.localScale = Vector3.zero;
		}
    }

    void Update() 
	{
		if(!bShrink)
		{
			// Only the X axis is checked, and the last step can pass the target by one frame's
			// growth.
			if(transform.localScale.x < origScale.x)
			{
				float fValue = Time.deltaTime * fScaleSpeed;
				transform.localScale = new Vector3(transform.localScale.x + fValue, transform.localScale.y + fValue, transform.localScale.z + fValue);
			}
			else
			{
				Destroy(this);
			}
		}
		else
		{
			if(transform.localScale.x > 0)
			{
				float fValue = Time.deltaTime * fScaleSpeed;
				transform.localScale = new Vector3(transform.localScale.x - fValue, transform.localScale.y - fValue, transform.localScale.z - fValue);
			}
			else
			{
				Destroy(this);
			}
		}
    }
}
