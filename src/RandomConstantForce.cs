using UnityEngine;
using System.Collections;

public class RandomConstantForce : MonoBehaviour
{
	public Vector3 forceDirection = Vector3.up;
	
	public float fRandMin = 200.0f;	
	public float fRandMax = 700.0f;	

    void Start()
	{
		StartCoroutine("ForceInterval");
    }

    IEnumerator ForceInterval() 
	{
		// X and Z follow the set direction, scaled afresh each time; Y is fresh each time.
		gameObject.GetComponent<ConstantForce>().force = new Vector3(forceDirection.x * Random.Range(fRandMin, fRandMax), 
									 Random.Range(fRandMin, fRandMax), 
									 forceDirection.z * Random.Range(fRandMin, fRandMax));
		
		// A new force is chosen every 0.3 to 1.5 seconds, forever.
		yield return new WaitForSeconds(Random.Range(0.3f, 1.5f));
		
		StartCoroutine("ForceInterval");
    }
}
