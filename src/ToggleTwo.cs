/*
 * Two-state button pair: Button_1 shows Normal_2, Button_2 shows Normal_1, and any other name
 * changes nothing. Button_Pressed also forwards the name to Upwards_Target by SendMessage, and the
 * pair starts with Normal_2 shown.
 */
using UnityEngine;

public class ToggleTwo : MonoBehaviour {

	public string Button_1;
	public string Button_2;

	public GameObject Normal_1;
	public GameObject Normal_2;

	public GameObject Upwards_Target;

	void Awake(){

		Normal_1.SetActive (false);
		Normal_2.SetActive (true);
	}

	public void SetButtonActive (string button_name){

		if (button_name == Button_1) {

			Normal_1.SetActive (false);
			Normal_2.SetActive (true);

		} else if (button_name == Button_2) {

			Normal_1.SetActive (true);
			Normal_2.SetActive (false);
		}
	}

	public void Button_Pressed(string button_name ){

		SetButtonActive (button_name);

		Upwards_Target.SendMessage ("Button_Pressed", button_name, SendMessageOptions.DontRequireReceiver);

	}
}
