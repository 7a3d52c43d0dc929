/*
 * Builds the quiz-sheet textures for a round. It reads question text and optional pictures from
 * files, lays them onto on-screen text and picture objects, and renders that layout with a
 * dedicated camera into pooled render textures at several sizes. GenerateSomeQuestions starts the
 * GenerateQuestions coroutine. That coroutine first deals each sheet owner a colour index per
 * question, then fills Current_Questions (keyed by texture size), and finally raises
 * Current_Questions_Ready. The coroutine and Swap share the correct_answer field. The GENERATING
 * flag stops Update from changing the colour count while a run is in progress.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using TMPro;


public class CreateQuestionTexture : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other code reaches the last awakened instance as CreateQuestionTexture.m.
    /// </summary>
    public static CreateQuestionTexture m;

    public MeshRenderer Quiz_Picture;
    public Material Base_Question_Material;
    /// <summary>
    /// Number of colour variants rendered per question, set to 1-4 by Update. Colour indices index
    /// sheet_colors, which holds four entries.
    /// </summary>
    public int Num_Colors = 1;
    public int Max_Questions = 10;
    public Camera Camera_ViewQuestion;

    public TextMeshPro QuestionPic_Text;
    public TextMeshPro QuestionNoPic_Text;
    public TextMeshPro[] Answer_Text;

    public Material Question_Background;

    /// <summary>
    /// Every pooled material is appended here as it is created; this class only ever adds to the
    /// list.
    /// </summary>
    public List<Material> Display_Questions;
    /// <summary>
    /// Pool of quiz materials keyed by render-texture edge length (16, 32 ... 1024). Each list
    /// holds 10 * Num_Colors materials, indexed by question slot plus 10 times the colour index.
    /// </summary>
    public Dictionary<int, List<Material>> Current_Questions;
    /// <summary>
    /// Lowered when a run starts and raised only after every question has been rendered into the
    /// pool.
    /// </summary>
    public bool Current_Questions_Ready;

    private bool GENERATING;

    /// <summary>
    /// Background colour per colour index; index 0 is white and indices 1-3 come from CreateColor.
    /// </summary>
    public List<Color> sheet_colors;

    private void Awake()
    {
        m = this;

        sheet_colors = new List<Color>();
        sheet_colors.Add(Color.white);
        sheet_colors.Add(CreateColor(98f, 150f, 110f));
        sheet_colors.Add(CreateColor(113f, 102f, 121f));
        sheet_colors.Add(CreateColor(86f, 152f, 188f));
    }

    /// <summary>
    /// Converts 0-255 channel values to Unity's 0-1 range; alpha is 1, so dividing by it changes
    /// nothing. For example, 98 becomes about 0.384.
    /// </summary>
    Color CreateColor(float red, float green, float blue)
    {
        float alpha = 1f;
        red = red / alpha / 255f;
        green = green / alpha / 255f; 
        blue = blue / alpha / 255f;
        return new Color(red, green, blue);
    }

    private void Update()
    {
        // Keys are ignored mid-run because Num_Colors sizes the pool and drives the colour loops
        // of the running coroutine.
        if (GENERATING) { return; }

        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            Num_Colors = 1;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            Num_Colors = 2;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            Num_Colors = 3;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            Num_Colors = 4;
        }
    }

    /// <summary>
    /// The coroutine is started by name, and the colour count it uses comes from Num_Colors.
    /// </summary>
    public void GenerateSomeQuestions(int colors)
    {
        GENERATING = true;
        StartCoroutine("GenerateQuestions");
    }

    /// <summary>
    /// Scratch state for the answer shuffle, kept in fields and reused by both branches of
    /// GenerateQuestions.
    /// </summary>
    private int random;
    List<string> unrandomized_answers;
    int random_index = -1;
    int current_random_index;
    bool NOT_FOUND;

    /// <summary>
    /// Slot 0-3 holding the correct answer in the current layout. Swap keeps it in step when
    /// answers move, and answer_translator turns it into the letter stored as the material name.
    /// </summary>
    int correct_answer = -1;
    string[] answer_translator = { "a", "b", "c", "d" };

    int current_question_index;
    Texture2D texture;

    /// <summary>
    /// Prints to the console and, only when a CrashTest instance exists, also passes the message on
    /// to it.
    /// </summary>
    public void SpecialDebug(string output_string)
    {
        Console.WriteLine(output_string);
        if (CrashTest.m == null)
        {
            return;
        }
        CrashTest.m.PushQuestionToServer(output_string);
    }

    /// <summary>
    /// Yields often, so allocation, file reads and camera renders are spread over frames and each
    /// render finishes before the layout changes.
    /// </summary>
    IEnumerator GenerateQuestions()
    {

        bool use_question_folders = true;

        // Slots 0 to Max_Questions-1. Each folder question draws one without replacement, so no
        // two questions share a slot.
        List<int> current_format = new List<int>();
        for (int quest_index = 0; quest_index < Max_Questions; quest_index++)
        {
            current_format.Add(quest_index);
        }

        Current_Questions_Ready = false;

        // Fresh per-question colour arrays for the player and every other student, sized to
        // Max_Questions.
        LINKER.m._GAMELEVEL.Player_Character.Sheet_Color_Index = new int[Max_Questions];
        foreach (DolphinStudent student in LINKER.m._GAMELEVEL.All_Other_Students)
        {
            student.Sheet_Color_Index = new int[Max_Questions];
        }

        yield return null;

        List<int> colors = new List<int>();

        int current_color_index;
        int current_color;

        // Colours are dealt from a pool drawn without replacement and refilled only when empty,
        // and the pool carries over between questions, so each refill of Num_Colors draws uses
        // every colour once. With two colours and three sheet owners, question 0 might deal 1, 0,
        // 1, and question 1 then starts with the 0 left in the pool.
        for (int quest_index = 0; quest_index < Max_Questions; quest_index++)
        {
            if (colors.Count == 0)
            {
                for (int col_index = 0; col_index < Num_Colors; col_index++)
                {
                    colors.Add(col_index);
                }
            }
            current_color_index = UnityEngine.Random.Range(0, colors.Count);
            current_color = colors[current_color_index];
            colors.RemoveAt(current_color_index);
            LINKER.m._GAMELEVEL.Player_Character.Sheet_Color_Index[quest_index] = current_color;
            foreach (DolphinStudent student in LINKER.m._GAMELEVEL.All_Other_Students)
            {
                if (colors.Count == 0)
                {
                    for (int col_index = 0; col_index < Num_Colors; col_index++)
                    {
                        colors.Add(col_index);
                    }
                }
                current_color_index = UnityEngine.Random.Range(0, colors.Count);
                current_color = colors[current_color_index];
                colors.RemoveAt(current_color_index);
                student.Sheet_Color_Index[quest_index] = current_color;
            }
        }

        // The pool is rebuilt when it is missing or holds fewer than 10 * Num_Colors materials at
        // size 16; otherwise the existing pool is reused. Every size gets the same count, so key
        // 16 stands for all sizes.
        if (Current_Questions == null || Current_Questions.Count == 0 || Current_Questions[16].Count < 10 * Num_Colors)
        {
            Current_Questions = new Dictionary<int, List<Material>>();
            // Keys 16, 32, 64, 128, 256, 512 and 1024; doubling stops before 2048.
            for (int new_size = 16; new_size < 2048; new_size*= 2)
            {
                Current_Questions.Add(new_size, new List<Material>());

                for (int mat_index = 0; mat_index < 10 * Num_Colors; mat_index++)
                {
                    Material current_mat = new Material(Base_Question_Material);
                    // ARGB32 target with no depth buffer, which the camera later renders the sheet
                    // into.
                    RenderTexture current_render_texture = new RenderTexture(new_size, new_size, 0, RenderTextureFormat.ARGB32);
                    current_render_texture.anisoLevel = 4;
                    // One frame per material spreads the allocation; with Num_Colors 4 this takes
                    // 7 * 40 = 280 frames.
                    yield return null;
                    current_mat.mainTexture = current_render_texture;
                    Current_Questions[new_size].Add(current_mat);
                    Display_Questions.Add(current_mat);
                }
            }
        }

        current_question_index = 0;

        if (use_question_folders)
        {
            // Each line names a folder as name_max_total: how many questions to take and how many
            // text files the folder holds.
            yield return ReadFromFile.m.ReadAllLines("Questions/questions.txt");
            // Ends the run with GENERATING cleared while Current_Questions_Ready stays false.
            if (ReadFromFile.m.GetAllLinesResult() == null)
            {
                SpecialDebug(" No question data found");
                GENERATING = false;
                yield break;
            }
            
            string[] all_lines = ReadFromFile.m.GetAllLinesResult();

            foreach (string folder_line in all_lines)
            {
                // Splits on underscores, so a folder name containing one yields more than three
                // parts and the line is skipped.
                string[] folder_info = folder_line.Split("_"[0]);
                if (folder_info.Length != 3)
                {
                    SpecialDebug("Incorrect length for " + folder_line);
                    continue;
                }

                int current_folder_max_questions = 0;
                if (!int.TryParse(folder_info[1], out current_folder_max_questions))
                {
                    SpecialDebug("Cant parse current_folder_max_questions ]" + folder_info[1] + "[");
                    continue;
                }

                int current_folder_total_questions = 0;
                if (!int.TryParse(folder_info[2], out current_folder_total_questions))
                {
                    SpecialDebug("Cant parse current_folder_total_questions ]" + folder_info[2] + "[");
                    continue;
                }

                // Candidate files "1" to total, removed as they are drawn, so a folder never
                // repeats a question within a run.
                List<string> question_files = new List<string>();
                for (int file_index = 1; file_index <= current_folder_total_questions; file_index++)
                {
                    question_files.Add(file_index.ToString());
                }

                // current_question_index carries on across folders. For example, lines a_3_8 then
                // b_7_20 take questions 0-2 from a and 3-9 from b.
                int last_question = current_question_index + current_folder_max_questions;
                // Test mode walks every file of the folder, restarting the index at zero.
                if (GameTesting.m.PRODUCE_ALL_QUESTIONS)
                {
                    current_question_index = 0;
                    last_question = current_folder_total_questions;
                }

                for (int quest_index = current_question_index; quest_index < last_question; quest_index++)
                {
                    int format_index = RANDOMIZER.m.GetRandomInt(0, current_format.Count);
                    int format_question = current_format[format_index];
                    current_format.RemoveAt(format_index);

                    random_index = UnityEngine.Random.Range(0, question_files.Count);
                    string question_path = "Questions/" + folder_info[0] + "/Texts/" + question_files[random_index] + ".txt";
                    question_files.RemoveAt(random_index);

                    SpecialDebug(question_path + " about to read ");
                    yield return ReadFromFile.m.ReadAllLines(question_path);

                    string[] question_lines = ReadFromFile.m.GetAllLinesResult();
                    if (question_lines.Length < 5)
                    {
                        SpecialDebug(question_path + " HAS WRONG LENGTH " + question_lines.Length);
                        continue;
                    }

                    unrandomized_answers = new List<string>();
                    unrandomized_answers.Add(question_lines[1]);
                    unrandomized_answers.Add(question_lines[2]);
                    unrandomized_answers.Add(question_lines[3]);
                    unrandomized_answers.Add(question_lines[4]);

                    // The correct answer stays at list index 0 until drawn, because removing a
                    // later item does not shift it. Whichever slot it lands in becomes
                    // correct_answer. For example, draws 2 then 0 put the correct answer in slot
                    // 1, giving letter b.
                    NOT_FOUND = true;
                    current_random_index = 0;
                    do
                    {
                        random = UnityEngine.Random.Range(0, unrandomized_answers.Count);

                        if (NOT_FOUND && random == 0)
                        {
                            NOT_FOUND = false;
                            correct_answer = current_random_index;
                        }

                        Answer_Text[current_random_index].text = unrandomized_answers[random];
                        current_random_index += 1;

                        unrandomized_answers.RemoveAt(random);
                    }
                    while (unrandomized_answers.Count > 0);

                    // Waits a frame so the new answer texts are in place before anything else
                    // changes.
                    yield return null;

                    if (question_lines.Length > 5)
                    {
                        SpecialDebug(question_path + " we have a picture");
                        string next_picture = "Questions/" + folder_info[0] + "/Pictures/" + question_lines[5] + ".png";
                        yield return ReadFromFile.m.ReadFromBytes(next_picture);

                        byte[] data = ReadFromFile.m.GetAllBytesResult();
                        if (data.Length != 0)
                        {
                            Quiz_Picture.gameObject.SetActive(true);
                            // The previous picture texture is destroyed before it is replaced. The
                            // 2x2 size is a placeholder that LoadImage resizes to the image; empty
                            // data just hides the picture while keeping the picture layout.
                            Destroy(texture);
                            texture = new Texture2D(2, 2);
                            texture.LoadImage(data);
                            Quiz_Picture.material.mainTexture = texture;
                        }
                        else
                        {
                            Quiz_Picture.gameObject.SetActive(false);
                        }

                        QuestionNoPic_Text.gameObject.SetActive(false);
                        QuestionPic_Text.gameObject.SetActive(true);
                        QuestionPic_Text.text = question_lines[0];
                    }
                    else
                    {
                        Quiz_Picture.gameObject.SetActive(false);
                        QuestionPic_Text.gameObject.SetActive(false);
                        QuestionNoPic_Text.gameObject.SetActive(true);
                        QuestionNoPic_Text.text = question_lines[0];
                    }

                    // Test mode only builds each layout for inspection and renders nothing into
                    // the pool.
                    if (GameTesting.m.PRODUCE_ALL_QUESTIONS)
                    {
                        Debug.LogError("CREATE " + question_path);
                        yield return null;
                        continue;
                    }

                    // Swaps below are cumulative, since Answer_Text is not reset between colours.
                    // Each colour permutes the previous layout: with the correct answer in slot 1,
                    // colours 0-3 get letters b, b, c, d.
                    for (int current_color_test = 0; current_color_test < Num_Colors; current_color_test++)
                    {
                        Question_Background.color = sheet_colors[current_color_test];

                        // Colour c's copy of slot s sits at s + 10c (slot 4 in colour 2 is index
                        // 24), which matches the ten-per-colour pool layout.
                        int index_of_question = format_question + 10 * current_color_test;

                        if (current_color_test == 1)
                        {
                            Swap(0, 3);
                        }
                        else if (current_color_test == 2)
                        {
                            Swap(0, 3);
                            Swap(1, 2);
                        }
                        else if (current_color_test == 3)
                        {
                            Swap(1, 2);
                            Swap(0, 1);
                            Swap(1, 2);
                            Swap(2, 3);
                            Swap(3, 0);
                        }

                        // Renders sizes 32 to 1024; the size-16 materials are allocated above but
                        // not drawn into here.
                        for (int new_size = 32; new_size < 2048; new_size *= 2)
                        {
                            // The material's name carries the correct letter for this exact layout
                            // and colour.
                            Current_Questions[new_size][index_of_question].name = answer_translator[correct_answer];
                            // Target is set and a frame passes; the camera is then enabled until
                            // end of frame so it draws into this texture, and disabled so it does
                            // not draw into it again.
                            Camera_ViewQuestion.targetTexture = Current_Questions[new_size][index_of_question].mainTexture as RenderTexture;
                            yield return null;

                            Camera_ViewQuestion.gameObject.SetActive(true);
                            yield return new WaitForEndOfFrame();
                            Camera_ViewQuestion.gameObject.SetActive(false);
                        }
                    }
                    current_question_index++;
                }
            }
        }
        else
        {
            // The CSV file is chosen by the classroom name of the current campaign level.
            string level_directory = LINKER.m._CAMPAIGN.GetCurrentLevelAndSet(LINKER.m.Current_Level_Index).Classroom_Name;

            yield return ReadFromFile.m.ReadAllLines("NewQuestions/" + level_directory + ".csv");
            if (ReadFromFile.m.GetAllLinesResult() == null)
            {
                SpecialDebug(" No question data found");
                GENERATING = false;
                yield break;
            }

            string[] all_lines = ReadFromFile.m.GetAllLinesResult();

            List<int> num_questions = new List<int>();
            // Candidates start at row 1, so row 0 is never used as a question.
            for (int i = 1; i < all_lines.Length; i++)
            {
                num_questions.Add(i);
            }
            
            // Exactly ten rows are taken, each removed after use, so the file needs at least ten
            // rows after row 0.
            for (int quest_index = 0; quest_index < 10; quest_index++)
            {
                int current_q_index = UnityEngine.Random.Range(0, num_questions.Count);
                // Columns: 0 picture name (may be empty), 1 question, 2-5 answers with column 2
                // correct. Every comma splits a column.
                string[] split_line_contents = all_lines[num_questions[current_q_index]].Split(","[0]);

                unrandomized_answers = new List<string>();
                unrandomized_answers.Add(split_line_contents[2]);
                unrandomized_answers.Add(split_line_contents[3]);
                unrandomized_answers.Add(split_line_contents[4]);
                unrandomized_answers.Add(split_line_contents[5]);

                NOT_FOUND = true;
                current_random_index = 0;
                do
                {
                    random = UnityEngine.Random.Range(0, unrandomized_answers.Count);

                    if (NOT_FOUND && random == 0)
                    {
                        NOT_FOUND = false;
                        correct_answer = current_random_index;
                    }

                    Answer_Text[current_random_index].text = unrandomized_answers[random];
                    current_random_index += 1;

                    unrandomized_answers.RemoveAt(random);
                }
                while (unrandomized_answers.Count > 0);

                yield return null;

                if (!string.IsNullOrEmpty(split_line_contents[0]))
                {
                    string next_picture = "NewQuestions/Pictures/" + split_line_contents[0] + ".png";
                    SpecialDebug("we have a picture " + next_picture);
                    Debug.Log("we have a picture " + next_picture);
                    yield return ReadFromFile.m.ReadFromBytes(next_picture);

                    // A null byte result falls back to the text-only layout.
                    if (ReadFromFile.m.All_Bytes_Result == null)
                    {
                        Quiz_Picture.gameObject.SetActive(false);
                        QuestionPic_Text.gameObject.SetActive(false);
                        QuestionNoPic_Text.gameObject.SetActive(true);
                        QuestionNoPic_Text.text = split_line_contents[1];
                    }
                    else
                    {
                        byte[] data = ReadFromFile.m.GetAllBytesResult();
                        if (data.Length != 0)
                        {
                            Quiz_Picture.gameObject.SetActive(true);
                            Destroy(texture);
                            texture = new Texture2D(2, 2);
                            texture.LoadImage(data);
                            Quiz_Picture.material.mainTexture = texture;
                        }
                        else
                        {
                            Quiz_Picture.gameObject.SetActive(false);
                        }

                        QuestionNoPic_Text.gameObject.SetActive(false);
                        QuestionPic_Text.gameObject.SetActive(true);
                        QuestionPic_Text.text = split_line_contents[1];
                    }
                }
                else
                {
                    Quiz_Picture.gameObject.SetActive(false);
                    QuestionPic_Text.gameObject.SetActive(false);
                    QuestionNoPic_Text.gameObject.SetActive(true);
                    QuestionNoPic_Text.text = split_line_contents[1];
                }

                for (int current_color_test = 0; current_color_test < Num_Colors; current_color_test++)
                {
                    Question_Background.color = sheet_colors[current_color_test];

                    // The loop index itself is the slot here, so CSV questions fill slots 0-9 in
                    // order.
                    int index_of_question = quest_index + 10 * current_color_test;

                    if (current_color_test == 1)
                    {
                        Swap(0, 3);
                    }
                    else if (current_color_test == 2)
                    {
                        Swap(0, 3);
                        Swap(1, 2);
                    }
                    else if (current_color_test == 3)
                    {
                        Swap(1, 2);
                        Swap(0, 1);
                        Swap(1, 2);
                        Swap(2, 3);
                        Swap(3, 0);
                    }

                    for (int new_size = 32; new_size < 2048; new_size *= 2)
                    {
                        Current_Questions[new_size][index_of_question].name = answer_translator[correct_answer];
                        Camera_ViewQuestion.targetTexture = Current_Questions[new_size][index_of_question].mainTexture as RenderTexture;
                        yield return null;

                        Camera_ViewQuestion.gameObject.SetActive(true);
                        yield return new WaitForEndOfFrame();
                        Camera_ViewQuestion.gameObject.SetActive(false);
                    }
                        
                }
                current_question_index++;

                // Removing the used row keeps later draws from repeating it.
                num_questions.RemoveAt(current_q_index);
            }
        }

        // Reached only after every question has been laid out and rendered.
        Debug.LogError("All Questions are Ready for Play");
        Current_Questions_Ready = true;
        GENERATING = false;
    }

    /// <summary>
    /// Exchanges the texts of two answer slots and moves correct_answer with them; if it sits in
    /// neither slot it is unchanged.
    /// </summary>
    void Swap(int first, int second)
    {
        string temp_text = Answer_Text[first].text;
        Answer_Text[first].text = Answer_Text[second].text;
        Answer_Text[second].text = temp_text;

        if (correct_answer == first)
        {
            correct_answer = second;
        }
        else if (correct_answer == second)
        {
            correct_answer = first;
        }
    }
}
