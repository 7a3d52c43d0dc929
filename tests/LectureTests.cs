/*
 * Enters a level from the calendar and follows the teacher's lecture until the quiz starts. It
 * checks the speech text, the skip toggle, waits on move points and the fallback speech. Room,
 * Teacher, Speech and Line are read fresh from LINKER.m on every call, so they follow whatever
 * level is loaded. Room is null while no GameLevel exists, which Enter's wait relies on.
 */
using System.Text.RegularExpressions;
using Player;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The lecture before the quiz (job 5) and the rules it rests on: skipping only once allowed, moves
// that wait for the teacher, lines that fade, the teacher's fallback speech.
public class LectureTests
{
    static Classroom Room { get { return LINKER.m._GAMELEVEL == null ? null : LINKER.m._GAMELEVEL.Current_Classroom; } }
    static BasicTeacher Teacher { get { return Room.Active_TC.m_Teachers[0]; } }
    static TeacherSpeech_SinglePlus Speech { get { return Room.Active_TC.GetComponent<TeacherSpeech_SinglePlus>(); } }
    /// <summary>
    /// Cuts the shown text at the first markup tag, so "A&lt;b&gt;B" compares as "A"; text without
    /// a tag is kept whole.
    /// </summary>
    static string Line { get { return Regex.Replace(Speech.m_TeacherSpeaks.m_Text.text, "<[^>]*>.*", ""); } }

    /// <summary>
    /// Within 0.2 units counts as standing on the point.
    /// </summary>
    static bool At(MovePoint point) { return Vector3.Distance(Teacher.transform.position, point.transform.position) < 0.2f; }

    // From the calendar, the cursor on that level's slot, click; runs until the teacher is at the board.
    static Host Enter(int level)
    {
        Host host = Harness.Start();
        host.Execute("point " + level);
        host.Execute("click");
        // The checks are chained in this order so no member is read before the level, teacher
        // controller and move point exist.
        Assert.True(Engine.RunUntil(() => Room != null && Room.Active_TC != null && Teacher.Current_Move_Point != null
            && Teacher.Current_Move_Point.name == Scenes.Board_Point && At(Teacher.Current_Move_Point), 10f));
        Assert.Equal(level, LINKER.m.Current_Level_Index);
        return host;
    }

    [Fact]
    public void TeacherWalksToTheBoardLecturesAndAClickOnceAllowedStartsTheQuiz()
    {
        Host host = Enter(1);
        Assert.Equal(GameStates.WaitForTeacher, LINKER.m._GAMELEVEL.Menu_Index);
        Assert.True(Engine.RunUntil(() => Line.StartsWith("GOOD MORNING, CLASS."), 8f));
        Assert.Equal(1f, Room.Mark_Boxes.Boxes[2].material.color.a);
        // CHECK_SKIP_SPEECH marks where a click may skip, and the toggle shows that to the player.
        Assert.True(Engine.RunUntil(() => Speech.CHECK_SKIP_SPEECH, 8f));
        Assert.True(Speech.m_TeacherSpeaks.m_SkipToggle.activeSelf);

        host.Execute("click");
        // The latch records whether any line with SALT showed while the skip ran, catching even a
        // briefly shown one.
        bool skipped_line_shown = false;
        Assert.True(Engine.RunUntil(() => { skipped_line_shown |= Line.Contains("SALT"); return Speech.SPEECH_COMPLETED; }, 5f));
        Assert.False(skipped_line_shown);
        Assert.Equal("PENCILS READY. BEGIN!", Line);
        host.Execute("wait 2");
        Assert.Equal(GameStates.PLAYING, LINKER.m._GAMELEVEL.Menu_Index);
        Assert.True(Teacher.PLAYING);
        Assert.True(Room.Clock_Controller.GetTimePassed() > 1f);
        Assert.Contains("music: [Gameplay", Harness.Output.ToString());
        Assert.Matches(@"clock: [12]s", Harness.Output.ToString());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void UnskippedLectureWaitsForMovesFadesLinesAndIgnoresEarlyClicks()
    {
        Host host = Enter(1);
        host.Execute("click");   // before OkToSkipLecture: nothing to skip
        Assert.True(Engine.RunUntil(() => Line.StartsWith("GOOD MORNING"), 8f));
        // A click during the first line, before skipping is allowed, must leave SKIP_SPEECH unset.
        host.Execute("click");
        Assert.False(Speech.SKIP_SPEECH);
        Assert.True(Engine.RunUntil(() => !Speech.m_TeacherSpeaks.WRITING_TEXT, 5f));
        Assert.True(Engine.RunUntil(() => Speech.m_TeacherSpeaks.IsTextHidden(), 3f), "C HideText leaves the line showing");

        // M Front1: the next line waits until the teacher stands there.
        Assert.True(Engine.RunUntil(() => Line.StartsWith("T"), 8f));
        Assert.Equal("Front1", Teacher.Current_Move_Point.name);
        Assert.True(At(Teacher.Current_Move_Point));

        Assert.True(Engine.RunUntil(() => Speech.SPEECH_COMPLETED, 12f));
        host.Execute("wait 1");
        Assert.Equal(GameStates.PLAYING, LINKER.m._GAMELEVEL.Menu_Index);
        Assert.Contains("music: [Gameplay", Harness.Output.ToString());
    }

    // A teacher added with its mover but Move_This_Transform left empty moves itself, put at its start.
    [Fact]
    public void ATeacherWithoutAMoveTransformIsPutAtItsStartPoint()
    {
        Host host = Enter(1);
        foreach (string line in new[] { "spawn Mover9 Transform", "spawn Extra BasicTeacher", "spawn Extra Animator", "set Extra.Transform.parent @Mover9",
            "set Extra.BasicTeacher.m_Animator @Extra", "set Extra.BasicTeacher.Rotate_Desk_Transform @Mover9",
            "set Extra.BasicTeacher.Starting_Move_Point Front1", "call Extra.BasicTeacher.SetStartPosition" })
            host.Execute(line);
        Assert.Empty(Engine.Errors);
        Assert.Equal(Host.Find("Front1").transform.position, Host.Find("Extra").transform.position);
    }

    [Fact]
    public void LevelsWithoutTheirOwnSpeechPlayTheTeachersFallbackSpeech()
    {
        Enter(3);   // DD's level: no Speeches/MainSpeech_3.txt
        Assert.Equal("DD", Room.Active_TC.name);
        Assert.True(Engine.RunUntil(() => Line.StartsWith("SETTLE IN."), 10f));
        Assert.True(Engine.RunUntil(() => Speech.SPEECH_COMPLETED, 12f));
        Assert.False(ReadFromFile.m.BUSY_LINES);
        Assert.Empty(Engine.Errors);
    }
}
