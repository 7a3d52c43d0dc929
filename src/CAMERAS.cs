/*
 * Places the camera rig. It stores a camera offset and a start offset read in Start, reparents a
 * supplied view-manager transform under Center_Holder, and moves Player_Controller 0.4 units above
 * the positions it is given. Every frame, Update flips TOGGLE on Left Control and copies
 * Single_Camera_Holder's local position into the current level's input converter.
 */
using UnityEngine;

public class CAMERAS : MonoBehaviour
{
    public Transform View_Managers;

    public Transform Center_Holder;
    public Transform Single_Camera_Holder;
    public Transform Right_Camera_Holder;

    public float renderScale = 1.4f;
    public Vector3 Current_Camera_Offset = Vector3.zero;

    public float Previous_Lean;

    void Awake()
    {
    }

    public Vector3 Player_Height;

    public Transform Player_Controller;
    void Start()
    {
        // Despite the name, this is a full three-axis offset, and SetCameraPosition adds it to
        // every camera position.
        Player_Height = new Vector3(
            CFF.m.F("player_start_x"),
            CFF.m.F("player_start_y"),
            CFF.m.F("player_start_z")
            );
    }

    public void SetCameraOffset(Vector3 new_camera_offset, bool loading = false)
    {
        Current_Camera_Offset = new_camera_offset;
        // During loading only the offset is stored, and the controller stays where it is.
        if (!loading)
        {
            SetPlayerControllerPosition(new_camera_offset);
        }
    }

    public void LevelLoad_Turn_Off_Cameras()
    {
    }

    public void SetViewManagers(Transform view_managers)
    {
        // Any earlier view managers are destroyed before being replaced.
        if (View_Managers != null)
        {
            Destroy(View_Managers.gameObject);
        }

        View_Managers = view_managers;

        // Zeroing the local rotation and position puts the new view managers exactly on
        // Center_Holder.
        View_Managers.transform.parent = Center_Holder;
        View_Managers.transform.localEulerAngles = Vector3.zero;
        View_Managers.transform.localPosition = Vector3.zero;

        // Read after reparenting, so this is Center_Holder's world position.
        SetPlayerControllerPosition(view_managers.position);
    }

    public void SetPlayerControllerPosition(Vector3 new_position)
    {
        if (Player_Controller != null)
        {
            Player_Controller.transform.position = new_position + Vector3.up * 0.4f;
        }
    }

    public void TurnOffPlayerController()
    {
    }

    public void TurnOnPlayerController()
    {
    }

    public void SetForwardDirection(Vector3 forward)
    {
        // Looking at a point one forward vector away points this transform along forward.
        transform.LookAt(transform.position + forward);
    }

    public bool TOGGLE;
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftControl))
        {
            TOGGLE = !TOGGLE;
        }

        if (LINKER.m._GAMELEVEL != null
            && LINKER.m._GAMELEVEL.m_ConvertInput != null)
            {
                LINKER.m._GAMELEVEL.m_ConvertInput.DK2_Lean_Input = Single_Camera_Holder.localPosition;
            }
    }

    public void SetCameraPosition(Vector3 new_position)
    {
        // Sums three vectors: a position (0,0,0), an offset (1,0,0) and a start offset (0,1.6,0)
        // give (1,1.6,0).
        transform.position = new_position + LINKER.m._CAMERAS.Current_Camera_Offset + LINKER.m._CAMERAS.Player_Height;
    }
}
