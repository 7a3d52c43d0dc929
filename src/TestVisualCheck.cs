/*
 * Keeps a rage meter for one student that fills while GotHit keeps being called and drains
 * otherwise. GotHit opens a 0.25 s hit window, and Update adds rage during it. When the meter is
 * full and the student's RaiseAngerLevel succeeds, the classroom turns on the player and the
 * student stays RAGING until the teacher's anger ends. The meter reaches the animator as the
 * AngerLevel float.
 */
using UnityEngine;

public class TestVisualCheck : MonoBehaviour
{

    private float Max_Rage;
    public float Current_Rage;
    public float Hit_Timer;
    public float NextAngerSquack_Timer;
    public bool CAN_BE_CAUGHT_LOOKING = true;
    public DolphinStudent m_DolphinStudent;
    public bool RAGING = false;
    
	/// <summary>
	/// Resets the meter and state, but not animations or Max_Rage.
	/// </summary>
	public void NewGame () {
        Current_Rage = 0;
        Hit_Timer = 0;
        RAGING = false;
	}

	void Update ()
    {


        // While raging, the student holds. It gloats once the classroom has no pending
        // catch-and-discipline, and stops when the teacher calms, after which metering resumes in
        // this same frame.
        if(RAGING)
        {
            if(LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherDiscipline.TEACHER_IS_ANGRY)
            {
                if(LINKER.m._GAMELEVEL.Current_Classroom.CAUGHT_PLAYER_AND_WILL_DISCIPLINE)
                {
                    if(GameTesting.m.DEBUG_STUDENT_INFO && m_DolphinStudent.name == "Row1Student2")
                    {
                        Debug.Log("CAUGHT_PLAYER_AND_WILL_DISCIPLINE " + Time.time);
                    }
                    return;
                }

                if (GameTesting.m.DEBUG_STUDENT_INFO && m_DolphinStudent.name == "Row1Student2")
                {
                    Debug.Log(m_DolphinStudent.gameObject.name + " is done raging");
                }
                m_DolphinStudent.Student_Animation.Gloat();
                return;
            }
            m_DolphinStudent.Student_Animation.DoneGloat();
            RAGING = false;
        }

        if(LINKER.m._GAMELEVEL != null)
        {
            if (LINKER.m._GAMELEVEL.Current_Classroom.TEACHER_DISCIPLINING)
            {
                return;
            }
            if (!LINKER.m._GAMELEVEL.Current_Classroom.GAME_IN_PROGRESS)
            {
                // Max_Rage gets its value, 3, here on frames outside a game, and rage does not
                // change on those frames.
                Max_Rage = 3;
                return;
            }     
        }
        

        if (!CAN_BE_CAUGHT_LOOKING)
        {
            return;
        }


        // With continuous hits, multiplier 1 and no lean, the meter gains 1 per second and fills 3
        // in 3 s; leaning past magnitude 2 cuts that to 2.4 s. Without hits it drains 1 per
        // second.
        float rage_filler = 0;
        if (Time.time < Hit_Timer)
        {
            rage_filler += Time.deltaTime;
            if(LINKER.m._GAMELEVEL.m_ConvertInput != null && LINKER.m._GAMELEVEL.m_ConvertInput.CHARACTER_LEAN.magnitude > 2)
            {
                rage_filler *= 1.25f;
            }
            rage_filler *= m_DolphinStudent.RAGE_MULTIPLIER;
        }
        else
        {
            rage_filler -= Time.deltaTime * 1;
        }

        // Clamping keeps rage between 0 and Max_Rage, so the full check below can compare with
        // equality.
        Current_Rage = Mathf.Clamp(Current_Rage + rage_filler, 0, Max_Rage);


        if (Time.time < Hit_Timer && Current_Rage == Max_Rage)
        {
            
            if(GameTesting.m.DEBUG_STUDENT_INFO && m_DolphinStudent.name == "Row1Student2")
            {
                Debug.Log("Anger Raising ");
            }
            // Rage resets to 0 even when RaiseAngerLevel returns false, so filling must start
            // over.
            if (m_DolphinStudent.Student_Animation.RaiseAngerLevel())
            {
                if (GameTesting.m.DEBUG_STUDENT_INFO && m_DolphinStudent.name == "Row1Student2")
                {
                    Debug.LogWarning(m_DolphinStudent.gameObject.name + " is raging at the student");
                }
                LINKER.m._GAMELEVEL.Current_Classroom.GetAngryAtStudent(LINKER.m._GAMELEVEL.Player_Position);
                m_DolphinStudent.Student_Animation.SnitchOnPlayer();
                RAGING = true;
                // Contains keeps the student listed once even after repeated rages.
                if (!LINKER.m._GAMELEVEL.Angry_Dolphin_Students.Contains(m_DolphinStudent))
                {
                    LINKER.m._GAMELEVEL.Angry_Dolphin_Students.Add(m_DolphinStudent);
                }
            }
            Current_Rage = 0;
        }

        
        // Passes the meter to the animator as a fraction from 0 to 1.
        m_DolphinStudent.Student_Animation.m_Animator.SetFloat("AngerLevel", Current_Rage / Max_Rage);
    }

    public bool GotHit()
    {
        // When the testing flag is off, the hit window is not opened, but true is still returned
        // so the bullet is destroyed.
        if(!GameTesting.m.CAN_BE_CAUGHT_LOOKING)
        {
            return true;
        }
        Hit_Timer = Time.time + 0.25f;
        return true;
    }    
}
