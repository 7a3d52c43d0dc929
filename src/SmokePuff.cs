/*
 * Turns to face the world origin on start, then destroys its object two seconds later.
 */
using UnityEngine;

public class SmokePuff : MonoBehaviour {

	private float Death_Time;

	void Start () {

		transform.LookAt(-transform.position);
		Death_Time = Time.time + 2.0f;
	}

	void Update () {

		if (Time.time > Death_Time)
		{
			Destroy (gameObject);
		}
	}
}
