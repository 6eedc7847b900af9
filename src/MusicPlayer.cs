/*
 * Persistent music source: the first instance survives scene loads, and the static bInst makes any
 * later instance destroy itself. It loads the saved volume, mutes itself according to the
 * music_enabled preference and plays a random track whenever nothing is playing.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
	public static bool bInst;
    public AudioClip[] track;
	
	public float fVolMultiplier = 1.0f;
	
	public static bool bShuffle = true;
	
	public static bool bEnabled = true;
	
    void Awake()
	{
		if (!bInst)
		{
			bInst = true;
		
			DontDestroyOnLoad(this);
			
			fVolMultiplier = PlayerPrefs.GetFloat("music_volume", fVolMultiplier);
			audio.volume = 0.8f * fVolMultiplier;
		}
		else
		{
			Destroy(gameObject);
		}
		
		if(PlayerPrefs.GetInt("music_enabled") == 0)
		{
			// A stored 0, or no key at all, means music on.
			bEnabled = true;
		}
		else
		{
			bEnabled = false;
		}
		
		SetMusic();
    }
	
	public void ToggleVolume()
	{
		// The multiplier steps 0, 0.25, 0.5, 0.75, 1, then wraps to 0.
		fVolMultiplier += 0.25f;
		
		if(fVolMultiplier > 1.0f)
		{
			fVolMultiplier = 0.0f;
		}
	
		// Save player preference
		PlayerPrefs.SetFloat("music_volume", fVolMultiplier);
		
		audio.volume = 0.8f * fVolMultiplier;
	}
	
	public void ShuffleSong()
	{
		int iSong = Random.Range(0, track.Length);
		
		audio.clip = track[iSong];
		audio.Play();
	}
	
	public void PlaySong(int iSongID)
	{
		AudioClip prevClip = audio.clip;
		
		audio.clip = track[iSongID];
		
		if(prevClip != audio.clip)
		{
			audio.Play();
		}
	}
	
	public void SetMusic()
	{
		if(bEnabled)
		{
			audio.volume = 0.8f * fVolMultiplier;
		}
		else
		{
			audio.volume = 0.0f;
		}
	}

    void Update()
	{
		if(!audio.isPlaying)
		{
			ShuffleSong();
		}
    }
}
