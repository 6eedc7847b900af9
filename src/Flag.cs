/*
 * When the living player enters its trigger, the flag plays a drumroll, waits 0.3 s, raises its
 * cloth and either completes the level or, in endless mode, adds 30 seconds to the controller's
 * target time. Start builds the next scene name from the digits of the current scene name and
 * stores it in the static levelToLoad, and FinishDelay saves that level's unlock in PlayerPrefs.
 * In endless mode the flag removes itself once the object named pelvis is more than 12 units away.
 */
using UnityEngine;
using System.Collections;

public class Flag : MonoBehaviour
{
	private bool bActivated = false;
	
	public GameObject flagCloth;
	public GameObject audio_Drumroll;
	
	public TextMesh checkPointText;
	public TextMesh secondsAddText;
	
	public ParticleSystem confetti;
	
	public static string levelToLoad = "ACT 1-1";
	private string sNextLevel = string.Empty;
	
	private string sAct;
	private string sScene;
	
	public bool bEndlessMode = false;
	
	private GameObject plrPelvis;
	
    void Start()
	{
		flagCloth.SetActive(false);
		
		if(bEndlessMode == false)
		{
			GetDigitsFromString(Application.loadedLevelName);
			// Expects a scene name with at least two digits, such as "ACT 1-5"; fewer digits leave
			// sScene null and Parse throws.
			int iLevel = int.Parse(sScene);
			
			// After scene 20 the target is the level select; otherwise "ACT 1-5" leads to "ACT
			// 1-6".
			if(iLevel == 20)
			{
				levelToLoad = "LevelSelect";
			}
			else
			{
				levelToLoad = "ACT " + sAct+ "-" + (iLevel+1);
			}
			
			// Unlock key suffix without the "ACT " prefix, such as "1-6", which is the form
			// LevelBox reads.
			sNextLevel = sAct+ "-" + (iLevel+1);
		}
		else
		{
			plrPelvis = GameObject.Find("pelvis");
		}
    }
	
	/// <summary>
	/// The first digit goes to sAct and every later digit is appended to sScene, so "ACT 1-12"
	/// gives "1" and "12".
	/// </summary>
	void GetDigitsFromString(string str)    
	{
		int iNum = 0;
		
		foreach(char c in str)
		{
			if(c >= '0' && c <= '9')
			{
				if(iNum == 0)
				{
					sAct = c.ToString();
				}
				else
				{
					sScene += c.ToString();
				}
				
				iNum++;
			}
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(!bActivated)
		{
			if(!Camera.main.GetComponent<Controller>().bDead)
			{
				if(other.tag == "Player")
				{
					StartCoroutine("FinishDelay");
				}
			}
		}
	}
	
	IEnumerator FinishDelay()
	{
		Instantiate(audio_Drumroll, transform.position, transform.rotation);
		
		bActivated = true;
		
		if(bEndlessMode == false)
		{
			Camera.main.GetComponent<Controller>().bDead = true;	
			PlayerPrefs.SetInt("level_unlocked" + sNextLevel, 1);
		}
		
		Destroy(collider);
	
		yield return new WaitForSeconds(0.3f);
		
		animation.Play();
		flagCloth.SetActive(true);
		
		if(bEndlessMode == false)
		{
			audio.Play();
			confetti.Play();
			StartCoroutine("LoadNextLevel");
		}
		else
		{
			Camera.main.GetComponent<Controller>().iTargetSeconds += 30;
			secondsAddText.gameObject.SetActive(true);
		}
	}
	
	void Update()
	{
		if(bActivated == true)
		{
			if(bEndlessMode == true)
			{
				if(Vector3.Distance(plrPelvis.transform.position, transform.position) > 12)
				{
					Destroy(gameObject);
				}
			}
		}
	}
	
	IEnumerator LoadNextLevel()
	{
		yield return new WaitForSeconds(0.5f);
		
		GameObject curtain = GameObject.FindWithTag("Curtain");
		curtain.GetComponent<Curtain>().PullDown();
		
		Camera.main.GetComponent<Controller>().LevelComplete();
	}
}
