/*
 * Moves the object along x while an arrow key is held, by Speed units per frame rather than per
 * second, so its speed follows the frame rate.
 */
using UnityEngine;

public class SideScroll : MonoBehaviour {

	public float Speed = 1.0f;

	// Update is called once per frame
	void Update () {
		if(Input.GetKey(KeyCode.LeftArrow)) {
			transform.position = transform.position + new Vector3(Speed * -1.0f, 0.0f, 0.0f);
		}
		if(Input.GetKey(KeyCode.RightArrow)) {
			transform.position = transform.position + new Vector3(Speed, 0.0f, 0.0f);
		}
	}
}
