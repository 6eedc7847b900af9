/*
 * Sets the light's shadow mode from the saved shadows_enabled preference, at Start and whenever
 * UpdateLighting is called.
 */
using UnityEngine;

public class GlobalLighting : MonoBehaviour
{
    void Start()
	{
		// A stored 1 gives no shadows; 0 or an unset key gives hard shadows.
		if(PlayerPrefs.GetInt("shadows_enabled") == 1)
		{
			gameObject.GetComponent<Light>().shadows = LightShadows.None;
		}
		else
		{
			gameObject.GetComponent<Light>().shadows = LightShadows.Hard;
		}
    }
	
	public void UpdateLighting()
	{
		if(PlayerPrefs.GetInt("shadows_enabled") == 1)
		{
			gameObject.GetComponent<Light>().shadows = LightShadows.None;
		}
		else
		{
			gameObject.GetComponent<Light>().shadows = LightShadows.Hard;
		}
	}
	
    void Update()
	{
    }
}
