/*
 * Hitting the player spawns impact particles, plays its sound, calls the controller's Death and
 * removes this component. Other hits do the same without Death, and only when a particle prefab is
 * set.
 */
using UnityEngine;

public class LethalObject : MonoBehaviour
{
	public ParticleSystem particleImpact;
	
	void OnCollisionEnter(Collision other) 
	{
		if(other.collider.tag == "Player")
		{
			if(particleImpact != null)
			{
				Instantiate(particleImpact, transform.position, transform.rotation);
			}
			
			if(audio != null)
			{
				audio.Play();
			}
			
			Camera.main.GetComponent<Controller>().Death();
			Destroy(this);
		}
		else
		{
			if(particleImpact != null)
			{
				Instantiate(particleImpact, transform.position, transform.rotation);
				
				if(audio != null)
				{
					audio.Play();
				}
				
				Destroy(this);
			}
		}
    }
}
