using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
using UnityStandIn;
using Xunit;

// Throwing erasers and the distraction props (jobs 13, 14), and the eraser count rules.
public class EraserTests
{
    static GameLevel Level { get { return LINKER.m._GAMELEVEL; } }
    static Classroom Room { get { return Level.Current_Classroom; } }
    static BasicTeacher Teacher { get { return Room.Active_TC.m_Teachers[0]; } }
    static int Erasers { get { return Level.Player_Character.Eraser_Manager.Erasers.Count(e => e.enabled); } }
    static bool Flying { get { return Object.FindObjectsOfType<ShotEraser>().Length > 0; } }
    static bool Chatter { get { return LINKER.m._HOLDER.Audio_Loops_Holder.Cast<Transform>().Any(t => t.name == "StudentClassChatter"); } }
    static T Prop<T>() where T : RespawnEraserTriggers { return Object.FindObjectsOfType<T>()[0]; }

    // The swing (yaw, pitch) that lands on each target from the player's desk.
    static readonly Dictionary<string, string> Aim = new Dictionary<string, string>
    {
        { "Clock", "-35 15" }, { "Globe", "-50 -5" }, { "Spinner", "65 -15" }, { "Ned", "-80 -10" }, { "Skeleton", "105 -10" },
        { "Lamp", "-10 10" }, { "Poster", "-115 0" }, { "Plant", "125 -10" }, { "Row2Student1", "-100 -30" },
    };

    // The teacher's eye on throws is off but where it is tried.
    static Host ToQuiz()
    {
        Host host = Harness.Start();
        host.Execute("tap right");
        host.Execute("click");
        Harness.ToQuiz(host);
        host.Execute("set GameTesting.GameTesting.CAN_BE_CAUGHT_THROWING_ERASER false");
        return host;
    }

    // Waits until the teacher is calm and off the eraser's way to the target, then throws at it
    // and waits for the eraser to land.
    static void Throw(Host host, string target)
    {
        Ready(Host.Find(target).transform.position);
        host.Execute("swing " + Aim[target]);
        Assert.True(Engine.RunUntil(() => !Flying, 3f));
    }

    static void Ready(Vector3 to)
    {
        Vector3 from = Level.Player_Character.transform.position;
        Assert.True(Engine.RunUntil(() => !Room.m_TeacherCalm.CALMING_DOWN && !Room.m_TeacherDiscipline.TEACHER_IS_ANGRY
            && Off(Teacher.transform.position, from, to) > 1.5f, 60f));
    }

    // How far p stands from the floor line a..b.
    static float Off(Vector3 p, Vector3 a, Vector3 b)
    {
        p.y = a.y = b.y = 0f;
        float t = a == b ? 0f : Mathf.Clamp01(Vector3.Dot(p - a, b - a) / (b - a).sqrMagnitude);
        return Vector3.Distance(p, a + (b - a) * t);
    }

    // How far the transform turns in a frame (its quaternion's drift aside).
    static float Turned(Transform t)
    {
        Vector3 forward = t.forward, up = t.up;
        Engine.Frame();
        return Mathf.Max(Vector3.Angle(forward, t.forward), Vector3.Angle(up, t.up));
    }

    [Fact]
    public void ThrownErasersHitStudentsTheTeacherObjectsAndTheClockAndComeBack()
    {
        Host host = ToQuiz();
        Assert.Equal(3, Erasers);

        // Click-hold and release without moving the controller: no throw, the eraser comes back.
        host.Execute("click");
        Assert.Equal(3, Erasers);
        Assert.DoesNotContain("EraserThrow", Harness.Output.ToString());

        // The clock spins, the teacher stops and calms the chattering class; the eraser is used.
        Throw(host, "Clock");
        host.Execute("state");
        Assert.Contains("teacher mood: calming the class", Harness.Output.ToString());
        Assert.Equal(2, Erasers);
        Assert.Contains(Engine.Objects, o => o.name == "Smoke_Puff(Clone)");
        Assert.True(Turned(Room.Clock_Controller.Minute_Hand) > 3f);
        Assert.True(Engine.RunUntil(() => Chatter, 2f));
        Assert.True(Engine.RunUntil(() => !Room.m_TeacherCalm.CALMING_DOWN, 30f));
        Assert.True(Engine.RunUntil(() => !Chatter, 2f));

        // A student: the teacher gets angry at that student.
        Throw(host, "Row2Student1");
        Assert.Equal("Row2Student1", Room.Angry_At_Student_Name);
        Assert.False(Room.m_TeacherDiscipline.DISCIPLINING_PLAYER);
        Assert.Equal(1, Erasers);

        // A throw into nothing: the eraser comes back when it has flown out.
        Ready(Level.Player_Character.transform.position);
        host.Execute("swing 180 60");
        Assert.Equal(0, Erasers);
        Assert.True(Engine.RunUntil(() => !Flying, 3f));
        Assert.Equal(1, Erasers);

        // A throw the teacher sees gets the player caught; the eraser comes back.
        host.Execute("set GameTesting.GameTesting.CAN_BE_CAUGHT_THROWING_ERASER true");
        for (int i = 0; i < 5 && !Room.m_TeacherDiscipline.DISCIPLINING_PLAYER; i++)
        {
            Assert.True(Engine.RunUntil(() => !Room.m_TeacherDiscipline.TEACHER_IS_ANGRY && !Room.m_TeacherDiscipline.TeacherCannotCatch(Teacher), 60f));
            host.Execute("swing 180 60");
            Assert.True(Engine.RunUntil(() => !Flying, 3f));
        }
        Assert.Equal(Level.Player_Position, Room.Angry_At_Student_Name);
        Assert.Equal(1, Erasers);

        // While the teacher is angry no eraser leaves the hand.
        host.Execute("swing 180 60");
        Assert.Equal(1, Erasers);
        Assert.False(Flying);
        host.Execute("set GameTesting.GameTesting.CAN_BE_CAUGHT_THROWING_ERASER false");

        // The teacher, standing still by the front row: stops and calms the class.
        Vector3 last = Vector3.zero;
        Assert.True(Engine.RunUntil(() =>
        {
            bool still = Teacher.transform.position == last;
            last = Teacher.transform.position;
            return still && !Room.m_TeacherDiscipline.TEACHER_IS_ANGRY && !Room.m_TeacherCalm.CALMING_DOWN && Vector3.Distance(last, new Vector3(3f, 0f, 5.7f)) < 0.2f;
        }, 240f));
        host.Execute("swing 33 -10");
        Assert.True(Engine.RunUntil(() => !Flying, 3f));
        Assert.True(Room.m_TeacherCalm.CALMING_DOWN);
        Assert.Equal(0, Erasers);

        // Out of erasers: nothing leaves the hand.
        Throw(host, "Lamp");
        Assert.Equal(0, Erasers);
        Assert.False(Prop<IfHitTurnOff>().TRIGGERED);
    }

    [Fact]
    public void EachPropReactsOnceAndIsResetForTheNextQuiz()
    {
        Host host = ToQuiz();
        host.Execute("set GameTesting.GameTesting.INFINITE_ERASERS true");

        Throw(host, "Globe");
        Transform globe = Prop<RotateGlobe>().transform;
        Assert.True(Turned(globe) > 5f);
        Engine.RunSeconds(5.5f);
        Assert.True(Turned(globe) < 0.1f);

        Throw(host, "Spinner");
        Assert.True(Turned(Prop<SpinTarget>().transform) > 5f);
        Engine.RunSeconds(3f);
        Assert.True(Turned(Prop<SpinTarget>().transform) < 0.1f);

        Throw(host, "Ned");
        host.Execute("wait 0.5");
        Assert.True(Prop<NedController>().Ned_Animation["thrash"].weight > 0f);
        Assert.Contains("NedSqueak", Harness.Output.ToString());

        Throw(host, "Skeleton");
        GameObject bones = Prop<PhysicsCollapse>().Skeleton_Spawned;
        float skull = bones.transform.GetChild(0).position.y;
        Assert.All(bones.transform.Cast<Transform>(), b => Assert.NotNull(b.GetComponent<Rigidbody>()));
        Engine.RunSeconds(5.5f);
        Assert.True(bones.transform.GetChild(0).position.y < skull);
        Assert.All(bones.transform.Cast<Transform>(), b => Assert.Null(b.GetComponent<Collider>()));

        Throw(host, "Lamp");
        Engine.RunSeconds(0.2f);
        Assert.True(Prop<IfHitTurnOff>().Turn_This_Off.activeSelf);
        Engine.RunSeconds(0.5f);
        Assert.False(Prop<IfHitTurnOff>().Turn_This_Off.activeSelf);

        Throw(host, "Poster");
        Material poster = Prop<IfHitFlickerTexture>().m_MeshRenderer.material;
        Engine.RunSeconds(0.15f);
        Assert.Equal("Poster_Flicker", poster.mainTexture.name);
        Engine.RunSeconds(0.5f);
        Assert.Equal("Poster", poster.mainTexture.name);

        Throw(host, "Plant");
        Assert.True(Prop<IfHitPlayAnimation>().m_Animations[0].IsPlaying("Hit"));

        // A second hit: the globe is not set going again and the teacher carries on.
        Throw(host, "Globe");
        Assert.True(Turned(globe) < 0.1f);
        Assert.False(Room.m_TeacherCalm.CALMING_DOWN);
        Assert.Matches("props hit: .*Globe, Spinner, Skeleton, Lamp, Poster, Plant", Harness.Output.ToString());

        // Hand in, play again: GameLevel's setup has every prop waiting, the skeleton stood up again.
        HandIn(host);
        host.Execute("tap up");
        host.Execute("click");
        Harness.ToQuiz(host);
        Assert.All(Object.FindObjectsOfType<RespawnEraserTriggers>(), p => Assert.False(p.TRIGGERED));
        Assert.NotNull(Prop<PhysicsCollapse>().Skeleton_Spawned);
        Assert.True(Prop<IfHitTurnOff>().Turn_This_Off.activeSelf);
    }

    static void HandIn(Host host)
    {
        host.Execute("point MainMenu");
        host.Execute("click");
        Assert.True(Engine.RunUntil(() => Level.Player_Character.AreYouSure_Targets.activeSelf, 5f));
        host.Execute("point Yes");
        host.Execute("click");
        host.Execute("point none");
        Assert.True(Engine.RunUntil(() => Level.Player_Character.Final_Sheet != null && !Level.Player_Character.Final_Sheet.HIDE_BUTTONS, 10f));
    }

    // A prop hit is saved with the level: shown collected when it is played again, counted on the calendar.
    [Fact]
    public void AHitPropIsSavedAsATrophy()
    {
        Host host = ToQuiz();
        Throw(host, "Globe");
        HandIn(host);
        host.Execute("tap up");
        host.Execute("click");
        Harness.ToQuiz(host);
        host.Execute("state");
        Assert.Contains("trophies: [Globe_Target]", Harness.Output.ToString());
        HandIn(host);
        host.Execute("tap down");
        host.Execute("click");
        Assert.True(Engine.RunUntil(() => MenuLevel.m != null && MenuLevel.m.READY, 15f));
        host.Execute("state");
        Assert.Contains("block 1: level 1 X score 00 time 0:", Harness.Output.ToString());
        Assert.Matches("block 1: level 1 X .* erasers 1 ", Harness.Output.ToString());
    }

    // The player's erasers are max_erasers of the config's.
    [Fact]
    public void ErasersComeFromTheConfig()
    {
        Host host = Harness.Start();
        CFF.m.Write("max_erasers", 5);
        host.Execute("tap right");
        host.Execute("click");
        Harness.ToQuiz(host);
        host.Execute("set GameTesting.GameTesting.CAN_BE_CAUGHT_THROWING_ERASER false");
        Assert.Equal(5, Erasers);
        Assert.All(Level.All_Other_Students, s => Assert.DoesNotContain(s.Eraser_Manager.Erasers, e => e.enabled));

        Throw(host, "Lamp");
        Assert.Equal(4, Erasers);
    }
}
