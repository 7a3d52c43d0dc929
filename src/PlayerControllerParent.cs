/*
 * Moves this object onto the camera every LateUpdate and tracks the controller visual's recent
 * motion. Movement_Forward_Vector is a decaying sum of per-frame displacements, and
 * Movement_Positions keeps the latest 100 positions. Awake sets up the history and offset and can
 * call HideController.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerControllerParent : MonoBehaviour
{
    public GvrLaserPointer m_LaserPointer;
    public Transform Controller_Visual;
    public GvrTrackedController m_GvrTrackedController;
    public Transform CameraTransform;
    public Vector3 m_OffsetVector;

    public bool HIDE_CONTROLLER_ON_AWAKE = true;

    void Awake()
    {
        Movement_Positions = new List<Vector3>();
        // The starting position minus (0, 1, 0.1).
        m_OffsetVector = transform.position - new Vector3(0.0f, 1.0f, 0.1f);
        if (HIDE_CONTROLLER_ON_AWAKE)
        {
            HideController();
        }
    }

    void Start()
    {
    }

    public Ray ForwardRay;
    public Vector3 LineForward;
    public Vector3 LineRender_1;

    public LineRenderer Show_Throw_Vector;
    public LineRenderer Show_Movement_Vector;

    public void ShowController()
    {
    }

    public void HideController()
    {
    }

    public Vector3 Movement_Forward_Vector = Vector3.zero;
    public bool LAST_POSITION_SET;
    private Vector3 Last_Position = Vector3.zero;
    public List<Vector3> Movement_Positions;
    void LateUpdate()
    {
        transform.position = CameraTransform.position;

        if (MenuLevel.m != null && MenuLevel.m.m_ConvertInput.gw.TOUCH_DOWN && Movement_Positions.Count >= 99)
        {
            Vector3 Recent_Velocity = Vector3.zero;
            float num = 0.1f;

            for (int I = 75; I < 98; I++)
            {
                Recent_Velocity += (Movement_Positions[I + 1] - Movement_Positions[I]) * 0.1f;
                num += 0.2f;
            }
        }

        if (LAST_POSITION_SET)
        {
            // Each frame the old vector is scaled by 0.75 and the new displacement added, so a
            // steady displacement d per frame settles at 4d.
            Movement_Forward_Vector = Movement_Forward_Vector * 0.75f + (Controller_Visual.position - Last_Position);
        }
        else
        {
            // The first frame has no previous position, so it contributes no motion.
            Movement_Forward_Vector = Vector3.zero;
            LAST_POSITION_SET = true;
        }
        Last_Position = Controller_Visual.position;

        Movement_Positions.Add(Last_Position);
        // Caps the history at 100 entries by dropping the oldest.
        if (Movement_Positions.Count > 100)
        {
            Movement_Positions.RemoveAt(0);
        }
    }
}
