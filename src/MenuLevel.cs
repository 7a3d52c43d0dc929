/*
 * Runs the menu scene. It loads the bathysphere models additively, waits until input is ready,
 * then sets up cameras, music and the player controller. Awake publishes the instance through the
 * static m field and records the forward direction used for leaning. Once READY is set, Update
 * lets the player lean the camera rig and submit the selected calendar level.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuLevel : MonoBehaviour
{
	public static MenuLevel m;
	public ConvertInput m_ConvertInput;
	public NewCalenderManager m_CalenderManager;
	public Transform Chair_Rotation_Point;
	public BubbleManager m_BubbleManager;
	public Transform View_Managers;

	public float Previous_Lean = 0;
	public float Lean_Magnitude = 0;

	public bool READY;

	float smooth = 2f;

	Vector3 Add_Player_Height = new Vector3( 0, 1, 0 );

	Vector3 Forward_Direction;

	void Awake()
	{
		m = this;
		Forward_Direction = transform.forward;
	}

	IEnumerator Start()
	{
		yield return SceneManager.LoadSceneAsync( "Models_Bathysphere", LoadSceneMode.Additive );

		while( !m_ConvertInput.I_AM_READY )
			yield return null;

		LINKER.m._CAMERAS.SetViewManagers( View_Managers );

		READY = true;

		LINKER.m._CAMERAS.SetCameraOffset( Vector3.zero, false );
		LINKER.m._CAMERAS.SetPlayerControllerPosition( new Vector3( 0, 1, 0 ) );

		LINKER.m._AUDIO.PlayAudioClip( "MainTitle", true, false );

		LINKER.m._CAMERAS.TurnOnPlayerController();
		LINKER.m._PlayerControllerParent.ShowController();
	}
	public bool SETUP_SHEET = false;

	public bool WAITING_FOR_SWAP;

	void Update()
	{

		if( READY && m_ConvertInput.SUBMIT )
		{
			// READY takes LoadSelectedLevel's result. False sends the rig back to its origin and
			// ignores further submits.
			READY = m_CalenderManager.LoadSelectedLevel();
		}
        else
        {
			float smooth = 1f;

			if( READY )
			{

				Vector3 Lean_Position = Vector3.zero;

				float Forward_Backward = 10f;

				// Only forward lean counts, clamped to 0..10 and applied opposite the forward
				// direction, so a lean of 3 targets 3 units back. The field smooth, 2, sets how
				// fast the rig follows.
				Lean_Position += Mathf.Clamp( m_ConvertInput.CHARACTER_LEAN.z, 0, Forward_Backward ) * -Forward_Direction;

				float Side_Side = 10f;

				float Side_Lean = Mathf.Clamp( m_ConvertInput.CHARACTER_LEAN.x, -Side_Side, Side_Side );

				transform.localPosition = Vector3.Lerp( transform.localPosition, Lean_Position, Time.deltaTime * this.smooth );
			}
			else
			{
				// The local smooth of 1 is the Lerp factor here, so the rig returns to the origin
				// in one frame.
				transform.localPosition = Vector3.Lerp( transform.localPosition, Vector3.zero, smooth );
			}

			// The camera follows the rig every frame except one in which a submit was handled.
			LINKER.m._CAMERAS.SetCameraPosition( transform.position );
		}
	}

	void LateUpdate()
	{

	}
}
