/*
 * Shows one sprite per swipe direction while the Swipe_List on the same GameObject reports that
 * direction, and logs each frame the flag is set. Both sprites start hidden and must be assigned.
 * The Swipe_List must be present, because Update reads it every frame.
 */
using UnityEngine;

public class TestSwipeBehavior : MonoBehaviour {
	public GameObject Swipe_Left_Sprite;
	public GameObject Swipe_Right_Sprite;


	private Swipe_List list;

	public TestSwipeBehavior() {

	}

	private void Awake() {

		list = GetComponent<Swipe_List>();
	}

	private void Start() {
		Swipe_Left_Sprite.SetActive(false);
		Swipe_Right_Sprite.SetActive(false);
	}


	private void Update() {

		if(list.swipe_left) {
			Swipe_Left_Sprite.SetActive(true);
			Debug.Log("Swipe left");
		} else {
			Swipe_Left_Sprite.SetActive(false);
		}

		if(list.swipe_right) {
			Swipe_Right_Sprite.SetActive(true);
			Debug.Log("Swipe right");
		} else {
			Swipe_Right_Sprite.SetActive(false);
		}
	}
}
