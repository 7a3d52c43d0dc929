using UnityEngine;

public class ThrowEraser : MonoBehaviour {

    public GameObject Shot_Eraser;
    public GameObject Aim_Eraser;
    public MeshRenderer Aim_Eraser_Renderer;

    public EraserAimer Eraser_Aimer;
    public PlayerControllerParent m_Pointer;

    bool NO_TARGET_REQUIRED = true;

    public float Bullet_Modifier = 100;


    void Awake()
    {
        Aim_Eraser_Renderer.enabled = false;

        m_Pointer = LINKER.m._PlayerControllerParent;
    }

    // Update is called once per frame
    void Update () {

        // 1. DETERMINE IF THE PLAYER AIMING AN ERASER
        if (LINKER.m._GAMELEVEL.m_ConvertInput.AIMING && !LINKER.m._GAMELEVEL.m_ConvertInput.AIMING_ERASER)
        {
            // IF NOT IN GAMEPLAY MODE, IGNORE
            if (!LINKER.m._GAMELEVEL.Current_Classroom.GAME_IN_PROGRESS)
            {
                Debug.LogWarning("AIMING but teacher is not playing");
                return;
            }
            // IF NOT IN GAMEPLAY MODE, IGNORE
            if (!LINKER.m._GAMELEVEL.HIDE_SPHERE)
            {
                Debug.LogWarning("AIMING but sphere is not hidden");
                return;
            }
            // IF SHOT TOO RECENTLY -> IGNORE
            if (LINKER.m._GAMELEVEL.Player_Character.Eraser_Manager.SHOT_RECENTLY)
            {
                Debug.LogWarning("AIMING but has shot recently");
                return;
            }
            // IF SOMETHING SELECTABLE, IT LIKELY WANTS TO SELECT THAT ITEM
            GameObject go = m_Pointer.m_LaserPointer.Current_GameObject;
            if (go != null)
            {
                Debug.LogWarning("AIMING but likely wants to select a menu item");
                return;
            }
            // IF NO ERASERS, IGNORE
            if (!LINKER.m._GAMELEVEL.Player_Character.Eraser_Manager.UseEraser())
            {
                Debug.LogWarning("No available eraser");
                return;
            }
            // DIDN'T DETECT YOU SHOOTING, BUT YOU'RE BEING DISCIPLINED STILL FOR A PRIOR INFRACTION
            if (LINKER.m._GAMELEVEL.Current_Classroom.TEACHER_DISCIPLINING)
            {
                Debug.LogWarning("AIMING but student is being disciplined");
                LINKER.m._GAMELEVEL.Player_Character.Eraser_Manager.GrantEraser();
                
                LINKER.m._GAMELEVEL.m_StudentMoves.m_BubbleManager.SpawnBubble();
                return;
            }
            // TEACHER IS ANGRY
            if (LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherDiscipline.TEACHER_IS_ANGRY)
            {
                Debug.LogWarning("AIMING but teacher is ANGRY");
                LINKER.m._GAMELEVEL.Player_Character.Eraser_Manager.GrantEraser();
                LINKER.m._GAMELEVEL.m_StudentMoves.m_BubbleManager.SpawnBubble();
                return;
            }
            // TEACHER IS CURRENTLY CALMING
            if(LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherCalm.CALMING_DOWN)
            {
                Debug.LogWarning("AIMING but teacher is Calming the class down");
                LINKER.m._GAMELEVEL.Player_Character.Eraser_Manager.GrantEraser();
                return;
            }
            // OTHERWISE YOU CAN STARE TO YOUR HEART'S GOOD!
            LINKER.m._GAMELEVEL.m_ConvertInput.AIMING_ERASER = true;
            LINKER.m._GAMELEVEL.m_ConvertInput.ALLOCATED_ERASER = true;
        }
        else if (!LINKER.m._GAMELEVEL.m_ConvertInput.AIMING && LINKER.m._GAMELEVEL.m_ConvertInput.AIMING_ERASER)
        {
            if (LINKER.m._GAMELEVEL.m_ConvertInput.ALLOCATED_ERASER)
            {
                // FIRE!!!!!!!!!!!!!
                Debug.LogWarning("BAM SHOOT!");
                if (!AttemptToShoot())
                {
                    LINKER.m._GAMELEVEL.Player_Character.Eraser_Manager.GrantEraser();
                }
            }
            LINKER.m._GAMELEVEL.m_ConvertInput.AIMING_ERASER = false;
            LINKER.m._GAMELEVEL.m_ConvertInput.ALLOCATED_ERASER = false;
        }

    }

    bool AttemptToShoot()
    {
        // IF NOT CLICKED ON THE TOUCH PAD, RETURN (TO ALLOW FOR MAIN MENU NAVIGATION
        if (!LINKER.m._GAMELEVEL.m_ConvertInput.SHOOT)
        {
            Debug.LogWarning("Ready to shoot but no shoot!");
            return false;
        }

        // IF SELECTED WAS -1 THEN NO TARGET WAS SELECTED
        if (!NO_TARGET_REQUIRED && Eraser_Aimer.Current_Selected_Target == null)
        {
            Debug.LogWarning("Shoot but has no target");
            return false;
        }


        // FAIL TO THROW IF YOU ARE NOT MOVING ENOUGH
        float current_speed = m_Pointer.Movement_Forward_Vector.magnitude;
        Debug.Log("Attempt to shoot with speed " + current_speed);
        if (current_speed <= 0.01f) { return false; }


        if (GameTesting.m.CAN_BE_CAUGHT_THROWING_ERASER)
        {
            // IF TEACHER IS TELLING STUDENTS TO BE QUIET, ERASERS SHOULDN'T HIT!
            if(LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherCalm.TELLING_STUDENTS_TO_STOP_CHATTER)
            {
                return false;
            }


            foreach (BasicTeacher current_teacher in LINKER.m._GAMELEVEL.Current_Classroom.Active_TC.m_Teachers)
            {
                // FOUND A TEACHER THAT CAN'T SEE US, CONTINUE
                if (LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherDiscipline.TeacherCannotCatch(current_teacher))
                {
                    continue;
                }

                // FOUND A TEACHER THAT HAS A CLEAR VIEW OF THE KID
                // CREATE THOUGHT BUBBLE WITH KID
                LINKER.m._GAMELEVEL.m_StudentMoves.m_BubbleManager.SpawnBubble();
                // ACTIVATE DISCIPLINE!
                LINKER.m._GAMELEVEL.Current_Classroom.GetAngryAtStudent(LINKER.m._GAMELEVEL.Player_Position);

                return false;
            }
        }

        // IF TARGED WASN'T SELECTED,SHOOT FORWARD, OTHERWISE SEE IS A TARGET WAS SELECTED

        if (!NO_TARGET_REQUIRED && Eraser_Aimer.Current_Selected_Target != null)
        {
            GameObject shot_eraser = Instantiate(Shot_Eraser, m_Pointer.LineRender_1, m_Pointer.transform.rotation);
            shot_eraser.transform.forward = m_Pointer.LineForward;
            shot_eraser.transform.parent = Aim_Eraser.transform;

            // SOUND EFFECT
            LINKER.m._AUDIO.PlayAudioOneShot("EraserThrow", Vector3.zero);
        }
        else if(NO_TARGET_REQUIRED)
        {
            GameObject shot_eraser = Instantiate(Shot_Eraser, m_Pointer.m_LaserPointer.transform.position, m_Pointer.transform.rotation);
            shot_eraser.transform.forward = m_Pointer.Movement_Forward_Vector;
            shot_eraser.transform.parent = Aim_Eraser.transform;

            // SOUND EFFECT
            LINKER.m._AUDIO.PlayAudioOneShot("EraserThrow", Vector3.zero);
        }
        else           {            return false;        }
        return true;
    }
}
