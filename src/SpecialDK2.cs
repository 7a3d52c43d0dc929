/*
 * Keeps the dk2_only setting through CFF.m and shows or hides m_Normal to match. Turning it on
 * also writes monitor_not_oculus and selects Button_OCULUS, while the toggle's Normal_2 being
 * active clears it again every frame.
 */
using UnityEngine;

public class SpecialDK2 : MonoBehaviour {

	public ToggleTwo Display_Options;
	public GameObject m_Normal;

	void OnEnable(){

		if (CFF.m.I ("dk2_only") == 1) {

			m_Normal.SetActive (false);
		}
	}



	public void Button_Pressed (string button_name ){

		if (CFF.m.I ("dk2_only") == 1)
		{			
			m_Normal.SetActive (true);
			CFF.m.Write ("dk2_only", 0);
		}
		else
		{			
			CFF.m.Write ("dk2_only", 1);
			CFF.m.Write ("monitor_not_oculus", 1);
			m_Normal.SetActive (false);
			Display_Options.SetButtonActive ("Button_OCULUS");
		}
	}

	void Update(){

		if (Display_Options.Normal_2.activeSelf) {

			m_Normal.SetActive (true);
			CFF.m.Write ("dk2_only", 0);
		}
	}

}
