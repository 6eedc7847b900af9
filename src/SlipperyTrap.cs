/*
 * Calls the controller's Death when anything enters its trigger.
 */
using UnityEngine;

public class SlipperyTrap : MonoBehaviour
{
    void Start()
	{
    }
	
	void OnTriggerEnter()
	{
		Camera.main.GetComponent<Controller>().Death();
	}
}
