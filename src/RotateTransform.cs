/*
 * Spins the object every frame by direction times fSpeed degrees per second, around its own axes
 * when bLocalRotation is set and around world axes otherwise.
 */
using UnityEngine;

public class RotateTransform : MonoBehaviour
{
	public Vector3 direction;
	
	public float fSpeed = 15.0f;
	public bool bLocalRotation;

    void Start()
	{
    }

    void Update()
	{
		if(bLocalRotation)
		{
			transform.Rotate(direction * fSpeed * Time.deltaTime, Space.Self);
		}
		else
		{
			transform.Rotate(direction * fSpeed * Time.deltaTime, Space.World);
		}
    }
}
