/*
 * Waits until the player enters its trigger, then removes its box or sphere collider, moves to
 * layer 0 and pushes its rigidbody along world -Z on every physics step.
 */
using UnityEngine;

public class RollingObject : MonoBehaviour
{
	public bool bAutostart;
	
	private float fRollSpeed = 5.0f;
	
	void FixedUpdate()
	{
		if(bAutostart)
		{
			rigidbody.AddForce(-Vector3.forward * fRollSpeed * Time.deltaTime, ForceMode.VelocityChange);
		}
	}
	
	void OnTriggerEnter(Collider other)
	{	
		if(other.tag == "Player" && bAutostart == false)
		{
			bAutostart = true;
			
			if(gameObject.GetComponent<BoxCollider>())
			{
				Destroy(gameObject.GetComponent<BoxCollider>());
			}
			else if(gameObject.GetComponent<SphereCollider>())
			{
				Destroy(gameObject.GetComponent<SphereCollider>());
			}
			
			gameObject.layer = 0;
		}
	}
}
