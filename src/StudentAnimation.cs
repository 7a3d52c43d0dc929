/*
 * Drives one student's Animator. While a quiz runs, Update asks for a page shuffle first and
 * otherwise for an idle, each on its own timer and each held off until the answer sheet renderer
 * is done and 0.25 s have passed since the student was looked at. An idle during a quiz may also
 * fill in the current answer or raise a hand for help. Classroom calls for chatter, anger, eraser
 * hits, snitching, gloating and help set Animator parameters, and BlockIdle freezes or reschedules
 * both timers. Every entry point returns early while ENABLED_TO_PLAY is false, and
 * SetupStudentAnimation sets it false for the player's dolphin.
 */
using UnityEngine;

public class StudentAnimation : MonoBehaviour
{
    public Animator m_Animator;
    public DolphinStudent m_DolphinStudent;
    public StudentAnimationCallbacks m_StudentAnimationCallbacks;

    /// <summary>
    /// Time.time after which a shuffle may fire. BlockIdle(true) pushes it an hour ahead.
    /// </summary>
    public float Next_Shuffle_Time = 0f;
    /// <summary>
    /// Time.time after which the next idle may fire. ResetNextFill brings it to well under a second
    /// away.
    /// </summary>
    public float Next_Idle_Time = 0f;
    public bool SHOULD_BUBBLE_IN_ANSWER = false;
    private bool NEXT_IDLE_IS_FILL = false;
    public bool WAITING_TO_CHATTER = false;

    public DolphinStudent_State m_DolphinStudent_State = DolphinStudent_State.Normal;

    public float Direction_To_Student = 0.5f;
    bool FIRST_LOAD = true;

    public bool ENABLED_TO_PLAY = true;

    /// <summary>
    /// Delay ranges in seconds, counted from the reset call: idle 6–8, fill 0.4–0.5, shuffle 20–25.
    /// </summary>
    private float Minimum_Idle_Time = 6f;
    private float Maximum_Idle_Time = 8f;

    private float Minimum_Fill_Time = 0.4f;
    private float Maximum_Fill_Time = 0.5f;

    private float Minimum_Shuffle_Time = 20f;
    private float Maximum_Shuffle_Time = 25f;

    /// <summary>
    /// -1 means no help roll is held. A roll of 0 raises the left hand and a roll of 1 raises the
    /// right.
    /// </summary>
    int Random_Chance_Help = -1;

    /// <summary>
    /// The static event is unsubscribed in OnDisable, so it does not keep calling a disabled
    /// student.
    /// </summary>
    private void OnEnable()
    {
        GameLevel.OnTeacherStartQuiz += OnTeacherStartQuiz;
    }

    private void OnDisable()
    {
        GameLevel.OnTeacherStartQuiz -= OnTeacherStartQuiz;
    }

    /// <summary>
    /// For the player's dolphin this hides the animator object, stops the callbacks and disables
    /// every method here. Any other student is reset to idle.
    /// </summary>
    public void SetupStudentAnimation(bool DOLPHIN_IS_PLAYER, float random_range)
    {
        m_Animator.gameObject.SetActive(!DOLPHIN_IS_PLAYER);
        m_StudentAnimationCallbacks.BLOCKED_BECAUSE_PLAYER = DOLPHIN_IS_PLAYER;
        ENABLED_TO_PLAY = !DOLPHIN_IS_PLAYER;
        if(DOLPHIN_IS_PLAYER == false)
        {
            ResetToIdle(random_range);
        }
    }

    void OnTeacherStartQuiz()
    {
        // Each student draws its own delay of 0.5 to 4 s, so the first shuffles of a quiz are
        // spread out.
        Next_Shuffle_Time = Time.time + Random.Range(0.5f, 4f);
    }

    public void ResetNextIdle()
    {
        NEXT_IDLE_IS_FILL = false;
        Next_Idle_Time = Time.time + RANDOMIZER.m.GetRandomFloat(Minimum_Idle_Time, Maximum_Idle_Time);
    }

    public void ResetNextFill()
    {
        NEXT_IDLE_IS_FILL = true;
        Next_Idle_Time = Time.time + RANDOMIZER.m.GetRandomFloat(Minimum_Fill_Time, Maximum_Fill_Time);
    }

    /// <summary>
    /// Chooses how soon the next idle comes. If the current question is still blank the delay is
    /// short, so the answer gets filled soon; otherwise it is a normal idle. The next shuffle is
    /// also set 20–25 s ahead.
    /// </summary>
    public void ResetNextShuffle()
    {
        if (ENABLED_TO_PLAY == false)
        {
            return;
        }

        if(GameTesting.m.DEBUG_STUDENT_INFO == true && m_DolphinStudent.name == "Row1Student2")
        {
            Debug.Log("S " + LINKER.m._GAMELEVEL.Current_Classroom.GAME_IN_PROGRESS + " " + (m_DolphinStudent.Correct_Answers_For_This_Quiz != null) + " " + (m_DolphinStudent.Correct_Answers_For_This_Quiz != null ? m_DolphinStudent.Correct_Answers_For_This_Quiz.Length : 0) + " " + m_DolphinStudent.Current_Question_Index);
        }

        // Fill is chosen only during a quiz with a non-empty answer array, a question index other
        // than -1 and a blank answer at that index.
        if (LINKER.m._GAMELEVEL.Current_Classroom.GAME_IN_PROGRESS && m_DolphinStudent.Correct_Answers_For_This_Quiz != null && m_DolphinStudent.Correct_Answers_For_This_Quiz.Length > 0 && m_DolphinStudent.Current_Question_Index != -1 && string.IsNullOrEmpty(m_DolphinStudent.Correct_Answers_For_This_Quiz[m_DolphinStudent.Current_Question_Index]))
        {
            if (GameTesting.m.DEBUG_STUDENT_INFO == true && m_DolphinStudent.name == "Row1Student2")
            {
                Debug.Log("Empty question, will fill quick");
            }
            ResetNextFill();
        }
        else
        {
            if (GameTesting.m.DEBUG_STUDENT_INFO == true && m_DolphinStudent.name == "Row1Student2")
            {
                Debug.Log("Finished question, will idle first");
            }
            ResetNextIdle();
        }

        Next_Shuffle_Time = Time.time + RANDOMIZER.m.GetRandomFloat(Minimum_Shuffle_Time, Maximum_Shuffle_Time);
    }

    /// <summary>
    /// block=true adds 3600 s to both timers, which holds off idles and shuffles while a gesture
    /// plays. block=false reschedules them through ResetNextShuffle.
    /// </summary>
    public void BlockIdle(bool block)
    {
        if (ENABLED_TO_PLAY == false)
        {
            return;
        }

        if (block)
        {
            Next_Shuffle_Time += 3600f;
            Next_Idle_Time += 3600f;
        }
        else
        {
            // In debug mode, with no current question, unblocking schedules a shuffle within 0–0.2
            // s instead.
            if (GameTesting.m.DEBUG_STUDENT_INFO == true && m_DolphinStudent.Current_Question_Index == -1)
            {
                Next_Shuffle_Time = Time.time + RANDOMIZER.m.GetRandomFloat(0f, 0.2f);
            }
            else
            {
                ResetNextShuffle();
            }
        }
    }

    protected void Update()
    {
        if (ENABLED_TO_PLAY == false)
        {
            return;
        }

        if (m_DolphinStudent.DOLPHIN_IS_PLAYER == true)
        {
            return;
        }

        if (LINKER.m._GAMELEVEL == null)
        {
            return;
        }

        // A successful shuffle returns at once, so the same frame never starts an idle as well.
        if(LINKER.m._GAMELEVEL.Current_Classroom.GAME_IN_PROGRESS == true)
        {
            if (m_DolphinStudent.DUMMY_TEST)
            {
                // A dummy-test student with no questions in either list never shuffles and only
                // idles.
                if(m_DolphinStudent.UnansweredQuestions.Count == 0 && m_DolphinStudent.AnsweredQuestions.Count == 0)
                {

                }
                else
                {
                    if (MakeShuffleRequest(false)) { return; }
                }
            }
            else
            {
                if (MakeShuffleRequest(false)) { return; }
            }
        }

        MakeIdleRequest();
    }

    /// <summary>
    /// Starts a shuffle once its timer has passed, the sheet renderer is done and 0.25 s have gone
    /// by since Hit_Timer. force_request skips all three checks.
    /// </summary>
    public bool MakeShuffleRequest(bool force_request)
    {
        if (ENABLED_TO_PLAY == false)
        {
            return false;
        }

        if (force_request == false)
        {
            if (Time.time < Next_Shuffle_Time)
            {
                return false;
            }

            if (m_DolphinStudent.Sheet_Renderer.DONE == false)
            {
                return false;
            }
            if (m_DolphinStudent.Test_Visual_Check.Hit_Timer + 0.25f > Time.time)
            {
                if (GameTesting.m.DEBUG_STUDENT_INFO == true && m_DolphinStudent.name == "Row1Student2")
                {
                    Debug.Log("WOULD SHUFFLE BUT BEING LOOKED AT!");
                }
                return false;
            }
        }

        LINKER.m._GAMELEVEL.ShuffleRequest(m_DolphinStudent);
        // -0.5 lies outside both the 0–100 idle range and the answer values, so it selects the
        // shuffle blend. IdleExit is cleared so that no pending chatter exit fires over the flip.
        m_Animator.SetFloat("RandomIdle", -0.5f);
        m_Animator.SetTrigger("FlipPages");
        m_Animator.ResetTrigger("IdleExit");
        LINKER.m._AUDIO.PlayAudioOneShot("PaperShuffle", transform.position);
        // This also reschedules the next idle or fill.
        ResetNextShuffle();
        
        return true;
    }

    /// <summary>
    /// Plays an idle page flip, and during a quiz may answer the current question or raise a hand.
    /// Returns false when it is too soon, the sheet is not done, or the student was looked at
    /// within 0.25 s.
    /// </summary>
    bool MakeIdleRequest()
    {
        if (ENABLED_TO_PLAY == false)
        {
            return false;
        }

        if (Time.time < Next_Idle_Time)
        {
            return false;
        }
        if (m_DolphinStudent.Sheet_Renderer.DONE == false)
        {
            return false;
        }
        if (m_DolphinStudent.Test_Visual_Check.Hit_Timer + 0.25f > Time.time)
        {
            if (GameTesting.m.DEBUG_STUDENT_INFO == true && m_DolphinStudent.name == "Row1Student2")
            {
                Debug.Log("WOULD IDLE BUT BEING LOOKED AT!");
            }
            return false;
        }

        ResetNextIdle();
        if(LINKER.m._GAMELEVEL.Current_Classroom.GAME_IN_PROGRESS == true)
        {
            // Keeps the next shuffle at least 3 s away. For example, a shuffle that was due in 1 s
            // moves to 3 s from now.
            Next_Shuffle_Time = Mathf.Max(Time.time + 3f, Next_Shuffle_Time);
        }

        // This default value, from 0 to 100, picks an ordinary random idle. It is overwritten
        // below when an answer is written.
        float Random_Float = RANDOMIZER.m.GetRandomFloat(0f, 100f);

        // Answering is skipped while the teacher is angry, so the student then plays only a plain
        // idle.
        if (LINKER.m._GAMELEVEL.Current_Classroom.GAME_IN_PROGRESS == true && LINKER.m._GAMELEVEL.Current_Classroom.m_TeacherDiscipline.TEACHER_IS_ANGRY == false)
        {
            if (0 <= m_DolphinStudent.Current_Question_Index)
            {
                if (string.IsNullOrEmpty(m_DolphinStudent.Correct_Answers_For_This_Quiz[m_DolphinStudent.Current_Question_Index]))
                {
                    float Min_Time = 22f;
                    float Max_Time = 27f;
                    // A hand can go up only when no student is waiting for help and the
                    // classroom's help cooldown has passed.
                    if (LINKER.m._GAMELEVEL.Current_Classroom.NumStudentsNeedHelp < 1 && Time.time > LINKER.m._GAMELEVEL.Current_Classroom.TimeHelpNextStudent)
                    {
                        // The roll happens only while no earlier roll is held. After a hand goes
                        // up the value stays 0 or 1, so the next eligible idle only clears it, and
                        // the roll after that is fresh.
                        if (Random_Chance_Help == -1)
                        {
                            Random_Chance_Help = RANDOMIZER.m.GetRandomInt(0, 24);
                            if (Random_Chance_Help == 0)
                            {
                                LINKER.m._GAMELEVEL.Current_Classroom.AddStudentNeedsHelp(m_DolphinStudent);
                                // Setting the cooldown 22–27 s ahead spaces out raised hands
                                // across the whole class.
                                LINKER.m._GAMELEVEL.Current_Classroom.TimeHelpNextStudent = Time.time + RANDOMIZER.m.GetRandomFloat(Min_Time, Max_Time);
                                HoldHandUp("left");
                                return true;
                            }
                            else if (Random_Chance_Help == 1)
                            {
                                LINKER.m._GAMELEVEL.Current_Classroom.AddStudentNeedsHelp(m_DolphinStudent);
                                LINKER.m._GAMELEVEL.Current_Classroom.TimeHelpNextStudent = Time.time + RANDOMIZER.m.GetRandomFloat(Min_Time, Max_Time);
                                HoldHandUp("right");
                                return true;
                            }
                            else
                            {
                                Random_Chance_Help = -1;
                            }
                        }
                        else
                        {
                            Random_Chance_Help = -1;
                        }
                    }

                    // Reads the answer letter for the current question. It is stored as this
                    // student's answer, and letters a to d select the negative blend values below.
                    string Question_Name = CreateQuestionTexture.m.Current_Questions[1024][m_DolphinStudent.Current_Question_Index].name;

                    switch (Question_Name)
                    {
                        case "a":
                            Random_Float = -1.5f;
                            break;
                        case "b":
                            Random_Float = -2.5f;
                            break;
                        case "c":
                            Random_Float = -3.5f;
                            break;
                        case "d":
                            Random_Float = -4.5f;
                            break;
                        default:
                            break;
                    }
                    // The question counts as answered at once, so a later ResetNextShuffle
                    // schedules a normal idle rather than another fill.
                    m_DolphinStudent.UnansweredQuestions.Remove(m_DolphinStudent.Current_Question_Index);
                    m_DolphinStudent.Correct_Answers_For_This_Quiz[m_DolphinStudent.Current_Question_Index] = Question_Name;
                    // The sheet shows the answer 0.8 s later. ActuallySetCurrentAnswer reads
                    // Current_Question_Index at that time.
                    Invoke("ActuallySetCurrentAnswer", 0.8f);
                    if (GameTesting.m.DEBUG_STUDENT_INFO == true && m_DolphinStudent.name == "Row1Student2")
                    {
                        Debug.Log("Set sheet renderer " + m_DolphinStudent.Sheet_Renderer.Current_Index + " " + Question_Name + " " + Time.time);
                    }
                }
            }
        }

        m_Animator.SetFloat("RandomIdle", Random_Float);
        m_Animator.SetTrigger("FlipPages");
        return true;
    }

    /// <summary>
    /// Pushes the stored answer for the current question into the sheet renderer.
    /// </summary>
    void ActuallySetCurrentAnswer()
    {
        if (ENABLED_TO_PLAY == false)
        {
            return;
        }

        if (GameTesting.m.DEBUG_STUDENT_INFO == true && m_DolphinStudent.name == "Row1Student2")
        {
            Debug.Log("ActuallySetCurrentAnswer " + Time.time);
        }
        m_DolphinStudent.Sheet_Renderer.SetCurrentAnswer(m_DolphinStudent.Correct_Answers_For_This_Quiz[m_DolphinStudent.Current_Question_Index]);
    }

    /// <summary>
    /// Clears every mood and gesture flag, cancels a pending chatter start and a pending reset,
    /// sets the head direction, reschedules the idle and fires the Reset trigger.
    /// </summary>
    public void ResetToIdle(float random_range = 0f)
    {
        if (ENABLED_TO_PLAY == false)
        {
            return;
        }

        m_Animator.SetBool("Idle", true);
        m_Animator.SetBool("Annoyed", false);
        m_Animator.SetBool("Angry", false);
        m_Animator.SetBool("Chatter", false);
        m_Animator.ResetTrigger("HitByEraser");
        m_Animator.SetFloat("StudentHeadX", 0f);
        m_Animator.SetFloat("StudentHeadY", 0f);
        m_Animator.SetBool("RaiseHand", false);
        m_Animator.SetBool("LeftHandNotRightHand", false);

        m_Animator.SetBool("Snitch", false);
        m_Animator.SetBool("Gloat", false);

        WAITING_TO_CHATTER = false;
        CancelInvoke("ReallyStartChatter");

        CancelInvoke("ReallyReset");

        float Direction_To_Apply = 0.5f;
        if (Direction_To_Student == -1f)
        {
            int coin = UnityEngine.Random.Range(0, 1);
            if (coin == 0)
            {
                Direction_To_Apply = 1f;
            }
            else
            {
                Direction_To_Apply = 0f;
            }
        }
        else
        {
            Direction_To_Apply = Direction_To_Student;
        }

        // The direction from this student to the world origin, flattened to the XZ plane, is
        // turned into a signed angle against the student's flattened forward. A negative
        // cross-product y makes the angle negative.
        Vector3 v3P2 = Vector3.zero;
        v3P2.y = 0f;
        Vector3 v3P1 = transform.position;
        v3P1.y = 0f;
        Vector3 v3Forward = transform.forward;
        v3Forward.y = 0f;
        Vector3 PointToLookAt = (v3P2 - v3P1).normalized;
        float angle = Vector3.Angle(v3Forward, PointToLookAt);
        if (Vector3.Cross(v3Forward, PointToLookAt).y < 0)
        {
            angle = -angle;
        }
        // This maps -180..180 degrees onto 0..1. For example, with the origin 90 degrees to the
        // right, the cross-product y is positive, so 90/360 + 0.5 = 0.75. Straight ahead gives
        // 0.5.
        angle /= 360f;
        angle += 0.5f;
        Direction_To_Apply = angle;

        m_Animator.SetFloat("DirectionToPlayer", Direction_To_Apply);

        ResetNextIdle();
        ReallyReset();
    }

    void ReallyReset()
    {
        if (ENABLED_TO_PLAY == false)
        {
            return;
        }

        m_Animator.SetTrigger("Reset");
    }

    /// <summary>
    /// Cancels a chatter that has not started yet, unblocks the timers, clears the chatter flag and
    /// resets the IdleExit trigger.
    /// </summary>
    public void EndChatter()
    {
        if (ENABLED_TO_PLAY == false)
        {
            return;
        }

        m_Animator.ResetTrigger("IdleExit");

        if (WAITING_TO_CHATTER == true)
        {
            WAITING_TO_CHATTER = false;
            CancelInvoke("ReallyStartChatter");
        }
        BlockIdle(false);
        m_Animator.SetBool("Chatter", false);
    }

    /// <summary>
    /// Idles stay blocked until DoneGloat or another unblocking call.
    /// </summary>
    public void SnitchOnPlayer()
    {
        if (ENABLED_TO_PLAY == false)
        {
            return;
        }

        BlockIdle(true);
        m_Animator.SetBool("Angry", false);
        m_Animator.SetBool("Snitch", true);
    }

    public void Gloat()
    {
        if (ENABLED_TO_PLAY == false)
        {
            return;
        }

        BlockIdle(true);
        // Clearing Snitch here and firing the Gloat trigger in DoneGloat means the gloat plays
        // only after DoneGloat is called.
        m_Animator.SetBool("Snitch", false);
    }

    public void DoneGloat()
    {
        if (ENABLED_TO_PLAY == false)
        {
            return;
        }

        BlockIdle(false);
        m_Animator.SetTrigger("Gloat");
        m_Animator.SetBool("Idle", true);
        m_Animator.SetBool("Annoyed", false);
        m_Animator.SetBool("Angry", false);
    }

    /// <summary>
    /// Blocks idles and raises a hand. The timers are unblocked later by StopHelping.
    /// </summary>
    public void HoldHandUp(string which_hand)
    {
        if (ENABLED_TO_PLAY == false)
        {
            return;
        }

        BlockIdle(true);
        m_Animator.SetBool("RaiseHand", true);
        // The comparison ignores case, so the "left" passed by MakeIdleRequest selects the left
        // hand.
        m_Animator.SetBool("LeftHandNotRightHand", string.Equals(which_hand, "Left", System.StringComparison.OrdinalIgnoreCase));
    }

    public void LowerHand()
    {
        if (ENABLED_TO_PLAY == false)
        {
            return;
        }

        m_Animator.SetBool("RaiseHand", false);
    }

    public void GotHelped()
    {
        if (ENABLED_TO_PLAY == false)
        {
            return;
        }

        // The parameter is spelled "RecieveHelp" in the Animator, and StopHelping clears the same
        // name.
        m_Animator.SetBool("RecieveHelp", true);
    }

    public void StopHelping()
    {
        if (ENABLED_TO_PLAY == false)
        {
            return;
        }

        BlockIdle(false);
        m_Animator.SetBool("RecieveHelp", false);
    }

    /// <summary>
    /// Two raises move an idle student to angry: Idle goes to Annoyed, then Annoyed goes to Angry.
    /// A student who was already annoyed reaches angry on the first raise.
    /// </summary>
    public void HitByEraser()
    {
        if (ENABLED_TO_PLAY == false)
        {
            return;
        }

        BlockIdle(true);
        m_Animator.SetTrigger("HitByEraser");
        RaiseAngerLevel();
        RaiseAngerLevel();
    }

    public void StartCowering()
    {
        if (ENABLED_TO_PLAY == false)
        {
            return;
        }

        m_Animator.SetBool("Cowering", true);
    }

    public void StopCowering()
    {
        if (ENABLED_TO_PLAY == false)
        {
            return;
        }

        BlockIdle(false);
        m_Animator.SetBool("Cowering", false);
    }
    
    /// <summary>
    /// Steps one level up, from Idle to Annoyed or from Annoyed to Angry, and plays the matching
    /// sound. Returns true only if the student was already angry. It also cancels a queued
    /// FlipPages and restarts the idle timer.
    /// </summary>
    public bool RaiseAngerLevel()
    {
        if (ENABLED_TO_PLAY == false)
        {
            return false;
        }

        m_Animator.ResetTrigger("FlipPages");
        ResetNextIdle();

        if (m_Animator.GetBool("Idle") == true)
        {
            m_Animator.SetBool("Idle", false);
            m_Animator.SetBool("Annoyed", true);
            LINKER.m._AUDIO.PlayAudioOneShot("StudentAnnoyed", transform.position);
        }
        else if (m_Animator.GetBool("Annoyed") == true)
        {
            m_Animator.SetBool("Annoyed", false);
            m_Animator.SetBool("Angry", true);
            LINKER.m._AUDIO.PlayAudioOneShot("StudentAngry", transform.position);
        }
        else if (m_Animator.GetBool("Angry") == true)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Steps one level down per call, from Angry to Annoyed or from Annoyed to Idle. An idle
    /// student is left unchanged.
    /// </summary>
    public void ReduceAngerLevel(int num_change = 1)
    {
        if (ENABLED_TO_PLAY == false)
        {
            return;
        }

        if (m_Animator.GetBool("Annoyed") == true)
        {
            m_Animator.SetBool("Annoyed", false);
            m_Animator.SetBool("Idle", true);
        }
        else if (m_Animator.GetBool("Angry") == true)
        {
            m_Animator.SetBool("Angry", false);
            m_Animator.SetBool("Annoyed", true);
        }
    }
    
    /// <summary>
    /// Blocks idles and starts the chatter after a random delay of 0–0.9 s. WAITING_TO_CHATTER lets
    /// EndChatter cancel it before it begins.
    /// </summary>
    public void ChatterStart(float chatter_duration)
    {
        if (ENABLED_TO_PLAY == false)
        {
            return;
        }

        BlockIdle(true);
        WAITING_TO_CHATTER = true;
        Invoke("ReallyStartChatter", Random.Range(0f, 0.9f));
    }

    public void ReallyStartChatter()
    {
        if (ENABLED_TO_PLAY == false)
        {
            return;
        }

        // IdleExit leaves the current idle, and the Chatter flag holds the chatter state until
        // EndChatter clears it.
        m_Animator.SetTrigger("IdleExit");
        m_Animator.SetBool("Chatter", true);
    }
}
