/*
 * Destroys its game object as soon as its audio source is not playing.
 */
using UnityEngine;

public class KillAudio : MonoBehaviour
{
    void Start()
	{
    }
	
    void Update() 
	{
		if(audio.isPlaying == false)
		{
			Destroy(gameObject);
		}
	}
}
