using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Player;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The tutorial, level 0 (job 15), and the answer rules it rests on.
public class TutorialTests
{
    static Tutorial T { get { return Tutorial.m; } }
    static bool Asking { get { return T != null && Engine.Coroutines(T).Contains("NormalControls"); } }
    static string Page { get { return T.Sheet_Renderer.m_MeshRenderers[T.Sheet_Renderer.Current_Index].sharedMaterial.name; } }
    static string Marked { get { return T.Sheet_Renderer.Correct_Answer[T.Sheet_Renderer.Current_Index]; } }
    // The teacher's line, the letters not yet written in included.
    static string Line { get { return Regex.Replace(T.m_TeacherSpeaks.m_Text.text, "</?color[^>]*>", ""); } }

    // From the calendar (the cursor starts on level 0) into the tutorial, until question 1 is asked.
    static Host Enter()
    {
        Host host = Harness.Start();
        host.Execute("click");
        Assert.Contains(Scenes.Tutorial_Scene, Engine.LoadedScenes);
        Assert.True(Engine.RunUntil(() => Line == "WELCOME, HUMAN STUDENT...", 5f));
        Assert.True(Engine.RunUntil(() => Asking, 15f));
        return host;
    }

    // Waits for question n, moves the pencil, clicks: the letter is marked.
    static void Answer(Host host, int n, string letter, params string[] taps)
    {
        Assert.True(Engine.RunUntil(() => Asking && Page == "TutorialQuestion" + n, 20f), "question " + n);
        foreach (string tap in taps) host.Execute("tap " + tap);
        host.Execute("click");
        Assert.Equal(letter, Marked);
    }

    static void Lean(Host host)
    {
        Assert.True(Engine.RunUntil(() => !T.CREAKED_CHAIR, 20f));
        host.Execute("lean -1 0");
        host.Execute("wait 1");
        host.Execute("lean 0 0");
        Assert.True(T.CREAKED_CHAIR);
        host.Execute("wait 1");
    }

    static void Throw(Host host, string aim)
    {
        Assert.True(Engine.RunUntil(() => T.Eraser_Manager.Erasers.Any(e => e.enabled), 20f));
        host.Execute("swing " + aim);
        Assert.True(Engine.RunUntil(() => T.HIT_ERASER_TARGET, 3f));
    }

    // Questions 1-6 with the lean after question 3, up to the first throwing step.
    static Host ToFirstThrow()
    {
        Host host = Enter();
        Answer(host, 1, "a");
        Answer(host, 2, "d", "down", "right");
        Answer(host, 3, "d");
        Lean(host);
        Answer(host, 4, "a", "up", "left");
        Answer(host, 5, "b", "right");
        Answer(host, 6, "b");
        return host;
    }

    static Host PlayThrough()
    {
        Host host = ToFirstThrow();
        Throw(host, "0 25");
        Assert.Equal(0f, typeof(WallOldClock).GetField("Time_To_Normal", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(T.Clock_Controller)); // the clock is hit
        Answer(host, 7, "c", "down", "left");
        Throw(host, "0 -30");
        Answer(host, 8, "d", "right");
        Lean(host);
        Assert.True(Engine.RunUntil(() => Line == "HOW...DARE...YOU!!!" && T.m_TeacherSpeaks.m_Bubble.localScale == Vector3.one, 3f));   // the bubble, hidden after the last line, shows again
        Assert.True(Engine.RunUntil(() => Engine.LoadedScenes.SequenceEqual(new[] { Scenes.Menu }) && MenuLevel.m != null && MenuLevel.m.READY, 10f));
        return host;
    }

    [Fact]
    public void TheTutorialIsPlayedThroughFromLevelZeroBackToTheCalendar()
    {
        PlayThrough();
        Assert.Equal(1, LINKER.m._METADATA.GetLevelID());
        string printed = Harness.Output.ToString();
        Assert.Contains("tutorial: question 2: mark d", printed);
        Assert.Contains("desks: [LeftStudent TutorialQuestion4 a]", printed);
        Assert.Contains("teacher says: ", printed);
        Assert.Empty(Engine.Errors);
    }

    // A throw that misses every target gives the eraser back; the lesson waits for a hit.
    [Fact]
    public void AMissedThrowGivesTheEraserBack()
    {
        Host host = ToFirstThrow();
        Assert.True(Engine.RunUntil(() => T.Eraser_Manager.Erasers.Any(e => e.enabled), 20f));
        host.Execute("swing 40 0");
        Assert.True(Engine.RunUntil(() => T.Eraser_Manager.Erasers.Any(e => e.enabled), 5f));
        Assert.False(T.HIT_ERASER_TARGET);
        Throw(host, "0 25");
        Assert.True(Engine.RunUntil(() => Asking && Page == "TutorialQuestion7", 20f));
    }

    // The tutorial switches staring off for the lesson; in level 1 after it, the student in front catches it again.
    [Fact]
    public void AfterTheTutorialAStudentCatchesStaring()
    {
        Host host = PlayThrough();
        host.Execute("point 1");
        host.Execute("click");
        Harness.ToQuiz(host);
        host.Execute("lean -0.45 0");
        Assert.True(Engine.RunUntil(() => LINKER.m._GAMELEVEL.Students["Row1Student2"].Test_Visual_Check.RAGING, 25f));
    }

    // The pencil stops at the sheet's edges; a click on another letter marks nothing and the
    // question stays until its letter is clicked.
    [Fact]
    public void AWrongLetterDoesNotAdvance()
    {
        Host host = Enter();
        host.Execute("tap left");
        host.Execute("tap up");
        Assert.Contains("pencil: a", Harness.Output.ToString());
        host.Execute("tap right");
        host.Execute("click");
        host.Execute("wait 2");
        Assert.Equal("", Marked);
        Assert.True(Asking);
        Assert.Equal("TutorialQuestion1", Page);
        host.Execute("tap left");
        host.Execute("click");
        Assert.Equal("a", Marked);
        Assert.True(Engine.RunUntil(() => Page == "TutorialQuestion2", 3f));
    }
}
