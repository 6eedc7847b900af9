/*
 * Shows the saved total_medals count in its TextMesh, refreshed every frame.
 */
using UnityEngine;

public class Medals : MonoBehaviour
{
    void Update() 
	{
		gameObject.GetComponent<TextMesh>().text = PlayerPrefs.GetInt("total_medals").ToString();
    }
}
