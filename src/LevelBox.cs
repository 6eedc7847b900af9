/*
 * Level-select tile. Start keeps it locked unless its id, such as "1-1", is unlocked in
 * PlayerPrefs, and a locked tile is greyed out and loses its collider, scripts and stars. An
 * unlocked tile shows as many stars as are saved for it. A click drops the curtain, plays a short
 * press animation and loads "ACT " plus the id.
 */
using UnityEngine;
using System.Collections;

public class LevelBox : MonoBehaviour
{
	public TextMesh levelNo;
	
	public string levelToLoad;
	
	private Vector3 origScale;
	
	private bool bEnabled = true;
	
	public GameObject star1;
	public GameObject star2;
	public GameObject star3;
	
    void Start()
	{
		origScale = transform.localScale;
		
		if(levelToLoad != "1-1")
		{
			if(PlayerPrefs.GetInt("level_unlocked" + levelToLoad) == 0)
			{
				bEnabled = false;
			}
		}
		
		// Drops the first two characters, so "1-5" shows as "5".
		levelNo.text = levelToLoad.Remove(0, 2);
		
		if(bEnabled == false)
		{
			Destroy(collider);
			// Destroy takes effect after this frame, so the rest of Start still runs.
			Destroy(this);
			Destroy(gameObject.GetComponent<ScaleObject>());
			
			Destroy(star1);
			Destroy(star2);
			Destroy(star3);
			
			renderer.material.SetColor("_Color", new Color(0.7f, 0.7f, 0.7f, 0.6f));
			levelNo.renderer.material.SetColor("_Color", new Color(0.7f, 0.7f, 0.7f, 0.6f));
		}
		else
		{
			int iNumStars = PlayerPrefs.GetInt("ACT " + levelToLoad + "_stars");
			
			if(iNumStars == 0)
			{
				Destroy(star1);
				Destroy(star2);
				Destroy(star3);
			}
			else if(iNumStars == 1)
			{
				Destroy(star2);
				Destroy(star3);
			}
			else if(iNumStars == 2)
			{
				Destroy(star3);
			}
		}
    }
	
	void OnMouseDown()
	{
		Destroy(collider);
		GameObject.FindGameObjectWithTag("Curtain").GetComponent<Curtain>().PullDown();
		StartCoroutine("StartDelay");
		
		audio.Play();
	}
	
	IEnumerator StartDelay()
	{
		transform.localScale = origScale * 0.9f;
		yield return new WaitForSeconds(0.1f);
		transform.localScale = origScale;
	
		yield return new WaitForSeconds(1.0f);
		Application.LoadLevel("ACT " + levelToLoad);
	}
}
