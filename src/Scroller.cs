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
			// Input.mousePosition is in pixels; the grab point lies on this object's plane.
			grabPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.WorldToViewportPoint(transform.position).z));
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
