/*
 * Holds per-seat settings for a dolphin: path names, a rage multiplier and an offset. On Awake it
 * is linked to a DolphinStudent fetched from the dolphin pool, if LINKER exists.
 */
using UnityEngine;

public class DolphinStudentUniqueness : MonoBehaviour {
	
	public string 		 Adjacent_Pathing_Left;
	public string 		 Adjacent_Pathing_Right;

	public float   RAGE_MULTIPLIER = 1f;

	public Vector3 		 Position_Offset;

	public DolphinStudent m_DolphinStudent;

	public Vector3 GetCameraOffset()
    {
		return m_DolphinStudent.transform.position;
	}

    void Awake()
    {
        if (LINKER.m == null)
        {
            return;
        }

        m_DolphinStudent = LINKER.m._DOLPHINPOOL.GetDolphinPrefab(this);
    }

    void OnDrawGizmos() {
        // Gizmo tint: 0 gives blue, 0.5 green and 1.25 nearly red; above 1.25 the previous gizmo
        // color is kept.
        if (RAGE_MULTIPLIER <= 0.5f)
        {
            Gizmos.color = new Color(0f, RAGE_MULTIPLIER * 2f, 1f - (RAGE_MULTIPLIER * 2f));
        }
        else if (RAGE_MULTIPLIER <= 1.25f)
        {
            Gizmos.color = new Color((RAGE_MULTIPLIER - 0.5f) * 1.33f, (1.25f - RAGE_MULTIPLIER) * 1.33f, 0f);
        }
        Gizmos.DrawCube(transform.position, new Vector3(0.5f, 5f, 0.5f));
    }

}
