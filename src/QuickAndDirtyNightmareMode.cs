/*
 * Pressing P toggles the Camera component on this same GameObject.
 */
using UnityEngine;

public class QuickAndDirtyNightmareMode : MonoBehaviour
{
	void Update ()
	{
		if (Input.GetKeyDown(KeyCode.P))
		{
			gameObject.GetComponent<Camera>().enabled = !gameObject.GetComponent<Camera>().enabled;
		}
	}
}
