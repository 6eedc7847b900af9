using UnityEngine;

public class Scroller : MonoBehaviour
{
	private bool bGrabbed;
	private Vector3 grabPos;
	
    void Start() 
	{
    }

    void Update()
	{
		Debug.DrawLine(grabPos, grabPos);
    }
	
	void OnMouseDown()
	{
		if(bGrabbed == false)
		{
			bGrabbed = true;
			// Input.mousePosition is in pixels, but is passed here as viewport coordinates.
			grabPos = Camera.main.ViewportToWorldPoint(Input.mousePosition);
		}
	}
	
	void OnMouseUp()
	{
		if(bGrabbed == true)
		{
			bGrabbed = false;
		}
	}
}
