using UnityEngine;

public class Button : MonoBehaviour
{
	/// <summary>
	/// Cleared while the curtain moves, so no button reacts until it has stopped.
	/// </summary>
	public static bool bEnabled = true;
}
