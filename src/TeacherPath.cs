/*
 * Holds one teacher's route and the sequence for helping a student. LoadPath is a coroutine that
 * reads node names from a text file into Path_Nodes, then sets READY. VisitStudentEvent claims a
 * student from the classroom's help list and starts the teacher turning toward them. The caller
 * then polls UpdateEvent, which steps RETURNING_STATE through a timed animation sequence and
 * returns true once the teacher has turned back and the visit is over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class TeacherPath : MonoBehaviour
{
    public bool READY = false;
    public bool RUNNING = false;
    public int Current_Node = 0;
    public int Node_Modifier = 1;
    public string[] Path_Nodes;
    public BasicTeacher Basic_Teacher;

    private Vector3 Saved_Look_Dir;

    public string Last_Visited_Student = string.Empty;
    public string Student_Target = string.Empty;
    private int RETURNING_STATE = -1;
    private bool IS_RETURNING = false;

    private bool WAITING1 = false;
    private bool WAITING2 = false;

    private bool GO_TO_FRONT_AFTER_EACH_CYCLE = false;

    private TextMeshPro m_Debug_Text;
    public void SetDebugText(TextMeshPro debug_text)
    {
        m_Debug_Text = debug_text;
    }

    public IEnumerator LoadPath(int teacher_id, string folder_name, int path_index)
    {

        string class_name = "Circle";
        class_name = LINKER.m._CAMPAIGN.Current_Level.Desk_Arrangement;
        string[] path_index_translator = new string[]{ "000", "001", "002", "003", "004", "005", "006", "007", "008", "009", "010", "011", "012", "013" };


        // Only path indices 0 to 13 have a padded name. For example, teacher 2, folder A,
        // arrangement Rows and index 3 give NewQuadPaths/A/Rows_003_CC2.txt.
        string quad_path_name = "NewQuadPaths/" + folder_name + "/" + class_name + "_" + path_index_translator[path_index] + "_CC" + teacher_id + ".txt";
        

        // READ THE NAMES OF THE POINTS DOWN
        yield return ReadFromFile.m.ReadAllLines(quad_path_name);
        Debug.LogError("LOAD PATH |" + quad_path_name + "|");
        
        // Results are fetched from the shared ReadFromFile instance after the yield above.
        string[] all_nodes = ReadFromFile.m.GetAllLinesResult();
        // With GO_TO_FRONT_AFTER_EACH_CYCLE, the array gets two extra slots, both filled below
        // with this teacher's desk node name.
        if(GO_TO_FRONT_AFTER_EACH_CYCLE)
        {
            Path_Nodes = new string[all_nodes.Length + 2];
        }
        else
        {
            Path_Nodes = new string[all_nodes.Length];
        }

        
        int i = 0;
        while (i < all_nodes.Length)
        {
            Path_Nodes[i] = all_nodes[i];
            ++i;
        }


        if (GO_TO_FRONT_AFTER_EACH_CYCLE)
        {
            Path_Nodes[i] = "CC" + teacher_id + "_Desk";
            i++;
            Path_Nodes[i] = "CC" + teacher_id + "_Desk";
        }



        // READY is set only after Path_Nodes is complete, so callers can poll it.
        READY = true;
    }

	public void SetBasicTeacher(BasicTeacher basic_teacher)
    {
        Basic_Teacher = basic_teacher;
    }


    public bool VisitStudentEvent(string student_target)
    {
        
        int counter = 0;
        foreach (DolphinStudent student in LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherHelp.Students_That_Need_Help)
        {
            if (student.name == student_target)
            {
                // Removal inside the foreach is followed directly by return, so enumeration never
                // continues over the changed list.
                LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherHelp.Students_That_Need_Help.RemoveAt(counter);
                Student_Target = student_target;
                IS_RETURNING = false;
                Saved_Look_Dir = transform.forward;
                
                DolphinStudent target = LINKER.m._GAMELEVEL.Player_Character;
                // A target named by Player_Position means the player's character; any other name
                // is looked up in Students.
                if (Student_Target != LINKER.m._GAMELEVEL.Player_Position)
                {
                    target = LINKER.m._GAMELEVEL.Students[Student_Target];
                }

                Vector3 lookAt = target.transform.position;
                // Using the teacher's own height keeps the look direction level.
                lookAt.y = Basic_Teacher.Move_This_Transform.position.y;
                lookAt = lookAt - Basic_Teacher.Move_This_Transform.position;

                // TEST_TIME is the timeout for state 0 in UpdateEvent; it counts from now, so time
                // spent turning uses it up.
                TEST_TIME = Time.time + 1;
                target.Student_Animation.LowerHand();
                target.Student_Animation.GotHelped();
                Basic_Teacher.m_Animator.SetBool("isWalking", false);
                RETURNING_STATE = 0;
                StartCoroutine(Basic_Teacher.TurnToLookAt(lookAt, 2, false));

                return true;
            }
            counter ++;
        }

        return false;

    }

    private float TEST_TIME;
    /// <summary>
    /// Returns false on any frame where the teacher is turning or a visit is still running. Returns
    /// true when no visit is active or the last one just finished.
    /// </summary>
    public bool UpdateEvent()
    {
        
        if(Basic_Teacher.TURNING)
        {
            return false;
        }





        // Each state advances on its timeout or on a change in whether layer 0's current clip name
        // starts with {i}; states 0 to 2 return false.
        if (RETURNING_STATE == 0)
        {

            // State 0 to 1: after 1 s, or once an {i} clip plays, the student stops its help
            // animation and the help trigger fires, with a 3 s limit on the next state.
            if (Time.time > TEST_TIME || Basic_Teacher.m_Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name.StartsWith("{i}"))
            {                
                RETURNING_STATE = 1;
                TEST_TIME = Time.time + 3;
                DolphinStudent target = LINKER.m._GAMELEVEL.Player_Character;
                if (Student_Target != LINKER.m._GAMELEVEL.Player_Position)
                {
                    target = LINKER.m._GAMELEVEL.Students[Student_Target];
                }
                
                target.Student_Animation.StopHelping();
                Basic_Teacher.m_Animator.SetInteger("WhichClass", 1);
                Basic_Teacher.m_Animator.SetTrigger("HelpStudent");
            }
            return false;
        }

        if (RETURNING_STATE == 1)
        {
            // State 1 to 2: waits for the clip to stop being an {i} clip, or 3 s.
            if (Time.time > TEST_TIME || !Basic_Teacher.m_Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name.StartsWith("{i}"))
            {
                RETURNING_STATE = 2;
                TEST_TIME = Time.time + 3;
            }
            return false;
        }
        if (RETURNING_STATE == 2)
        {
            // State 2 to 3: waits for an {i} clip again, or 3 s, then turns the teacher toward the
            // reverse of the forward saved when the visit began.
            if (Time.time > TEST_TIME || Basic_Teacher.m_Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name.StartsWith("{i}"))
            {
                RETURNING_STATE = 3;
                TEST_TIME = Time.time + 1;
                StartCoroutine(Basic_Teacher.TurnToLookAt(-Saved_Look_Dir, 2, false));
            }
            return false;
        }
        if (RETURNING_STATE == 3)
        {
            // State 3 ends after 1 s, clearing the target and falling through to return true on
            // that same frame.
            if (Time.time > TEST_TIME)
            {
                RETURNING_STATE = -1;
                Student_Target = string.Empty;
            }
            else
            {
                return false;
            }
        }

        return true;
    }
}
