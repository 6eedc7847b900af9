/*
 * Destroys its game object fDestroyTime seconds after Start, by waiting in a coroutine.
 */
using UnityEngine;
using System.Collections;

public class DestroyInTime : MonoBehaviour 
{
	public float fDestroyTime = 1.0f;
	
    void Start() 
	{
		StartCoroutine(DestroyTimed());
    }
	
	IEnumerator DestroyTimed() 
	{
        yield return new WaitForSeconds(fDestroyTime);
        Destroy(gameObject);
    }
	
    void Update()
	{
    }
}
