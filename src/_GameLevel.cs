/*
 * Drives one classroom level: it loads the scenes, finds the students, runs the quiz answer sheet
 * and scores it. Awake registers the object on LINKER; the Start coroutine waits for StudentMoves
 * and ConvertInput, loads the classroom scene, blocks until ClassroomSpawned and DesksSpawned have
 * reported, scans the desks, waits for every pathfinding set to build, loads the models scene and
 * starts the quiz. Update is a state machine on Menu_Index that pages through questions, confirms
 * submission and handles the final sheet buttons. Answered_Questions, Current_Question_Index and
 * selection are shared by the paging, answer-marking and scoring methods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Values for Menu_Index; Update acts on only six of them: WaitForTeacher, PLAYING, both AreYouSure
/// states and both FinalSheet states.
/// </summary>
public enum GameStates
{
    MAIN_MENU, LEVEL_INTRO_MENU, TEACHER_INTRO, WaitForTeacher, PLAYING, WRONG_ANSWER_SUBMITTED, FINAL_QUIZ_RESULTS, LEVEL_AWARDS, GAME_OVER, CALMING_DOWN, AreYouSureNo, AreYouSureYes, FinalSheet_Menu, FinalSheet_PlayAgain
}



public class GameLevel : MonoBehaviour
{
    /// <summary>
    /// Raised by TeacherStartsQuiz when any handler is attached.
    /// </summary>
    public static System.Action OnTeacherStartQuiz;

    public StudentMoves m_StudentMoves;
    public ConvertInput m_ConvertInput;

    /// <summary>
    /// Non-player students keyed by GameObject name; LookForDesks skips a second student with the
    /// same name.
    /// </summary>
    public Dictionary<string, DolphinStudent> Students;

    public GameStates Menu_Index;
    public float Distracted_Timer;
    public float Lean_Magnitude;
    public bool[] Eraser_Target_Hit_Array;

    public bool CLASSROOM_READY;

    // CLASSROOM PREFAB
    public Classroom Current_Classroom;

    // TEACHER PREFABS
    public Dictionary<string, LoadPathfindingForAllTeachers> Preloaded_Pathfinding;



    // HIDDEN PUBLIC OBJECTS
    [HideInInspector]
    public string selection=string.Empty;

    /// <summary>
    /// One slot per question holding the chosen letter or an empty string; Start fills ten, and
    /// PLAYING indexes it by Current_Question_Index, so it needs at least Max_Questions entries.
    /// </summary>
    [HideInInspector]
    public List<string> Answered_Questions;
    [HideInInspector]
    public List<DolphinStudent> All_Other_Students;

    /// <summary>
    /// Desk name set by DesksSpawned; LookForDesks makes the student whose GameObject has this name
    /// the player.
    /// </summary>
    public string Player_Position = string.Empty;

    public int Player_Index = -1;
    [HideInInspector]
    public DolphinStudent Player_Character;

    /// <summary>
    /// True during the quiz: StudentMoves only applies lean while it is set, and EndQuiz clears it.
    /// </summary>
    public bool HIDE_SPHERE;
    public bool SETUP_SHEET;
    public bool WAITING_FOR_SWAP;
    /// <summary>
    /// HighlightClassPlanner keeps cycling while this is true; Start clears it when play begins.
    /// </summary>
    public bool SELECTING_MENU_ITEM;
    /// <summary>
    /// Set at the end of Start; Update here and in StudentMoves do nothing until then.
    /// </summary>
    public bool GAMELEVEL_READY;

    /// <summary>
    /// Kept within 0..Max_Questions-1 by the paging wrap-around.
    /// </summary>
    int Current_Question_Index;

    // PARENT OF DESK CONTAINER
    Transform Desk_Container;

    // ESCAPE VARIABLES
    public int Times_Caught;
    public float time_passed;
    public List<DolphinStudent> Angry_Dolphin_Students;

    void Awake()
    {
        // Registered in Awake so other scripts can reach this level through LINKER during their
        // own setup.
        LINKER.m._GAMELEVEL = this;

        Students = new Dictionary<string, DolphinStudent>();
        Eraser_Target_Hit_Array = new bool[1000];

        GAMELEVEL_READY = false;

        All_Other_Students = new List<DolphinStudent>();

        Preloaded_Pathfinding = new Dictionary<string, LoadPathfindingForAllTeachers>();

        Angry_Dolphin_Students = new List<DolphinStudent>();
    }

    void OnDestroy()
    {
        // Returns the pooled student prefabs when the level object is destroyed.
        LINKER.m._DOLPHINPOOL.ReleaseDolphinPrefabs();
    }

    IEnumerator Start()
    {
        // Both scripts raise I_AM_READY at the end of their own start-up, e.g. StudentMoves after
        // handing the camera its view managers.
        while (!m_StudentMoves.I_AM_READY) { yield return null; }
        while (!m_ConvertInput.I_AM_READY) { yield return null; }


        Debug.Log(":::::: Level " + LINKER.m._CAMPAIGN.Current_Campaign.Campaign_ID + ":" + LINKER.m.Current_Level_Index);
        // The classroom name picks both scenes: the classroom scene here and the additive models
        // scene later.
        string next_classroom_name = LINKER.m._CAMPAIGN.GetCurrentLevelAndSet(LINKER.m.Current_Level_Index,false).Classroom_Name;

        // LOAD INTO CHOSEN CLASSROOM
        LINKER.m.LoadLevel("3-CLASSROOM_" + next_classroom_name);

        // Only DesksSpawned and ClassroomSpawned fill these, so the coroutine stalls here until
        // both have been called.
        while (Desk_Container == null) { yield return null; }
        while (Current_Classroom == null) { yield return null; }

        // Must follow DesksSpawned, since matching the player desk reads Player_Position.
        LookForDesks(Desk_Container);

        // WAIT FOR PATHFINDING DATA
        bool wait_for_pathfinding = true;

        // Rechecks every preloaded pathfinding set once per frame until all report BUILT; with
        // none loaded it passes after one frame.
        while (wait_for_pathfinding)
        {
            wait_for_pathfinding = false;

            foreach (KeyValuePair<string,LoadPathfindingForAllTeachers> kvp in Preloaded_Pathfinding)
            {
                if (!kvp.Value.BUILT)
                {
                    wait_for_pathfinding = true;
                    break;
                }
            }
            yield return null;
        }

        // Additive, so the classroom scene stays loaded alongside the models.
        yield return SceneManager.LoadSceneAsync("Models_" + next_classroom_name, LoadSceneMode.Additive);

        // From here Update and StudentMoves start running their per-frame logic.
        GAMELEVEL_READY = true;


        // START PLAYING LEVEL!
        SELECTING_MENU_ITEM = false;

        // STOP AUDIO
        LINKER.m._AUDIO.PlayAudioClip("NoMusic", false, true);
        LINKER.m._AUDIO.PlayAudioOneShot("StartGame", Vector3.zero);

        // ALL MULTIFUNC
        foreach (PhysicsCollapse current_pc in FindObjectsOfType(typeof(PhysicsCollapse)))
        {
            current_pc.Setup();
        }

        // RESPAWNING ERASERS
        foreach (RespawnEraserTriggers current_ret in FindObjectsOfType(typeof(RespawnEraserTriggers)))
        {
            current_ret.Setup();
        }


        // ENTERED LEVEL FEEDBACK
        LINKER.m._GAMELEVEL.Menu_Index = GameStates.WaitForTeacher;

        // MAKE STUDENTS REACT
        foreach (DolphinStudent ds in All_Other_Students)
        {
            // Other students start on the first WaitForTeacher frame.
            ds.BeginQuiz(LINKER.m._MATERIALS.WaitForTeacher[0], false);
        }
        


        // TURN ON ERASERS + START AS GENTLE TEACHER
        Player_Character.Eraser_Manager.SetupErasers(true);
        Player_Character.Sheet_Renderer.EnableCurrent(true);


        // SETUP QUESTION ARRAY
        Answered_Questions = new List<string>();
        for (int i= 0; i < 10; i++)
        {
            Answered_Questions.Add(string.Empty);
        }

        HIDE_SPHERE = true;

        Current_Question_Index = 0;

        
        // START TEACHER
        Debug.Log("<b><color=blue>Start Quiz</color></b>");

        // TEACHER STARTS SPEAKING
        LINKER.m._GAMELEVEL.Current_Classroom.Classroom_StartQuiz();



        // GENERATE QUESTIONS
        CreateQuestionTexture.m.GenerateSomeQuestions(1);

        // RESET TIMES CAUGHT
        Times_Caught = 0;
    }
    /// <summary>
    /// Called once the classroom exists; releases the wait in Start.
    /// </summary>
    public void ClassroomSpawned(Classroom classroom)
    {
        Current_Classroom = classroom;
    }
    /// <summary>
    /// Stores the player's desk name and the container that LookForDesks will scan.
    /// </summary>
    public void DesksSpawned(Transform desk_container,DolphinStudentUniqueness player_position)
    {
        Player_Position = player_position.name;

        Desk_Container = desk_container;
    }
    // Update is called once per frame
    void Update()
    {
        if (!GAMELEVEL_READY) return;

        switch (LINKER.m._GAMELEVEL.Menu_Index)
        {
            case GameStates.WaitForTeacher:
                LINKER.m._CAMERAS.TurnOnPlayerController();

                // A true result means the sheet material is still swapping, so the state does
                // nothing more this frame; Frame_Index picks the animation frame.
                WAITING_FOR_SWAP = Player_Character.Sheet_Renderer.SetSheetRendererMaterial(LINKER.m._MATERIALS.WaitForTeacher[LINKER.m.Frame_Index]);

                // WAIT FOR MATERIALS TO SWAP FIRST
                if (WAITING_FOR_SWAP) break;

                // IGNORE ALL INPUTS WAITING FOR CLASSROOM TO BE READY TO START
                if (!LINKER.m._GAMELEVEL.Current_Classroom.GAME_IN_PROGRESS) break;

                // Tells PLAYING to restore the pencil on its first settled frame.
                SETUP_SHEET = true;

                // START OUT ON FIRST QUESTION
                Current_Question_Index = 0;
                
                Player_Character.Sheet_Renderer.Swap(false);

                // Picks a new student to share the player's question before play begins.
                WhoHasNextQuestionRight();
                LINKER.m._GAMELEVEL.Menu_Index = GameStates.PLAYING;
                break;

            case GameStates.AreYouSureYes:
                WAITING_FOR_SWAP = Player_Character.Sheet_Renderer.SetSheetRendererMaterial(LINKER.m._MATERIALS.AreYouSureYes[LINKER.m.Frame_Index]);

                // WAIT FOR MATERIALS TO SWAP FIRST
                if (WAITING_FOR_SWAP) break;

                Player_Character.AreYouSure_Targets.SetActive(true);
                Player_Character.Answer_Box_Targets.SetActive(false);

                // On Yes, submit ends the quiz and left moves back to No.
                if (m_ConvertInput.SUBMIT)
                {
                    EndQuiz();
                }
                else if (m_ConvertInput.CURSOR_LEFT)
                {
                    LINKER.m._GAMELEVEL.Menu_Index = GameStates.AreYouSureNo;
                }

                break;

            case GameStates.AreYouSureNo:

                WAITING_FOR_SWAP = Player_Character.Sheet_Renderer.SetSheetRendererMaterial(LINKER.m._MATERIALS.AreYouSureNo[LINKER.m.Frame_Index]);

                // WAIT FOR MATERIALS TO SWAP FIRST
                if (WAITING_FOR_SWAP) break;

                Player_Character.AreYouSure_Targets.SetActive(true);
                Player_Character.Answer_Box_Targets.SetActive(false);

                // Submitting on No cancels: the sheet swaps back, the pencil clears and play
                // resumes on the same question.
                if (m_ConvertInput.SUBMIT)
                {
                    LINKER.m._GAMELEVEL.Menu_Index = GameStates.PLAYING;

                    Player_Character.Sheet_Renderer.Swap(true);

                    SETUP_SHEET = true;
                    Player_Character.Pencil_Controller.SetPencil(string.Empty);

                    WhoHasNextQuestionRight();
                }
                else if (m_ConvertInput.CURSOR_RIGHT)
                {
                    LINKER.m._GAMELEVEL.Menu_Index = GameStates.AreYouSureYes;
                }

                break;

            case GameStates.FinalSheet_Menu:
                // Waits with a log until the final sheet exists.
                if (Player_Character.Final_Sheet == null)
                {
                    Debug.Log("FINAL SHEET NULL! ");
                    break;
                }

                // Input is ignored while the sheet hides its buttons.
                if(Player_Character.Final_Sheet.HIDE_BUTTONS)
                {
                    break;
                }
                else if (m_ConvertInput.CURSOR_UP)
                {
                    // Button 1 pairs with FinalSheet_PlayAgain and button 0 with FinalSheet_Menu.
                    Player_Character.Final_Sheet.SetFinalSheetButton(1);
                    LINKER.m._GAMELEVEL.Menu_Index = GameStates.FinalSheet_PlayAgain;
                }
                else if (m_ConvertInput.SUBMIT)
                {
                    // State is reset to WaitForTeacher before moving on to the next campaign
                    // level.
                    LINKER.m._GAMELEVEL.Menu_Index = GameStates.WaitForTeacher;

                    // LOAD INTO NEXT CLASSROOM
                    LINKER.m._CAMPAIGN.NextCampaignLevel(true);
                }
                break;

            case GameStates.FinalSheet_PlayAgain:
                if (Player_Character.Final_Sheet == null)  break;
                if (Player_Character.Final_Sheet.HIDE_BUTTONS)
                {
                    break;
                }
                else if (m_ConvertInput.CURSOR_DOWN)
                {
                    Player_Character.Final_Sheet.SetFinalSheetButton(0);
                    LINKER.m._GAMELEVEL.Menu_Index = GameStates.FinalSheet_Menu;
                }
                else if (m_ConvertInput.SUBMIT)
                {
                    // Play again removes the final sheet, re-enables the quiz sheet and reloads
                    // through LoadLevel with no argument.
                    Destroy(Player_Character.Final_Sheet.gameObject);

                    // RESERVE SHEET FOR GAMEPLAY
                    Player_Character.Sheet_Renderer.EnableCurrent(true);

                    LINKER.m.LoadLevel();
                }
                break;

            // The sheet index combines question and colour: with Max_Questions 10, question 3 and
            // colour index 2 it is 3 + 2 * 10 = 23.
            case GameStates.PLAYING:
                // WE KNEW THESE LEVELS,NOW TIME TO PLAY!!!

                // WAIT FOR MATERIALS TO SWAP FIRST
                WAITING_FOR_SWAP = Player_Character.Sheet_Renderer.SetSheetRendererIndex(Current_Question_Index + Player_Character.Sheet_Color_Index[Current_Question_Index] * CreateQuestionTexture.m.Max_Questions
                    , Answered_Questions[Current_Question_Index]);

                if (WAITING_FOR_SWAP) break;

                // IF ALREADY MARKED AS SETUP THEN RESET PENCIL
                if (SETUP_SHEET)
                {
                    // Consumed once, so the pencil is set to the current selection only after a
                    // page change settles.
                    SETUP_SHEET = false;
                    Player_Character.Pencil_Controller.SetPencil(selection);
                }
                Player_Character.AreYouSure_Targets.SetActive(false);
                Player_Character.Answer_Box_Targets.SetActive(true);


                // Page left
                if (m_ConvertInput.PAGE_LEFT)
                {
                    Current_Question_Index--;
                    if (Current_Question_Index < 0)
                    {
                        // Wraps backward, e.g. from 0 to 9 when there are ten questions.
                        Current_Question_Index = CreateQuestionTexture.m.Max_Questions - 1;
                    }
                    Player_Character.Sheet_Renderer.Swap(true);
                    
                    SETUP_SHEET = true;
                    Player_Character.Pencil_Controller.SetPencil(string.Empty);

                    WhoHasNextQuestionRight();
                }
                // Page right
                else if (m_ConvertInput.PAGE_RIGHT)
                {
                    Current_Question_Index++;
                    if (Current_Question_Index > CreateQuestionTexture.m.Max_Questions - 1)
                    {
                        // Wraps forward past the last question back to the first.
                        Current_Question_Index = 0;
                    }

                    Player_Character.Sheet_Renderer.Swap(false);
                    
                    SETUP_SHEET = true;
                    Player_Character.Pencil_Controller.SetPencil(string.Empty);

                    WhoHasNextQuestionRight();
                }
                break;
        }
    }

    /// <summary>
    /// Opens the submit confirmation with No selected, so a single submit does not end the quiz.
    /// </summary>
    public void SwapToSubmitAnswers()
    {
        LINKER.m._GAMELEVEL.Menu_Index = GameStates.AreYouSureNo;

        Player_Character.Sheet_Renderer.Swap(true);
        Player_Character.Pencil_Controller.SetPencil(string.Empty);
    }


    public void TeacherStartsQuiz()
    {
        // The selected answer starts at a when the teacher starts the quiz.
        selection = "a";

        // The music clip's length becomes the clock's run time.
        float song_length = LINKER.m._AUDIO.PlayAudioClip(LINKER.m._GAMELEVEL.Current_Classroom.Audio_Music_Name);

        Debug.LogError("Got length as " + song_length);

        LINKER.m._GAMELEVEL.Current_Classroom.Clock_Controller.Start_ClockTick(song_length);

        // TELL OTHERS THE QUIZ HAS STARTED
        if(OnTeacherStartQuiz != null)   OnTeacherStartQuiz();
    }
    public void EndQuiz()
    {
        // Clearing this stops leaning, and StudentMoves snaps the student back to the origin.
        HIDE_SPHERE = false;

        LINKER.m._GAMELEVEL.Current_Classroom.Clock_Controller.Stop_Tick();

        LINKER.m._GAMELEVEL.m_ConvertInput.ResetCurrentState();

        // GIVE IMPORTANT INFO TO CLASSROOM
        LINKER.m._GAMELEVEL.Current_Classroom.EndQuiz();

        LINKER.m._GAMELEVEL.Menu_Index = GameStates.FinalSheet_Menu;


        // NUMBER OF CORRECT ANSWERS
        int final_grade = GetNumberCorrectAnswers();

        time_passed = LINKER.m._GAMELEVEL.Current_Classroom.Clock_Controller.GetTimePassed();

        // Splits seconds for the sheet, e.g. 137.8 s gives 2 minutes, 17 seconds, digits 1 and 7.
        int time_passed_minutes = (int) Mathf.Floor(time_passed / 60);
        int time_seconds_calc = (int) Mathf.Floor(time_passed - (time_passed_minutes * 60));
        int time_seconds_calc_left = (int) Mathf.Floor(time_seconds_calc / 10);
        int time_seconds_calc_right = time_seconds_calc - (time_seconds_calc_left*10);

        // Anything from five minutes up is shown as 5:00.
        if(time_passed_minutes >= 5)
        {
            time_passed_minutes = 5;
            time_seconds_calc_left = 0;
            time_seconds_calc_right = 0;
        }

        float num_seconds_leave_chair_delay = 0;
        // TELL ALL DESKS TO PUT THINGS AWAY
        foreach (DolphinStudent student in All_Other_Students)
        {
            // Random 0.5 to 2 second delays stagger the other students' put-away.
            num_seconds_leave_chair_delay = Random.Range(0.5f, 2f);
            student.PutAwayPencilsAndPaper(num_seconds_leave_chair_delay);
            // Other students' sheets always get the fixed values 10, 5, 0, 0 with the last flag
            // false; only the player's gets real results.
            student.OpenFinalSheet(10, 5, 0, 0, false);
        }
        Player_Character.PutAwayPencilsAndPaper(0);
        Player_Character.Eraser_Manager.HideErasers();

        Debug.LogError("FINAL: " + final_grade + " "+time_passed_minutes+" "+ time_seconds_calc_left + time_seconds_calc_right);
        Player_Character.OpenFinalSheet(final_grade, time_passed_minutes, time_seconds_calc_left, time_seconds_calc_right, true);

        // STORE OUR SCORE
        LINKER.m._METADATA.StoreUserLevelData( LINKER.m.Current_Level_Index);
    }
    /// <summary>
    /// Scores each answer slot against the name of the matching entry in Current_Questions[1024],
    /// read as the correct letters. A name containing a, b, c and d counts as correct whatever was
    /// chosen; otherwise the chosen letter must appear in it.
    /// </summary>
    public int GetNumberCorrectAnswers()
    {
        int final_grade = 0;
        
        for (int i=0;i < Answered_Questions.Count;i++)
        {
            string correct_answer = CreateQuestionTexture.m.Current_Questions[1024][i].name;

            // SPECIAL CASE WHERE ALL ANSWERS ARE CORRECT
            if (correct_answer.IndexOf("a") != -1 && correct_answer.IndexOf("b") != -1 && correct_answer.IndexOf("c") != -1 && correct_answer.IndexOf("d") != -1)
            {
                final_grade += 1;
            }
            // STANDARD CASE OF FINDING RIGHT ANSWER
            else if (correct_answer.IndexOf(Answered_Questions[i]) != -1 && !string.IsNullOrEmpty(Answered_Questions[i]))
            {
                // IndexOf of an empty string returns 0, so the empty check is what stops an
                // unanswered slot from scoring.
                final_grade += 1;
            }
        }

        return final_grade;
    }
    /// <summary>
    /// Chooses a student's next question: a random one from its unanswered list, or from all
    /// questions once that list is empty. If the student is the one named by
    /// WhoHasNextQuestionRight and the player's index is in range, it is overridden to match the
    /// player's question.
    /// </summary>
    public void ShuffleRequest(DolphinStudent student)
    {
        int value = 0;

        // CHECK HOW CLOSE THEY ARE TO BEING DONE
        if (student.UnansweredQuestions.Count != 0)
        {
            int ran_number = RANDOMIZER.m.GetRandomInt(0, student.UnansweredQuestions.Count);
            value = student.UnansweredQuestions[ran_number];

            if (who_has_it_right.Contains(student.name) && Current_Question_Index <= CreateQuestionTexture.m.Max_Questions - 1 && Current_Question_Index >= 0)
            {
                // MAKE SURE TO SYNC IT WITH THE PLAYER
                value = Current_Question_Index;
            }
        }
        else
        {
            value = RANDOMIZER.m.GetRandomInt(0, CreateQuestionTexture.m.Max_Questions);

            if (who_has_it_right.Contains(student.name) && Current_Question_Index <= CreateQuestionTexture.m.Max_Questions - 1 && Current_Question_Index >= 0)
            {
                // MAKE SURE TO SYNC IT WITH THE PLAYER
                value = Current_Question_Index;
            }
        }

        student.NextQuestion(value);
    }

    /// <summary>
    /// Holds one name after each WhoHasNextQuestionRight call; empty before the first call, so no
    /// student is synced until then.
    /// </summary>
    List<string> who_has_it_right = new List<string>();

    void WhoHasNextQuestionRight()
    {
        who_has_it_right = new List<string>();
        string[] whichGuy = new string[]{ "Row2Student3", "Row2Student1", "Row3Student2", "Row1Student2" };
        // Random.Range with ints excludes 4, so each of the four names can be chosen.
        string guyWhoKnowsTheAnswer = whichGuy[Random.Range(0, 4)];
        who_has_it_right.Add(guyWhoKnowsTheAnswer);
    }
    /// <summary>
    /// Walks the container recursively: inactive children and names starting with Path are skipped,
    /// children starting with Row are desks read through DolphinStudentUniqueness, and anything
    /// else is searched deeper. Each call handles only the desks found at its own level.
    /// </summary>
    void LookForDesks(Transform lookat)
    {
        List<DolphinStudent> ds_array = new List<DolphinStudent>();

        // Get all the scripts
        foreach (Transform go in lookat)
        {
            if (!go.gameObject.activeSelf) continue;

            // IGNORE PATHFINDING NODES!
            if (go.name.StartsWith("Path")) continue;

            ////// HANDLES ALL BOYS AND GIRLS AT EACH DESK
            if (go.name.StartsWith("Row"))
            {
                DolphinStudentUniqueness dsu = go.GetComponent<DolphinStudentUniqueness>();

                ds_array.Add(dsu.m_DolphinStudent);
            }
            else
            {
                // RECURSIVELY GO THROUGH UNTIL YOU GET TO THE DESK ARRAYS
                LookForDesks(go);
            }
        }

        float num_seconds_leave_chair_delay = 0;

        foreach (DolphinStudent ds in ds_array)
        {
            // The desk matching Player_Position becomes the player; every other student gets a
            // random 0.5 to 2 second delay and is registered by name.
            if (ds.gameObject.name == Player_Position)
            {
                Player_Character = ds;
                ds.MainMenu(true);
            }
            else
            {
                num_seconds_leave_chair_delay = Random.Range(0.5f, 2f);
                ds.MainMenu(false, num_seconds_leave_chair_delay);
                // ADD TO ARRAY INDEXED BY NAME
                if (Students.ContainsKey(ds.gameObject.name))
                {
                    // A duplicate name still gets MainMenu but is kept out of both collections.
                    Debug.LogWarning("DUPLICATE STUDENT " + ds.gameObject.name);
                }
                else
                {
                    All_Other_Students.Add(ds);
                    Students.Add(ds.gameObject.name, ds);
                }
            }
        }
    }
    public int GetCurrentQuestionIndex()
    {
        return Current_Question_Index;
    }
    /// <summary>
    /// Toggles the current answer: choosing the letter already stored erases it, anything else
    /// writes it, each with its own pencil sound.
    /// </summary>
    public void SetOrResetAnswerSelection()
    {
        if (Answered_Questions[Current_Question_Index] == selection)
        {
            Answered_Questions[Current_Question_Index] = string.Empty;
            Player_Character.Sheet_Renderer.SetCurrentAnswer(string.Empty);

            LINKER.m._AUDIO.PlayAudioOneShot("PencilSelfErase", transform.position);
        }
        else
        {
            Answered_Questions[Current_Question_Index] = selection;
            Player_Character.Sheet_Renderer.SetCurrentAnswer(Answered_Questions[Current_Question_Index]);

            LINKER.m._AUDIO.PlayAudioOneShot("PencilSelfScribble", transform.position);
        }

    }
}
