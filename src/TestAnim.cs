/*
 * Looks up the object's Animator component when it starts.
 */
using UnityEngine;

public class TestAnim : MonoBehaviour {

	// Use this for initialization
	void Start () {

		Animator temp_anim = gameObject.GetComponent<Animator> ();

	}
}
