/*
 * Holds debug and production switches in one instance reachable through m. In Awake, a production
 * build forces the catch and question-randomizing switches on and turns the debug displays and
 * cheats off. It also sets FORCE_CAMPAIGN_ID to 0, overriding whatever was set in the Inspector.
 * Switches not touched there, such as FORCE_LEVEL_ID or the DEBUG_ flags, keep their set values.
 */
using UnityEngine;

public class GameTesting : MonoBehaviour
{
    public static GameTesting m;

    public bool PRODUCE_ALL_QUESTIONS;

    public Vector3 prod_true_divider_goes_here;

    public bool RANDOMIZE_STUDENT_POSITION;

    public Vector3 true_false_divider_goes_here;

    public bool SHOW_TEACHER_SIGHT;
    public bool SHOW_DISTRACTION_RADIUS;
    public bool SHOW_AI_PATH;
    public bool SHOW_BULLETS;
    public bool SHOW_STUDENT_STATE;
    public bool SHOW_CURRENT_ANIMATION;

    public bool INFINITE_ERASERS;

    public bool IS_PRODUCTION_BUILD = true;
    public bool IS_DEMO_BUILD = true;
    public bool CAN_BE_CAUGHT_THROWING_ERASER = true;
    public bool CAN_BE_CAUGHT_LEANING = true;
    public bool CAN_BE_CAUGHT_LOOKING = true;

    public bool DD_CAN_CATCH_LEANING = true;

    public bool RANDOMIZE_QUESTIONS = true;

    public bool SKIP_LECTURE;
    public bool AUTO_GET_10_OF_10;

    public bool TEST_SWIM_ALL;

    /// <summary>
    /// Both force IDs default to -1, and a production build sets only the campaign ID, to 0.
    /// </summary>
    public int FORCE_CAMPAIGN_ID = -1;
    public int FORCE_LEVEL_ID = -1;

    public bool DEBUG_STUDENT_INFO;
    public bool DEBUG_TEACHER_INFO;

    public bool RUN_CRASH_TEST;

    void Awake()
    {
        m = this;

        if (IS_PRODUCTION_BUILD)
        {
            CAN_BE_CAUGHT_THROWING_ERASER = true;
            CAN_BE_CAUGHT_LEANING = true;
            CAN_BE_CAUGHT_LOOKING = true;

            RANDOMIZE_QUESTIONS = true;

            SHOW_TEACHER_SIGHT = false;
            SHOW_DISTRACTION_RADIUS = false;
            SHOW_AI_PATH = false;
            SHOW_BULLETS = false;
            SHOW_STUDENT_STATE = false;
            SHOW_CURRENT_ANIMATION = false;
            INFINITE_ERASERS = false;
            SKIP_LECTURE = false;
            AUTO_GET_10_OF_10 = false;

            FORCE_CAMPAIGN_ID = 0;
        }
    }
}
