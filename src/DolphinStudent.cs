/*
 * Drives one dolphin student at a desk: it sets up props for a player or non-player role, tracks
 * which of ten quiz questions remain, and feeds question sheets to SheetRenderers. MainMenu picks
 * the role and then resets pencil and paper. NextQuestion arms a sheet swap and turns on
 * resolution picking. Update then chooses a texture resolution from the dolphin's distance to the
 * camera center and hands the matching question material to SheetRenderers. Level data is read
 * from the LINKER singleton's campaign.
 */
using UnityEngine;
using System.Collections.Generic;

public class DolphinStudent : MonoBehaviour {

    public EraserManager     Eraser_Manager;

    public GameObject        Block_Forward_Student;
    public GameObject        AreYouSure_Targets;
    public GameObject        Answer_Box_Targets;

    public StudentAnimation  Student_Animation;
    public TestVisualCheck   Test_Visual_Check;
    public SheetRenderers    Sheet_Renderer;
    public Pencils           Pencil_Controller;

    public GameObject        m_Dividers;

    public GameObject        ClassPlanner_Book;
    public GameObject        ClassPlanner_Book_Dividers;

    public GameObject        Student_Desk;

    [HideInInspector]
    public MeshRenderer      Menu_Sphere;

    public int[]             Sheet_Color_Index;

    public List<int>         UnansweredQuestions;
    public List<int>         AnsweredQuestions;

    public int               Current_Question_Index;

    public string[]          Correct_Answers_For_This_Quiz = new string[10];

    [HideInInspector]
    public bool              DOLPHIN_IS_PLAYER;

    [HideInInspector]
    public DolphinStudentUniqueness m_DolphinStudentUniqueness;

    /// <summary>
    /// Read-only in effect: the value comes from the linked DolphinStudentUniqueness, falls back to
    /// 1 when none is set, and assignments are discarded.
    /// </summary>
    public float             RAGE_MULTIPLIER {
                                        get { 
                                                  if (m_DolphinStudentUniqueness == null)
                                                  {
                                                      return 1f;
                                                  }
                                                  return m_DolphinStudentUniqueness.RAGE_MULTIPLIER; 
                        }
                                        set { 
                        /* no-op */ } 
                             }
    /// <summary>
    /// Path names come from the uniqueness component, or an empty string when it is missing; the
    /// setters ignore assigned values.
    /// </summary>
    public string            Adjacent_Pathing_Left {
                                        get { 
                                                  if (m_DolphinStudentUniqueness == null)
                                                  {
                                                      return string.Empty;
                                                  }
                                                  return m_DolphinStudentUniqueness.Adjacent_Pathing_Left; 
                        }
                                        set { 
                        /* no-op */ } 
                             }
    public string            Adjacent_Pathing_Right {
                                        get { 
                                                  if (m_DolphinStudentUniqueness == null)
                                                  {
                                                      return string.Empty;
                                                  }
                                                  return m_DolphinStudentUniqueness.Adjacent_Pathing_Right; 
                        }
                                        set { 
                        /* no-op */ } 
                             }

    public GameObject Final_Sheet_Prefab;
    [HideInInspector]
    public FinalSheet Final_Sheet;

    /// <summary>
    /// Set by NextQuestion and cleared by PutAwayPencilsAndPaper inside a level; while set, Update
    /// re-picks the sheet resolution every frame.
    /// </summary>
    private bool UPDATE_RENDER_RESOLUTION;
    /// <summary>
    /// Last resolution sent to the sheet; -1 matches no band, so the first Update after
    /// NextQuestion always loads a material.
    /// </summary>
    private int  Previous_Render_Resolution = -1;
    /// <summary>
    /// These thresholds are compared with the squared horizontal distance, and they must rise in
    /// this order for the band checks in Update to work.
    /// </summary>
    public  float Range_1024 = 10f;
    public  float Range_512 = 25f;
    public  float Range_256 = 40.5f;
    public  float Range_128 = 50f;
    public  float Range_64 = 60f;
    public  float Range_32 = 70f;

    void OnEnable() {



        AreYouSure_Targets   .SetActive(false);
        Answer_Box_Targets   .SetActive(false);
        ClassPlanner_Book    .SetActive(false);

        UnansweredQuestions = new List<int>();
               Correct_Answers_For_This_Quiz = new string[10];

        for (int i = 0; i < 10; ++i) { 
            Correct_Answers_For_This_Quiz[i] = string.Empty; 
            UnansweredQuestions.Add(i); 
        }


        Level current_level = LINKER.m._CAMPAIGN.GetCurrentLevelAndSet(LINKER.m.Current_Level_Index, false);

        m_Dividers.SetActive(current_level.Dividers == "true");
    }

    public void MainMenu(bool player, float random_range = 0f)
    {
        // Set first because the animation setup and the branches below read it.
        DOLPHIN_IS_PLAYER = player;

        Student_Animation.SetupStudentAnimation(DOLPHIN_IS_PLAYER, random_range);
                    Sheet_Renderer.SetupSheet();

        Test_Visual_Check.gameObject.SetActive(!DOLPHIN_IS_PLAYER);

        string desk_arrangement = LINKER.m._CAMPAIGN.Current_Level.Desk_Arrangement;
        string classroom_name   = LINKER.m._CAMPAIGN.Current_Level.Classroom_Name;
        // && binds tighter than ||, so the desk is hidden in every Library level, but in
        // Counseling only with the Alternate arrangement.
        if (desk_arrangement == "Alternate" && classroom_name == "Counseling" || classroom_name == "Library") {
            Student_Desk.SetActive(false);
        }
        else {
            Student_Desk.SetActive(true);
        }

        if (DOLPHIN_IS_PLAYER)
        {
            LINKER.m._GAMELEVEL.m_StudentMoves.SetForwardDirection(transform.forward);
            Block_Forward_Student.SetActive(true);
            Answer_Box_Targets   .SetActive(true);


            Level current_level   = LINKER.m._CAMPAIGN.GetCurrentLevelAndSet(LINKER.m.Current_Level_Index, false);


            bool hasDividers = (current_level.Dividers == "true");

            // Exactly one planner book is shown for the player: the divider version when the level
            // has dividers, the plain one otherwise.
            ClassPlanner_Book        .SetActive(true && !hasDividers);
            ClassPlanner_Book_Dividers.SetActive(true &&  hasDividers);
        }
        else
        {
            Block_Forward_Student.SetActive(false);
            AreYouSure_Targets   .SetActive(false);
            Answer_Box_Targets   .SetActive(false);
            ClassPlanner_Book    .SetActive(false);
            ClassPlanner_Book_Dividers.SetActive(false);

            if (Eraser_Manager != null) {
                Eraser_Manager.SetupErasers(false);
            }
        }
        // Runs the animation setup again with the same role and range, then clears the answer,
        // pencil and sheet.
        PutAwayPencilsAndPaper(random_range);
    }

    /// <summary>
    /// Moves a random answered question back to the unanswered list and requests a shuffle.
    /// AnsweredQuestions must not be empty, because Random.Range(0, 0) returns 0 and the removal
    /// would then fail.
    /// </summary>
    public void AddUnansweredQuestion() {

        int             random_index = Random.Range(0, AnsweredQuestions.Count);

        UnansweredQuestions .Add(AnsweredQuestions[random_index]);
        AnsweredQuestions.RemoveAt(random_index);
        Student_Animation.MakeShuffleRequest(true);
    }

    /// <summary>
    /// Only non-player dolphins reset here. A Current_Question_Index of -1 means no question has
    /// been shown yet.
    /// </summary>
    public void BeginQuiz(Material no_sheet, bool dummy_test = false) {

        DUMMY_TEST = dummy_test;

        if ( ! DOLPHIN_IS_PLAYER)
        {
            Current_Question_Index = -1;
            UnansweredQuestions   = new List<int>();
            AnsweredQuestions = new List<int>();
            Correct_Answers_For_This_Quiz = new string[10];

            for (int i = 0; i < 10; ++i) { 
                Correct_Answers_For_This_Quiz[i] = string.Empty; 
                // A dummy test puts all ten indices in AnsweredQuestions, so nothing is left to
                // answer until AddUnansweredQuestion hands questions back.
                if (!DUMMY_TEST)
                {
                    UnansweredQuestions.Add(i);
                }
                else
                {
                    AnsweredQuestions.Add(i);
                }
            }

            Sheet_Renderer.SetupSheet();
            Sheet_Renderer.EnableCurrent(true);
            Sheet_Renderer.SetSheetRendererMaterial(no_sheet);
        }
    }

    public bool DUMMY_TEST = false;


    /// <summary>
    /// Returns the dolphin to idle. An empty selection falls through to the default case in
    /// SetPencil, which hides the pencil.
    /// </summary>
    public void PutAwayPencilsAndPaper(float random_range)
    {
        Test_Visual_Check    .NewGame();
        Sheet_Renderer       .SetCurrentAnswer(string.Empty);
        Pencil_Controller    .SetPencil(string.Empty);

        Student_Animation    .SetupStudentAnimation(DOLPHIN_IS_PLAYER, random_range);
        Sheet_Renderer       .EnableCurrent(true);

        // Only inside a level: stops the per-frame resolution updates and shows the blank sheet.
        // If a sheet swap is still running, SheetRenderers ignores this material.
        if (LINKER.m._GAMELEVEL != null) {
            UPDATE_RENDER_RESOLUTION = false;
            Sheet_Renderer.SetSheetRendererMaterial(LINKER.m._MATERIALS.No_Sheet);
        }

    }

    /// <summary>
    /// Spawns the sheet as a child at the dolphin's local origin with no rotation and keeps a
    /// reference so CloseFinalSheet can destroy it.
    /// </summary>
    public void OpenFinalSheet(int correct, int minutes, int seconds_tens, int seconds_ones, bool player_character) {
        GameObject final_sheet = Instantiate(Final_Sheet_Prefab, Vector3.zero, Quaternion.identity);
        final_sheet.transform.parent = transform;
        final_sheet.transform.localEulerAngles = Vector3.zero;
        final_sheet.transform.localPosition    = Vector3.zero;

        Final_Sheet = final_sheet.GetComponent<FinalSheet>();

        Final_Sheet.SetupFinalSheet(correct, minutes, seconds_tens, seconds_ones, player_character);
    }

    public void CloseFinalSheet() {
        if (Final_Sheet != null) {
            Destroy(Final_Sheet.gameObject);
        }
    }

    /// <summary>
    /// Swap(false) only arms a swap. The load happens when Update next calls
    /// SetSheetRendererMaterial, which puts the new question on the hidden sheet and animates it
    /// in. Resetting the previous resolution makes that call happen on the next frame.
    /// </summary>
    public void NextQuestion(int current_question_index)
    {
        Previous_Render_Resolution = -1;
        Current_Question_Index  = current_question_index;
        Sheet_Renderer.Swap(false);
        UPDATE_RENDER_RESOLUTION = true;
    }

    void Update() {
        if (UPDATE_RENDER_RESOLUTION)
        {
            Vector3 center_pos = LINKER.m._CAMERAS.Center_Holder.position;
            Vector3 dolph_pos  = this.transform.position;
            center_pos.y = 0f;
            dolph_pos .y = 0f;
            float distsq = (center_pos - dolph_pos).sqrMagnitude;

            // Picks the first band whose threshold exceeds the squared distance. With the default
            // thresholds, 30 is not below 10 or 25 but is below 40.5, so it gives 256. Anything at
            // or past the last threshold uses 32.
            int Render_Resolution = 1024;
            if (distsq < Range_1024) {
                Render_Resolution = 1024;
            }
            else if (distsq < Range_512) {
                Render_Resolution = 512;
            }
            else if (distsq < Range_256) {
                Render_Resolution = 256;
            }
            else if (distsq < Range_128) {
                Render_Resolution = 128;
            }
            else if (distsq < Range_64) {
                Render_Resolution = 64;
            }
            else if (distsq < Range_32) {
                Render_Resolution = 32;
            }
            else {
                Render_Resolution = 32;
            }

            // Skips the reload when the band is unchanged, so a material is set only when the
            // dolphin crosses a threshold.
            if (Render_Resolution == Previous_Render_Resolution) {
                return;
            }
            Previous_Render_Resolution = Render_Resolution;

            // Materials are looked up by resolution first, then by the question index last passed
            // to NextQuestion.
            Material new_sheet_texture = CreateQuestionTexture.m.Current_Questions[Render_Resolution][Current_Question_Index];

            Sheet_Renderer.SetSheetRendererMaterial(new_sheet_texture, Correct_Answers_For_This_Quiz[Current_Question_Index]);
        }
    }

}
