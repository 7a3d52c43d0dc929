using System.Linq;
using UnityEngine;
using UnityStandIn;

namespace Player
{
    // The tutorial (level 0): the player's desk alone at the origin facing the board (+z), the five
    // neighbours' desks the lesson turns on and off, the clock and the neighbours as eraser targets,
    // and the teacher who walks between the move points and speaks in a bubble.
    public static partial class Scenes
    {
        public const string Tutorial_Scene = "3-TUTORIAL_History";

        // Tutorial.m_StudentDesks in order: four round the player, then the one pressed beside it.
        static readonly string[] Tutorial_Desks = { "FrontStudent", "LeftStudent", "BehindStudent", "RightStudent", "UncomfortablyClose" };
        static readonly Vector3[] Tutorial_Desk_At = { new Vector3(0f, 0f, 2f), new Vector3(-2f, 0f, 0f), new Vector3(0f, 0f, -2f), new Vector3(2f, 0f, 0f), new Vector3(0.9f, 0f, 0.3f) };

        static void RegisterTutorial() { Engine.RegisterScene(Tutorial_Scene, BuildTutorial); }

        static void BuildTutorial()
        {
            ConvertInput input = Controls("TutorialInput");
            Tutorial tutorial = Add<Tutorial>("Tutorial");
            Transform t = tutorial.transform;
            tutorial.m_ConvertInput = input;
            tutorial.Faux_Camera_Transform = Obj("Faux_Camera", t).transform;
            tutorial.View_Managers = Obj("View_Managers", t).transform;
            tutorial.Aim_Eraser_Renderer = Shape("Aim_Eraser", tutorial.View_Managers, "Eraser");
            tutorial.Aim_Eraser = tutorial.Aim_Eraser_Renderer.gameObject;
            // The flying eraser as the gameplay scene makes it (example/Erasers.cs), for a thrower asset.
            ThrowEraser thrower = Engine.CreatePrefab("Thrower").AddComponent<ThrowEraser>();
            BuildShotEraser(thrower);
            tutorial.Shot_Eraser = thrower.Shot_Eraser;
            Object.DestroyImmediate(thrower.gameObject);

            // The player's desk: a student's desk with its sheets, pencils and erasers, no student.
            DolphinStudent player = Desk("PlayerDesk", t, Vector3.zero);
            player.Student_Animation.m_Animator.gameObject.SetActive(false);
            player.Test_Visual_Check.gameObject.SetActive(false);
            tutorial.Sheet_Renderer = player.Sheet_Renderer;
            tutorial.m_Pencils = player.Pencil_Controller;
            tutorial.Eraser_Manager = player.Eraser_Manager;
            tutorial.TestQuestions = Enumerable.Range(1, 9).Select(i => Art.Material("TutorialQuestion" + i)).ToArray();
            tutorial.m_StudentDesks = Tutorial_Desks.Select((n, i) => Desk(n, t, Tutorial_Desk_At[i])).ToArray();
            tutorial.m_StudentTargets = tutorial.m_StudentDesks.Take(4).Select(d => d.GetComponentInChildren<EraserTarget>()).ToArray();

            WallClock clock = Add<WallClock>("Clock", t, new Vector3(0f, 2.5f, 8f));
            clock.Minute_Hand = Obj("Minute_Hand", clock.transform).transform;
            clock.Hour_Hand = Obj("Hour_Hand", clock.transform).transform;
            tutorial.Clock_Controller = clock;
            EraserTarget clock_target = Add<EraserTarget>("Clock_Target", clock.transform);
            clock_target.IS_CLOCK = true;
            Shape("Clock_Face", clock_target.transform);
            SubTarget(clock_target.transform, 0.6f);
            tutorial.m_ClockTarget = clock_target;

            // In from the board and back, or from behind the class to the front.
            tutorial.Rear_Move_Point = Obj("RearMovePoint", t, new Vector3(0f, 0f, 7f)).transform;
            tutorial.Forward_Move_Point = Obj("ForwardMovePoint", t, new Vector3(0f, 0f, 3.5f)).transform;
            tutorial.From_Back_Rear = Obj("FromBackRear", t, new Vector3(-3f, 0f, -3f)).transform;
            tutorial.From_Back_Front = Obj("FromBackFront", t, new Vector3(0f, 0f, 3.5f)).transform;

            // The teacher as example/Teacher.cs makes one, without the gameplay's AI and paths.
            Transform mover = Obj("Mover", t, tutorial.Rear_Move_Point.position).transform;
            BasicTeacher teacher = Add<BasicTeacher>("Teacher", mover);
            teacher.transform.rotation = Quaternion.LookRotation(Vector3.back);
            teacher.Teacher_Name = "PP";
            teacher.Move_This_Transform = teacher.transform;
            teacher.Rotate_Desk_Transform = mover;
            teacher.m_Animator = teacher.gameObject.AddComponent<Animator>();
            Shape("Body", teacher.transform, "Teacher_PP");
            teacher.Forward_Look = Obj("Head", teacher.transform, new Vector3(0f, 1.6f, 0f)).transform;
            Obj("bn_jaw_01", teacher.Forward_Look);
            tutorial.m_Teacher = teacher;
            tutorial.m_TeacherSpeaks = BuildSpeechBubble("PP", t, teacher.transform);
        }

        // A desk with its student, as DOLPHINPOOL hands one out.
        static DolphinStudent Desk(string name, Transform parent, Vector3 at)
        {
            GameObject desk = Object.Instantiate(LINKER.m._DOLPHINPOOL.Dolphin_Student_Prefab, at, Quaternion.identity, parent);
            desk.name = name;
            return desk.GetComponent<DolphinStudent>();
        }
    }
}
