/*
 * Switches the two page cameras between their live and saved render textures so the middle page
 * can show a still image while the calendar turns a page. Start points each camera at its live
 * texture and stores the middle page's two materials. StartSwap sends both cameras to the saved
 * textures and shows those on the middle page. UpdateSwap1 and then UpdateSwap2 each give one
 * camera back its live texture, and the direction decides which side goes first.
 */
using UnityEngine;

public class DoCalendarCameraSwap : MonoBehaviour {
	public RenderTexture CalendarLeft,CalendarLeftSaved;
	public RenderTexture CalendarRight,CalendarRightSaved;
	public Camera CameraLeft;
	public Camera CameraRight;
	public Material PageMiddleLeft;
	public Material PageMiddleRight;
	public Renderer Middle_Page;
	void Start () {
		// Renderer.materials hands back this renderer's own material instances, so the SetTexture
		// calls below change only this middle page and no shared material asset.
		PageMiddleLeft = Middle_Page.materials[0];
		PageMiddleRight = Middle_Page.materials[1];
		CameraLeft.targetTexture = CalendarLeft;
		CameraRight.targetTexture = CalendarRight;
	}

	public void StartSwap(bool LEFT_NOT_RIGHT){
		Debug.Log("START SWAP "+LEFT_NOT_RIGHT);
		CameraLeft.targetTexture = CalendarLeftSaved;
		CameraRight.targetTexture = CalendarRightSaved;
		PageMiddleRight.SetTexture("_MainTex", CalendarRightSaved);
		PageMiddleLeft.SetTexture("_MainTex", CalendarLeftSaved);
	}

	public void UpdateSwap1(bool LEFT_NOT_RIGHT){
		Debug.Log("UPDATESWAP1 "+LEFT_NOT_RIGHT);
		if(LEFT_NOT_RIGHT){
			Debug.Log("UPDATESWAP1 LEFT NOT RIGHT");
			CameraRight.targetTexture = CalendarRight;
		}else{
			CameraLeft.targetTexture = CalendarLeft;
		}
	}

	public void UpdateSwap2(bool LEFT_NOT_RIGHT){
		if(LEFT_NOT_RIGHT){
			Debug.Log("UPDATESWAP2 LEFT NOT RIGHT");
			CameraLeft.targetTexture = CalendarLeft;
		}else{
			CameraRight.targetTexture = CalendarRight;
		}
	}
	public void EndSwap(bool LEFT_NOT_RIGHT){
		Debug.Log("EndSwap "+LEFT_NOT_RIGHT);
		PageMiddleLeft.SetTexture("_MainTex", CalendarLeftSaved);
		PageMiddleRight.SetTexture("_MainTex", CalendarRightSaved);
	}
}
