using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Player;
using UnityEngine;
using UnityStandIn;
using Xunit;

// The class around the player during the quiz (jobs 9-12): neighbours at work, each teacher's
// idle, leaning caught by a teacher in sight, staring caught by a student; and the rules they rest on.
public class AITests
{
    static GameLevel Level { get { return LINKER.m._GAMELEVEL; } }
    static Classroom Room { get { return Level == null ? null : Level.Current_Classroom; } }
    static BasicTeacher[] Teachers { get { return Room.Active_TC.m_Teachers; } }
    static TeacherDiscipline Discipline { get { return Room.m_TeacherDiscipline; } }

    // From the calendar into the level (levels 5.. are a month on), the lecture skipped once allowed
    // (or that many seconds later).
    static Host Play(int level, int seed = 1, float skip_after = 0f)
    {
        Host host = Harness.Start(seed: seed);
        if (level >= 5)
        {
            host.Execute("swipe left");
            Assert.True(Engine.RunUntil(() => !NewCalenderManager.m.FLIPPING, 5f));
        }
        host.Execute("point " + level % 5);
        host.Execute("click");
        Assert.Equal(level, LINKER.m.Current_Level_Index);
        Assert.True(Engine.RunUntil(() => Room != null && Room.Active_TC != null && Room.Active_TC.GetComponent<TeacherSpeech_SinglePlus>().CHECK_SKIP_SPEECH, 30f));
        Engine.RunSeconds(skip_after);
        host.Execute("click");
        Assert.True(Engine.RunUntil(() => Level.Menu_Index == GameStates.PLAYING, 15f));
        return host;
    }

    static bool Heard(string sound) { return LINKER.m._HOLDER.Audio_One_Shots_Holder.Cast<Transform>().Any(t => t.name.StartsWith(sound)); }

    // Runs until the lazy teacher, on its way from the board to the desk, walks away from the player.
    static void LooksAway(BasicTeacher t)
    {
        Assert.True(Engine.RunUntil(() => t.Current_Move_Point.name == "Front3", 5f));
    }

    static bool At(BasicTeacher t, string point) { return t.Current_Move_Point.name == point && Vector3.Distance(t.transform.position, t.Current_Move_Point.transform.position) < 0.3f; }

    [Fact]
    public void Job9_NeighboursShufflePagesAnswerRightAndAHandRaisedIsHelped()
    {
        Host host = Play(1, seed: 12);   // its first hand is asked while the teacher stands beside that desk
        DolphinStudent[] others = Level.All_Other_Students.ToArray();
        HashSet<string> pages = new HashSet<string>();
        // Each answer shows on the sheet of the page it is on, as the bubble of that letter.
        bool shown = false;
        Assert.True(Engine.RunUntil(() =>
        {
            foreach (DolphinStudent d in others.Where(d => d.Current_Question_Index >= 0))
            {
                pages.Add(d.name + d.Current_Question_Index);
                string a = d.Correct_Answers_For_This_Quiz[d.Current_Question_Index];
                AnswerBubbles b = d.Sheet_Renderer.Answer_Bubbles[d.Sheet_Renderer.Current_Index];
                shown |= a != "" && d.Sheet_Renderer.DONE && b.transform.Find("Answer_" + a.ToUpper()).gameObject.activeSelf;
            }
            return shown && pages.Count >= 12;
        }, 60f));
        host.Execute("state");
        Assert.Matches(@"neighbours: Row1Student1 .*\[[abcd]\]", Harness.Output.ToString());
        foreach (DolphinStudent d in others)
            for (int i = 0; i < 10; i++)
                if (d.Correct_Answers_For_This_Quiz[i] != "") Assert.Equal(CreateQuestionTexture.m.Current_Questions[1024][i].name, d.Correct_Answers_For_This_Quiz[i]);

        // A hand goes up; the teacher comes beside that desk, helps (the hand comes down, though
        // the teacher stood there already), and goes back to wandering.
        TeacherHelp help = Room.m_TeacherHelp;
        BasicTeacher teacher = Teachers[0];
        Assert.True(Engine.RunUntil(() => help.HELPING, 120f));
        DolphinStudent asking = Room.Current_Student_Target;
        Assert.True(asking.Student_Animation.m_Animator.GetBool("RaiseHand"));
        host.Execute("state");
        Assert.Matches(@"hands up: \[.*" + asking.name, Harness.Output.ToString());
        Assert.True(Engine.RunUntil(() => Heard("TeacherHelpingStudent"), 20f));
        Assert.Contains(teacher.Current_Move_Point.name, new[] { asking.Adjacent_Pathing_Left, asking.Adjacent_Pathing_Right });
        Assert.True(Engine.RunUntil(() => !help.HELPING, 5f));
        Assert.False(asking.Student_Animation.m_Animator.GetBool("RaiseHand"));
        MovePoint helped_at = teacher.Current_Move_Point;
        Assert.True(Engine.RunUntil(() => teacher.Current_Move_Point != helped_at, 5f));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job10_EachTeacherKindDoesItsIdle()
    {
        // The wanderer goes from each move point to one of its neighbours.
        Play(1);
        BasicTeacher pp = Teachers[0];
        List<MovePoint> walk = new List<MovePoint> { pp.Current_Move_Point };
        Assert.True(Engine.RunUntil(() => { if (pp.Current_Move_Point != walk.Last()) walk.Add(pp.Current_Move_Point); return walk.Count > 8; }, 30f));
        for (int i = 1; i < walk.Count; i++) Assert.True(walk[i - 1].Transition_Dict.ContainsKey(walk[i].name), walk[i - 1].name + " to " + walk[i].name);

        // The stationary teacher keeps to the desk and scans: turns, with MonteCarlo peer/scan
        // choices. (Its lecture is skipped while a line is written, as the lecture waits for it.)
        Play(3, skip_after: 1.2f);
        BasicTeacher dd = Teachers[0];
        StationaryBehaviour desk = Room.Active_TC.GetComponent<StationaryBehaviour>();
        Assert.True(Engine.RunUntil(() => desk.IDLE_IN_PROGRESS, 15f));
        Assert.True(At(dd, Scenes.Desk_Point) && GameTesting.m.DD_CAN_CATCH_LEANING);
        HashSet<Vector3> looks = new HashSet<Vector3>();
        Assert.True(Engine.RunUntil(() => { looks.Add(dd.transform.forward); return desk.Peer_Or_Scan.Visit_Percent[0] != 85f && desk.Spoked_Carlo.Visit_Percent.Distinct().Count() > 1; }, 20f));
        Assert.True(looks.Count > 20 && At(dd, Scenes.Desk_Point));

        // The lazy teacher walks to the desk and stays there, facing the class.
        Play(4);
        BasicTeacher lazy = Teachers[0];
        Assert.True(Engine.RunUntil(() => At(lazy, Scenes.Desk_Point), 10f));
        Engine.RunSeconds(5f);
        Assert.True(At(lazy, Scenes.Desk_Point));
        Assert.True(Vector3.Angle(lazy.transform.forward, -Vector3.forward) < 1f);

        // Quad teachers 1-4 walk the path files of one folder and index in lockstep (the crazy
        // teacher adds the Crazy folder); the swimmer swims; the watcher by the door stays put.
        Play(7);
        QuadBehaviour quad = Room.Active_TC.GetComponent<QuadBehaviour>();
        Assert.Contains("Crazy", (string[])typeof(QuadBehaviour).GetField("Possible_Folders", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(quad));
        TeacherPath[] paths = null;
        Assert.True(Engine.RunUntil(() => (paths = quad.GetComponentsInChildren<TeacherPath>()).Length == 4 && paths.All(p => p.READY), 10f));
        string file = Directory.GetFiles("Assets/StreamingAssets/NewQuadPaths", "*_CC1.txt", SearchOption.AllDirectories)
            .First(f => File.ReadAllLines(f).SequenceEqual(paths.First(p => p.Basic_Teacher.Teacher_ID == 1).Path_Nodes));
        foreach (TeacherPath p in paths) Assert.Equal(File.ReadAllLines(file.Replace("_CC1", "_CC" + p.Basic_Teacher.Teacher_ID)), p.Path_Nodes);
        QuadSwimBehaviour swim = Room.Active_TC.GetComponentInChildren<QuadSwimBehaviour>();
        Vector3 swim_from = swim.transform.position, watcher = Teachers[5].transform.position;
        Dictionary<TeacherPath, List<string>> walked = paths.ToDictionary(p => p, p => new List<string> { p.Basic_Teacher.Current_Move_Point.name });
        Assert.True(Engine.RunUntil(() =>
        {
            TeacherPath[] now = quad.GetComponentsInChildren<TeacherPath>();
            if (now.Length == 4) Assert.True(now.Max(p => p.Node_Modifier) - now.Min(p => p.Node_Modifier) <= 1);
            foreach (KeyValuePair<TeacherPath, List<string>> w in walked)
                if (w.Value.Last() != w.Key.Basic_Teacher.Current_Move_Point.name) w.Value.Add(w.Key.Basic_Teacher.Current_Move_Point.name);
            return walked.Values.All(w => w.Count >= 5);
        }, 20f));
        foreach (KeyValuePair<TeacherPath, List<string>> w in walked)
            Assert.Contains(string.Join(",", w.Key.Path_Nodes.Take(3).Select(n => n.Split('-')[0])), string.Join(",", w.Value));
        Assert.NotEqual(swim_from, swim.transform.position);
        Assert.Equal(watcher, Teachers[5].transform.position);
        Assert.Empty(Engine.Errors);
    }

    // Lean (lazy level: the teacher sits at the desk facing the class): the chair creaks, and
    // squeaks as the teacher catches the lean; it walks over, accuses, writes a mark at the board;
    // the lean kept, the third mark ends the quiz.
    [Fact]
    public void Job11_ATeacherInSightCatchesTheLeanAndTheThirdMarkEndsTheQuiz()
    {
        Host host = Play(4);
        LooksAway(Teachers[0]);
        Vector3 eyes = LINKER.m._CAMERAS.transform.position;
        host.Execute("lean 1 0");
        Assert.True(Engine.RunUntil(() => Heard("ChairCreak"), 2f));
        Assert.Equal(0, Level.Times_Caught);
        Assert.True(Engine.RunUntil(() => Discipline.CAUGHT_PLAYER_AND_WILL_DISCIPLINE, 10f));
        Assert.True(LINKER.m._CAMERAS.transform.position.x > eyes.x + 0.9f);
        Assert.True(Engine.RunUntil(() => Heard("ChairSqueak"), 1f), "lean " + Level.Lean_Magnitude);
        Assert.Equal(Level.Player_Position, Room.Angry_At_Student_Name);
        for (int mark = 1; mark <= 3; mark++)
        {
            Assert.True(Engine.RunUntil(() => Heard("TeacherAngrilyAccusing"), 15f));
            Assert.Contains(Teachers[0].Current_Move_Point.name, new[] { "Aisle1Row2", "Aisle2Row2" });
            Assert.True(Engine.RunUntil(() => Heard("TeacherWritingAngry"), 10f));
            Assert.True(At(Teachers[0], Scenes.Board_Point));
            if (mark == 3) break;
            Assert.True(Engine.RunUntil(() => Room.Mark_Boxes.Used_Marks == mark, 5f));
            Assert.Equal(GameStates.PLAYING, Level.Menu_Index);
        }
        Assert.True(Engine.RunUntil(() => Level.Menu_Index == GameStates.FinalSheet_Menu, 5f));
        Assert.True(Engine.RunUntil(() => Room.Mark_Boxes.Mark_Sprite[2].material.color.a == 1f, 2f));
        Assert.Equal("3", LINKER.m._METADATA.GetNumTimesCaught(4));
        Assert.Empty(Engine.Errors);
    }

    // A small lean (under the creak) looks past the own sheet at the student in front: it fills
    // with rage, snitches, the teacher comes; the student gloats until it is over; counted at hand-in.
    [Fact]
    public void Job12_AStudentStaredAtSnitchesAndIsCountedAngry()
    {
        Host host = Play(1);
        DolphinStudent front = Level.Students["Row1Student2"];
        TestVisualCheck check = front.Test_Visual_Check;
        host.Execute("lean -0.45 0");
        Assert.True(Engine.RunUntil(() => check.Current_Rage > 0.5f, 3f));
        Assert.Equal(0f, Level.Students["Row1Student1"].Test_Visual_Check.Current_Rage);
        Assert.True(Engine.RunUntil(() => check.RAGING, 20f));
        Assert.True(front.Student_Animation.m_Animator.GetBool("Snitch"));
        Assert.True(Discipline.DISCIPLINING_PLAYER);
        Assert.Equal(new[] { front }, Level.Angry_Dolphin_Students);
        Assert.False(Heard("ChairCreak"));
        Assert.True(Engine.RunUntil(() => Heard("TeacherAngrilyAccusing"), 15f));
        Assert.Contains(Teachers[0].Current_Move_Point.name, new[] { "Aisle1Row2", "Aisle2Row2" });
        Assert.True(Engine.RunUntil(() => !Discipline.CAUGHT_PLAYER_AND_WILL_DISCIPLINE, 5f));
        Engine.RunFrames(2);
        Assert.True(check.RAGING && !front.Student_Animation.m_Animator.GetBool("Snitch"));
        host.Execute("state");
        Assert.Contains("Row1Student2 gloating", Harness.Output.ToString());
        Assert.True(Engine.RunUntil(() => !check.RAGING, 15f));
        Assert.False(Discipline.TEACHER_IS_ANGRY);
        Assert.True(Engine.RunUntil(() => Room.Mark_Boxes.Used_Marks == 1, 3f));

        host.Execute("lean 0 0");
        host.Execute("point MainMenu");
        host.Execute("click");
        Assert.True(Engine.RunUntil(() => Level.Player_Character.AreYouSure_Targets.activeSelf, 5f));
        host.Execute("point Yes");
        host.Execute("click");
        Assert.Equal(GameStates.FinalSheet_Menu, Level.Menu_Index);
        Assert.Equal("1", LINKER.m._METADATA.GetLevelStudentsAngry(1));
        Assert.Empty(Engine.Errors);
    }

    // A teacher catches only within its sight distance and angle, its own config keys: PP 12 and
    // 40 degrees (a teacher walking away not catching a lean: job 11's test).
    [Fact]
    public void SightDistanceAndAngleDecideACatch()
    {
        Host host = Harness.Start();
        host.Execute("tap right");
        host.Execute("click");
        Assert.True(Engine.RunUntil(() => Room != null && Level.Player_Character != null && Teachers[0].Current_Move_Point != null, 10f));
        Vector3 player = Level.Player_Character.transform.position;
        BasicTeacher teacher = Teachers[0];   // PP, level 1's teacher
        bool Sees(float distance, float angle)
        {
            teacher.transform.position = player + Quaternion.Euler(0f, angle, 0f) * Vector3.forward * distance;
            teacher.transform.LookAt(player);
            teacher.transform.Rotate(0f, angle, 0f);
            return !Discipline.TeacherCannotCatch(teacher);
        }
        float far = 12f, wide = 40f;
        Assert.True(Sees(far - 0.1f, 0f));
        Assert.False(Sees(far + 0.1f, 0f));
        Assert.True(Sees(far / 2f, wide - 1f));
        Assert.False(Sees(far / 2f, wide + 1f));
    }
}
