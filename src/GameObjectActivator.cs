/*
 * Trigger that reacts to the player once armed, either after fDelayToActivate seconds or at once.
 * As an entry trigger it activates targetObject and destroys itself. As an exit trigger it plays
 * its sound, makes the target's TutorialBubble disappear and removes itself half a second later.
 */
using UnityEngine;
using System.Collections;

public class GameObjectActivator : MonoBehaviour
{
	public GameObject targetObject;
	
	public bool bExitTrigger = false;
					
	public float fDelayToActivate;
	
	private bool bEnabled = true;
	
    void Start()
	{
		if(fDelayToActivate > 0)
		{
			bEnabled = false;
			StartCoroutine("EnableDelay");
		}
    }
	
	IEnumerator EnableDelay()
	{
		yield return new WaitForSeconds(fDelayToActivate);
		bEnabled = true;
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(bEnabled)
		{
			if(bExitTrigger == false)
			{
				if(other.tag == "Player")
				{
					bEnabled = false;
					targetObject.SetActive(true);
					Destroy(gameObject);
				}
			}
			else
			{
				if(other.tag == "Player")
				{
					if(targetObject != null)
					{
						if(targetObject.GetComponent<TutorialBubble>())
						{
							bEnabled = false;
							
							if(audio)
							{
								audio.Play();
							}
							
							targetObject.GetComponent<TutorialBubble>().Disappear();
							
							Destroy(gameObject, 0.5f);
						}
					}
				}
			}
		}
	}
}
