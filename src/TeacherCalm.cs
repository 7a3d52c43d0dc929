/*
 * Teacher behaviour that calms a chattering class. Each teacher that reports in through
 * StartComponent joins Teachers_Waiting. When every active teacher has reported, chatter begins
 * and m_Teach walks to the chalkboard point. On arrival, if CALMING_DOWN is set, StopClassChatter
 * turns the teacher and plays the speech, then ends the chatter and sends the teacher on to Node5.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TeacherCalm : AIComponent
{
    public bool CALMING_DOWN = false;
    public bool TELLING_STUDENTS_TO_STOP_CHATTER = false;
}

public class TeacherCalm_SinglePlus : TeacherCalm
{
    //FOR CALMING DOWN THE CLASS
    //--------------------------------
    public List<BasicTeacher> Teachers_Waiting;

    public override void ResetComponent()
    {
        CALMING_DOWN = false;
        TELLING_STUDENTS_TO_STOP_CHATTER = false;
        // The list is created here, so ResetComponent must run before the first StartComponent.
        Teachers_Waiting = new List<BasicTeacher>();

        // Stopping by name works because the coroutine is started by name in CheckDestination.
        StopCoroutine("StopClassChatter");
        LINKER.m._GAMELEVEL.Current_Classroom.StopChatter();
    }

    public override void StartComponent(BasicTeacher basic_teacher)
    {
        Teachers_Waiting.Add(basic_teacher);
        // The check is for an exact match with the active teacher count, and a teacher that
        // reports twice is counted twice.
        if (Teachers_Waiting.Count == LINKER.m._GAMELEVEL.Current_Classroom.Active_TC.m_Teachers.Length)
        {
            LINKER.m._GAMELEVEL.Current_Classroom.StartChatter();
            m_Teach.BeginMovement(new string[] { m_Teach.Chalkboard_Move_Point });
        }
    }

    public override void StopComponent()
    {
        ResetComponent();
    }

    /// <summary>
    /// Returns true, and starts the speech, only when calming is on and the teacher has arrived at
    /// the chalkboard point.
    /// </summary>
    public override bool CheckDestination(BasicTeacher basic_teacher)
    {
        if (CALMING_DOWN == false)
        {
            return false;
        }

        if (m_Teach.Destination_MovePoint.name != m_Teach.Chalkboard_Move_Point)
        {
            return false;
        }

        Debug.LogWarning("CALM DOWN SPEECH");
        StartCoroutine("StopClassChatter");

        return true;
    }

    IEnumerator StopClassChatter()
    {
        yield return StartCoroutine(m_Teach.TurnToLookAt(m_Teach.Speech_Direction.normalized, 2f, false));

        TELLING_STUDENTS_TO_STOP_CHATTER = true;

        if (LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherDiscipline.TEACHER_IS_ANGRY == false)
        {
            LINKER.m._AUDIO.PlayAudioOneShot("50-speech1", transform.position);
            m_Teach.AnimateOnce(50);
            // The first loop waits for the clip to leave the "{i}" clips, and the second waits for
            // it to return to them. Together they let the whole speech animation play before
            // chatter stops.
            while (m_Teach.m_Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name.StartsWith("{i}") == true)
            {
                yield return null;
            }
            while (m_Teach.m_Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name.StartsWith("{i}") == false)
            {
                yield return null;
            }
            LINKER.m._GAMELEVEL.Current_Classroom.StopChatter();
        }

        CALMING_DOWN = false;
        TELLING_STUDENTS_TO_STOP_CHATTER = false;
        // The flags are cleared even when an angry teacher skips the speech.
        m_Teach.PATHING_TO_DESTINATION = false;

        m_Teach.ArrivedAtNewNode("Node5");
    }
}
