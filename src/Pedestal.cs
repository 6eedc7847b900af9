/*
 * Sinks along its local -Z at fSinkingSpeed while something touches it and rises at fRisingSpeed
 * otherwise. Its world Y is clamped between fOrigY - fMinHeight and fOrigY.
 */
using UnityEngine;

public class Pedestal : MonoBehaviour
{
	private bool bPressed = false;
	private float fOrigY;
	
	public float fSinkingSpeed = 0.5f;
	public float fRisingSpeed = 0.75f;
	
	public float fMinHeight = 2.0f;

	void Start()
	{
		fOrigY = transform.position.y;
	}

	// Update is called once per frame
	void Update()
	{
		if(bPressed)
		{
			transform.Translate(-Vector3.forward * fSinkingSpeed * Time.deltaTime, Space.Self);
		}
		else
		{
			transform.Translate(Vector3.forward * fRisingSpeed * Time.deltaTime, Space.Self);
		}
		
		// With fOrigY 10 and fMinHeight 2, the pedestal stays between heights 8 and 10.
		transform.position = new Vector3(transform.position.x, 
                                		 Mathf.Clamp(transform.position.y, fOrigY - fMinHeight, fOrigY), 
                                		 transform.position.z);
	}
	
	void OnCollisionEnter()
	{
		if(!bPressed)
		{
			bPressed = true;
		}
	}
	
	void OnCollisionExit()
	{
		if(bPressed)
		{
			bPressed = false;
		}
	}
}
