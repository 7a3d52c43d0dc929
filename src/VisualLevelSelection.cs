/*
 * Each frame, selects the calendar block whose name matches the object under the player's laser
 * pointer, and records whether the pointer is on anything.
 */
using UnityEngine;

public class VisualLevelSelection : MonoBehaviour {

    public NewCalenderManager m_NewCalenderManager;

    public bool Aimed_At_Level = false;

    PlayerControllerParent m_Pointer;

    void Awake()
    {
        // The pointer is cached in Awake, so LINKER's player controller parent must already be set
        // by then.
        m_Pointer = LINKER.m._PlayerControllerParent;
    }

    float Max_View_Distance = 500;

    void Update() {        
        GameObject m_GameObject = m_Pointer.m_LaserPointer.Current_GameObject;

        if( m_GameObject != null )
        {
            Aimed_At_Level = true;

            m_NewCalenderManager.SelectBlock( m_GameObject.name );
        }
        else
        {
            Aimed_At_Level = false;
        }
	}
}
