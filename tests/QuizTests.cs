/*
 * Plays level 1's quiz through the host's point, click, swipe and tap commands and checks
 * answering, paging, the hand-in prompt, the final sheet and where its menu leads. ToQuiz brings
 * the level to a ready quiz with the player's sheet drawn. AskToHandIn opens the are-you-sure
 * prompt, and HandIn confirms it and waits for the final sheet's buttons. Correct reads a
 * question's right letter from its material name, while Shown and Digit read what the final sheet
 * displays. Two tests skip the quiz and call the campaign or a sheet prefab directly.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Player;
using UnityEngine;
using UnityStandIn;
using Xunit;

// Answering the quiz, handing it in and leaving the final sheet (jobs 6, 7), and the rules they rest on.
public class QuizTests
{
    /// <summary>
    /// Read through LINKER on every use, because Play Again replaces the GameLevel with a new one.
    /// </summary>
    static GameLevel Level { get { return LINKER.m._GAMELEVEL; } }

    // From the calendar into level 1 until the teacher starts the quiz (clicks skip the lecture).
    static Host ToQuiz()
    {
        Host host = Harness.Start();
        host.Execute("tap right");
        host.Execute("click");
        Harness.ToQuiz(host);
        // Waits for both the built questions and the player's finished sheet renderer, so the
        // first point-and-click lands on a drawn sheet.
        Assert.True(Engine.RunUntil(() => CreateQuestionTexture.m.Current_Questions_Ready && Level.Player_Character.Sheet_Renderer.DONE, 20f));
        return host;
    }

    // MainMenu + click asks "are you sure", Yes + click hands in; runs until the sheet's buttons show.
    static void AskToHandIn(Host host)
    {
        host.Execute("point MainMenu");
        host.Execute("click");
        // The click sets the state to AreYouSureNo at once, with No as the preselected choice; the
        // prompt's targets become active a moment later.
        Assert.Equal(GameStates.AreYouSureNo, Level.Menu_Index);
        Assert.True(Engine.RunUntil(() => Level.Player_Character.AreYouSure_Targets.activeSelf, 5f));
    }

    static FinalSheet HandIn(Host host)
    {
        AskToHandIn(host);
        host.Execute("point Yes");
        host.Execute("click");
        host.Execute("point none");
        FinalSheet sheet = Level.Player_Character.Final_Sheet;
        // HIDE_BUTTONS clears once the sheet has finished drawing; the state command then prints
        // the sheet to the output for the callers' checks.
        Assert.True(Engine.RunUntil(() => !sheet.HIDE_BUTTONS, 10f));
        host.Execute("state");
        return sheet;
    }

    // The text as drawn: the transparent tail of a text being written takes no ink.
    static string Shown(UnityEngine.UI.Text text) { return Regex.Replace(text.text, "<[^>]*>", ""); }

    /// <summary>
    /// Each digit display has one child per digit, named after it, and the first active child is
    /// the digit shown. First throws if none of them is active.
    /// </summary>
    static string Digit(GameObject digits) { return digits.transform.Cast<Transform>().First(d => d.gameObject.activeSelf).name; }

    /// <summary>
    /// The material name of a question's sheet is its right letter, one of a to d.
    /// </summary>
    static string Correct(int question) { return CreateQuestionTexture.m.Current_Questions[1024][question].name; }

    [Fact]
    public void AnswerPageAndHandInShowsTheGradeAndSavesTheStats()
    {
        Host host = ToQuiz();
        host.Execute("point " + Correct(0));
        host.Execute("click");
        // Answered_Questions stores the letter chosen at each question's index.
        Assert.Equal(Correct(0), Level.Answered_Questions[0]);
        // Marking an answer plays the pencil scribble sound, which shows up in the host output.
        Assert.Contains("PencilSelfScribble", Harness.Output.ToString());
        host.Execute("swipe right");
        // Swiping right pages from question 0 to 1; the next click waits for that sheet to finish
        // redrawing.
        Assert.Equal(1, Level.GetCurrentQuestionIndex());
        Assert.True(Engine.RunUntil(() => Level.Player_Character.Sheet_Renderer.DONE, 5f));
        // Picks the first letter of a to d that is not question 1's right answer.
        string wrong = "abcd".Select(c => c.ToString()).First(c => c != Correct(1));
        host.Execute("point " + wrong);
        host.Execute("click");
        Assert.Equal(new[] { Correct(0), wrong }, Level.Answered_Questions.Take(2));

        FinalSheet sheet = HandIn(host);
        // One right answer, one wrong answer and eight unanswered questions give a score of 1, and
        // a score below 5 gives F-.
        Assert.Equal(1, Level.GetNumberCorrectAnswers());
        Assert.Equal("F-", Shown(sheet.GradeValue));
        // The time is floored to whole seconds and split into minutes, tens of seconds and
        // seconds; for example, 75 s becomes 1:15.
        int seconds = Mathf.FloorToInt(Level.time_passed);
        Assert.Equal(seconds / 60 + ":" + seconds % 60 / 10 + seconds % 10, Digit(sheet.Minutes) + ":" + Digit(sheet.Seconds_Tens) + Digit(sheet.Seconds_Ones));
        Assert.Equal("1", Digit(sheet.Correct));
        // The printed state must show the grade F- with Menu in brackets.
        Assert.Matches(@"final sheet: GRADE:.* F-.*\[Menu\]", Harness.Output.ToString());
        // The stats are saved: level 1's correct count is stored as "1" and the saved level ID
        // moves on to 2.
        Assert.Equal("1", LINKER.m._METADATA.GetNumberCorrect(1));
        Assert.Equal(2, LINKER.m._METADATA.GetLevelID());
    }

    [Fact]
    public void FinalSheetMenuReturnsToTheCalendarWithTheNextLevelUnlocked()
    {
        Host host = ToQuiz();
        FinalSheet sheet = HandIn(host);
        // Up selects Play Again and hides the Menu arrow; down goes back to Menu, whose state is
        // FinalSheet_Menu.
        host.Execute("tap up");
        Assert.True(sheet.PlayAgain_Arrow.activeSelf && !sheet.Menu_Arrow.activeSelf);
        host.Execute("tap down");
        Assert.Equal(GameStates.FinalSheet_Menu, Level.Menu_Index);
        host.Execute("click");
        // Clicking Menu leaves only the menu scene loaded and brings the calendar back, with the
        // saved level still at 2.
        Assert.True(Engine.RunUntil(() => NewCalenderManager.m != null && MenuLevel.m.READY, 10f));
        Assert.Equal(new[] { Scenes.Menu }, Engine.LoadedScenes);
        Assert.Equal(2, LINKER.m._METADATA.GetLevelID());
    }

    // Handed in while the teacher walks between move points: it stops, put back at its start point.
    [Fact]
    public void HandedInMidWalkTheTeacherStopsAtItsStart()
    {
        Host host = ToQuiz();
        BasicTeacher teacher = Level.Current_Classroom.Active_TC.m_Teachers[0];
        AskToHandIn(host);
        // Waits until the prompt is up, the teacher is running WalkingSinglePath and the teacher
        // is not turning, so the confirm lands mid-walk.
        Assert.True(Engine.RunUntil(() => Engine.Coroutines(teacher).Contains("WalkingSinglePath") && !teacher.TURNING, 10f));
        host.Execute("point Yes");
        host.Execute("click");
        // Position taken right after confirming; one second later it must be unchanged.
        Vector3 start = teacher.transform.position;
        host.Execute("wait 1");
        Assert.Equal(start, teacher.transform.position);
        // Within 0.01 of its current move point, and that point's name matches the teacher's
        // Starting_Move_Point.
        Assert.True(Vector3.Distance(start, teacher.Current_Move_Point.transform.position) < 0.01f && teacher.Current_Move_Point.name == teacher.Starting_Move_Point);
        Assert.DoesNotContain("WalkingSinglePath", Engine.Coroutines(teacher));
    }

    // The grade written for each score: 10 A+, 9 A, 8 B, 7 C, 6 D, 5 F, below F-.
    [Fact]
    public void GradeForEachScore()
    {
        Harness.Start();
        GameObject prefab = LINKER.m._DOLPHINPOOL.Dolphin_Student_Prefab.GetComponent<DolphinStudent>().Final_Sheet_Prefab;
        // Pairs with scores by index: 0 and 4 both give F-, 5 gives F and 10 gives A+.
        string[] grades = { "F-", "F-", "F", "D", "C", "B", "A", "A+" };
        int[] scores = { 0, 4, 5, 6, 7, 8, 9, 10 };
        for (int i = 0; i < scores.Length; i++)
        {
            // A fresh sheet from the dolphin student prefab for each score, destroyed after it has
            // been checked.
            FinalSheet sheet = Object.Instantiate(prefab).GetComponent<FinalSheet>();
            // Only the first argument, the score, changes between rounds.
            sheet.SetupFinalSheet(scores[i], 1, 2, 3, true);
            Assert.True(Engine.RunUntil(() => !sheet.HIDE_BUTTONS, 10f));
            Assert.Equal(grades[i], Shown(sheet.GradeValue));
            // Scores above 5 draw the grade in one fixed blue and scores of 5 or less draw it in
            // red: 5 gives a red F, 6 a blue D.
            Assert.Equal(scores[i] > 5 ? new Color(0.27450982f, 0.6f, 0.827451f) : Color.red, sheet.GradeValue.color);
            Object.Destroy(sheet.gameObject);
        }
    }

    // Clicking the marked answer clears it, another answer replaces it; paging wraps both ways;
    // No (as asked, or pointed at) goes back to the quiz; Play Again reloads the same level.
    [Fact]
    public void ClearWrapNoAndPlayAgain()
    {
        Host host = ToQuiz();
        host.Execute("point a");
        host.Execute("click");
        // A second click on the marked a clears it to an empty string and plays the erase sound.
        host.Execute("click");
        Assert.Equal("", Level.Answered_Questions[0]);
        Assert.Contains("PencilSelfErase", Harness.Output.ToString());
        host.Execute("point b");
        host.Execute("click");
        host.Execute("point c");
        host.Execute("click");
        // Marking b and then c leaves c: a new answer replaces the one before.
        Assert.Equal("c", Level.Answered_Questions[0]);

        host.Execute("swipe left");
        // Left from question 0 wraps to 9, and right from 9 wraps back to 0.
        Assert.Equal(9, Level.GetCurrentQuestionIndex());
        Assert.True(Engine.RunUntil(() => Level.Player_Character.Sheet_Renderer.DONE, 5f));
        host.Execute("swipe right");
        Assert.Equal(0, Level.GetCurrentQuestionIndex());
        Assert.True(Engine.RunUntil(() => Level.Player_Character.Sheet_Renderer.DONE, 5f));

        AskToHandIn(host);
        // Clicking with the preselected No returns to PLAYING, and the answer boxes become active
        // again.
        host.Execute("click");
        Assert.Equal(GameStates.PLAYING, Level.Menu_Index);
        Assert.True(Engine.RunUntil(() => Level.Player_Character.Answer_Box_Targets.activeSelf, 5f));
        AskToHandIn(host);
        host.Execute("point Yes");
        // Pointing alone switches the state to AreYouSureYes; pointing at No and clicking still
        // returns to the quiz with the answer kept.
        Assert.Equal(GameStates.AreYouSureYes, Level.Menu_Index);
        host.Execute("point No");
        host.Execute("click");
        Assert.Equal(GameStates.PLAYING, Level.Menu_Index);
        Assert.Equal("c", Level.Answered_Questions[0]);

        Assert.True(Engine.RunUntil(() => Level.Player_Character.Sheet_Renderer.DONE, 5f));
        HandIn(host);
        // Keeps the old GameLevel so the reloaded one can be told apart from it.
        GameLevel played = Level;
        host.Execute("tap up");
        host.Execute("click");
        // Play Again yields a new GameLevel waiting for the teacher, at the same level index 1,
        // with the gameplay and history classroom scenes loaded.
        Assert.True(Engine.RunUntil(() => Level != played && Level != null && Level.Menu_Index == GameStates.WaitForTeacher, 10f));
        Assert.Equal(1, LINKER.m.Current_Level_Index);
        Assert.Equal(new[] { Scenes.Gameplay, "3-CLASSROOM_History" }, Engine.LoadedScenes);
    }

    // Menu's next level: unlocked past the one played, capped at the campaign's last, never lowered.
    [Fact]
    public void MenuNeverUnlocksPastTheCampaignsLastLevel()
    {
        Harness.Start();
        // Index of the last level in the current campaign.
        int last = LINKER.m._CAMPAIGN.Current_Campaign.All_Levels.Length - 1;
        LINKER.m.Current_Level_Index = last;
        LINKER.m._METADATA.SetLevelID(last);
        // At the last level, NextCampaignLevel(true) leaves the saved ID at last rather than
        // moving past it.
        LINKER.m._CAMPAIGN.NextCampaignLevel(true);
        Assert.Equal(last, LINKER.m._METADATA.GetLevelID());
        LINKER.m.Current_Level_Index = 1;
        // Playing level 1 after that does not lower the saved ID from last.
        LINKER.m._CAMPAIGN.NextCampaignLevel(true);
        Assert.Equal(last, LINKER.m._METADATA.GetLevelID());
    }
}
