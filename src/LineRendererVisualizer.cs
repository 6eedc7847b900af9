/*
 * Each frame, draws a line from this object to the body connected by its SpringJoint, using its
 * LineRenderer when one is present.
 */
using UnityEngine;

public class LineRendererVisualizer : MonoBehaviour 
{
	private Transform point2;
	
	void Start()
	{
		point2 = gameObject.GetComponent<SpringJoint>().connectedBody.transform;
	}
	
	void Update ()
	{
		if(gameObject.GetComponent<LineRenderer>() != null)
		{
			gameObject.GetComponent<LineRenderer>().SetPosition(0, transform.position);
			gameObject.GetComponent<LineRenderer>().SetPosition(1, point2.position);
		}
	}
}
