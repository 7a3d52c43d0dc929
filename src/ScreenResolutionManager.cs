/*
 * Keeps an index into Screen.resolutions. Start finds the size saved through CFF, and the left and
 * right buttons step the index. The index is then clamped and written back as screen_width and
 * screen_height.
 */
using UnityEngine;

public class ScreenResolutionManager : MonoBehaviour
{
	private int Resolution_Index = 0;
	// Use this for initialization
	void Start ()
	{
		LoadResolution();
		CheckResolution();
	}



	//----------
	//-- Button Delegates
	//----------

	private void Button_Pressed(string button_name)
	{
		if (button_name ==  "Button_RESLEFT")
		{
			Resolution_Index--;
		}
		else if (button_name ==  "Button_RESRIGHT")
		{
			Resolution_Index++;
		}
		else
		{
			return;
		}

		CheckResolution();
	}

	private void LoadResolution()
	{
		for (int i = 0; i < Screen.resolutions.Length; i++)
		{
			if (Screen.resolutions[i].width == CFF.m.I("screen_width")
			 && Screen.resolutions[i].height == CFF.m.I("screen_height"))
			{
				// If nothing matches, the index stays 0, the first listed resolution.
				Resolution_Index = i;
				return;
			}
		}
	}

	private void CheckResolution()
	{

		// For example, with 5 resolutions, pressing right at index 4 gives 5, which clamps back to
		// 4.
		Resolution_Index = Mathf.Clamp(Resolution_Index, 0, Screen.resolutions.Length - 1);

		CFF.m.Write("screen_width", Screen.resolutions[Resolution_Index].width);
		CFF.m.Write("screen_height", Screen.resolutions[Resolution_Index].height);
	}
}
