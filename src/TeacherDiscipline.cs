/*
 * Holds a teacher's discipline flags and the tests for catching the player leaning.
 * TeacherCannotCatch clears the player when the teacher is too far away or facing away, using a
 * sight distance and angle looked up per teacher name through CFF. DontCatchLean clears the player
 * when lean catching is off, no quiz is running, the teacher is angry or the calm-down speech is
 * playing.
 */
using UnityEngine;

public class TeacherDiscipline : AIComponent
{
    public bool TEACHER_IS_ANGRY = false;
    public bool DISCIPLINING_STUDENT = false;
    public bool DISCIPLINING_PLAYER = false;
    public bool CAUGHT_PLAYER_AND_WILL_DISCIPLINE = false;
    public bool WRITE_MARKS_ON_BOARD = false;

    /// <summary>
    /// Returns true when this teacher cannot see the player. Both limits are inclusive, so a player
    /// exactly at the sight distance or the sight angle is not caught.
    /// </summary>
    public bool TeacherCannotCatch(BasicTeacher basic_teacher)
    {
        string TEACHER_TRANSFORM_NAME = basic_teacher.Teacher_Name;
        Transform MOVING = basic_teacher.Move_This_Transform;

        //special case for the DD so they cannot catch you leaning
        if (TEACHER_TRANSFORM_NAME == "DD" && GameTesting.m.DD_CAN_CATCH_LEANING == false)
        {
            return true;
        }

        float diff = (MOVING.position - LINKER.m._GAMELEVEL.Player_Character.transform.position).magnitude;

        //ante factor: needs to be close enough to see, outside of range means 100% not caught
        if (diff >= CFF.m.F("ai_sight_distance^" + TEACHER_TRANSFORM_NAME))
        {
            return true;
        }

        //ante factor: needs to be looking in the right direction, outside of sight clears them 100%
        float angle = Vector3.Angle(basic_teacher.Forward_Look.forward, -MOVING.position + LINKER.m._GAMELEVEL.Player_Character.transform.position);
        if (angle >= CFF.m.F("ai_sight_angle^" + TEACHER_TRANSFORM_NAME))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true when a lean should not be caught. A missing GameTesting instance also counts as
    /// true.
    /// </summary>
    public bool DontCatchLean()
    {
        if(GameTesting.m == null)
        {
            return true;
        }
        if(GameTesting.m.CAN_BE_CAUGHT_LEANING == false)
        {
            return true;
        }
        if(LINKER.m._GAMELEVEL.Current_Classroom.GAME_IN_PROGRESS == false)
        {
            return true;
        }
        if(TEACHER_IS_ANGRY == true)
        {
            return true;
        }
        if(LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherCalm.TELLING_STUDENTS_TO_STOP_CHATTER == true)
        {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Rotates v about the Y axis by angle degrees and leaves y unchanged. For example, (1,0,0)
    /// turned by 90 degrees gives x = 0 and z = -1.
    /// </summary>
    public Vector3 RotateY(Vector3 v, float angle)
    {
        angle = Mathf.Deg2Rad * angle;
        float sin = Mathf.Sin(angle);
        float cos = Mathf.Cos(angle);

        float tx = v.x;
        float tz = v.z;
        v.x = (cos * tx) + (sin * tz);
        v.z = (cos * tz) - (sin * tx);

        return v;
    }
}
