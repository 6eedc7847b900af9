/*
 * Moves the object every frame by direction times fSpeed per second, in its own local space.
 */
using UnityEngine;

public class MoveTransform : MonoBehaviour
{
	public Vector3 direction;

	public float fSpeed = 5.0f;

    void Start()
	{
    }

    void Update () 
	{
		transform.Translate(direction * fSpeed * Time.deltaTime);
    }
}
