/*
 * Holds four ToggleTwo references for settings; nothing else happens here.
 */
using UnityEngine;

public class Settings_Controller : MonoBehaviour
{
	public ToggleTwo                    OCCULUS_Toggle;
	public ToggleTwo                    MXINVERT_Toggle;
	public ToggleTwo                    MYINVERT_Toggle;
	public ToggleTwo					FULLSCREEN_Toggle;
}
