/*
 * Shows one of two GameObject groups at a time. Start applies ONE_NOT_TWO, key 9 activates
 * Hide_One, and key 0 activates Hide_Two; SetHide always gives the two lists opposite states.
 */
using UnityEngine;
using System.Collections.Generic;

public class DemoSwapClassrooms : MonoBehaviour
{
	public List<GameObject>		Hide_One;
	public List<GameObject>		Hide_Two;

	public bool ONE_NOT_TWO = true;

	// Use this for initialization
	void Start ()
	{
		SetHide();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown(KeyCode.Alpha9))
		{
			ONE_NOT_TWO = true;
			SetHide();
		}
		else if (Input.GetKeyDown(KeyCode.Alpha0))
		{
			ONE_NOT_TWO = false;
			SetHide();
		}
	}

	private void SetHide()
	{

		foreach (GameObject go in Hide_One)
		{
			go.SetActive(ONE_NOT_TWO);
		}
		
		foreach (GameObject go in Hide_Two)
		{
			go.SetActive(!ONE_NOT_TWO);
		}
	}
}
