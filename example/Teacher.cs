using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    // A teacher the levels name: its controller with the AI parts, the teacher who walks (a mover
    // the walk translates, the body under it), the speech bubble and the move points it paths over.
    public static partial class Scenes
    {
        public const string Board_Point = "Chalkboard", Desk_Point = "TeacherDesk", Start_Point = "Door";

        static partial void BuildTeacher(string name, Transform classroom, DolphinStudentUniqueness[] desks, ref TeacherController controller)
        {
            controller = Add<TeacherController>(name, classroom);
            Transform tc = controller.transform;
            Dictionary<string, MovePoint> points = BuildMovePoints(name, tc, desks);

            // CC, the quad classroom: a lead (0) who lectures and wanders, four who walk the quad
            // path files in lockstep (1-4, as the files are numbered) and a watcher by the door
            // who never moves (5). The others have one teacher.
            string[] starts = name == "CC" ? new[] { Start_Point, "Front0", "Front3", "Back0", "Back3", Start_Point } : new[] { Start_Point };
            controller.m_Teachers = starts.Select((start, i) => BuildBasicTeacher(name, i, start, tc, points, i == 5)).ToArray();
            BasicTeacher teacher = controller.m_Teachers[0];

            TeacherSpeech_SinglePlus speech = tc.gameObject.AddComponent<TeacherSpeech_SinglePlus>();
            speech.m_TeacherSpeaks = BuildSpeechBubble(name, tc, teacher.transform);
            if (name == "CC") tc.gameObject.AddComponent<TeacherHelp_Quad>();
            else tc.gameObject.AddComponent<TeacherHelp_SinglePlus>();
            TeacherDiscipline_SinglePlus discipline = tc.gameObject.AddComponent<TeacherDiscipline_SinglePlus>();
            tc.gameObject.AddComponent<TeacherCalm_SinglePlus>();

            // PP and CC's lead wander the aisles; DD keeps to the desk and scans the class from there.
            TeacherIdle_Complete idle = tc.gameObject.AddComponent<TeacherIdle_Complete>();
            idle.Lazy_Look = -Vector3.forward;
            if (name == "DD")
            {
                idle.m_StationaryBehaviour = tc.gameObject.AddComponent<StationaryBehaviour>();
                idle.m_StationaryBehaviour.Standing_Points.Add(Desk_Point);
                idle.m_StationaryBehaviour.DeskRotationPoint = teacher.Temp_Desk_Transform;
            }
            else idle.Wander_Teachers_Indexes.Add(0);
            if (name != "CC") return;
            idle.Quad_Teacher_Indexes.AddRange(new[] { 1, 2, 3, 4 });
            idle.m_QuadBehaviour = tc.gameObject.AddComponent<QuadBehaviour>();
            speech.m_QuadSwimBehaviour = discipline.m_QuadSwimBehaviour = BuildSwimmer(tc);
        }

        // A teacher of the controller: the mover the walk translates, the body under it, its head
        // (where it looks from) and the spots it takes at the desk.
        static BasicTeacher BuildBasicTeacher(string name, int index, string start, Transform tc, Dictionary<string, MovePoint> points, bool does_nothing)
        {
            string n = index == 0 ? "" : index.ToString();
            Transform mover = Obj("Mover" + n, tc, points[start].transform.position).transform;
            BasicTeacher teacher = does_nothing ? Add<BasicTeacher_DoNothing>("Teacher" + n, mover) : Add<BasicTeacher>("Teacher" + n, mover);
            teacher.Teacher_Name = name;
            teacher.Move_This_Transform = teacher.transform;
            teacher.Rotate_Desk_Transform = mover;
            teacher.Temp_Desk_Transform = Obj("DeskSpot" + n, tc, points[Desk_Point].transform.position).transform;
            teacher.Temp_Teacher_Transform = Obj("TeacherSpot" + n, teacher.Temp_Desk_Transform).transform;
            teacher.Starting_Move_Point = start;
            teacher.Chalkboard_Move_Point = Board_Point;
            teacher.Desk_Move_Point = Desk_Point;
            teacher.m_Animator = teacher.gameObject.AddComponent<Animator>();
            Shape("Body", teacher.transform, "Teacher_" + name);
            teacher.Forward_Look = Obj("Head", teacher.transform, new Vector3(0f, 1.6f, 0f)).transform;
            Obj("bn_jaw_01", teacher.Forward_Look);
            if (does_nothing) teacher.transform.LookAt(teacher.transform.position - Vector3.forward);
            return teacher;
        }

        // The quad classroom's swimmer: it swims from a start over a mid point to an end, high
        // over the desks, on one of two paths.
        static QuadSwimBehaviour BuildSwimmer(Transform tc)
        {
            QuadSwimBehaviour swim = Add<QuadSwimBehaviour>("Swimmer", tc, new Vector3(-5f, 3f, -3f));
            Transform body = Shape("Body", swim.transform, "Swimmer").transform;
            swim.Cronie_Bodies = new[] { body };
            swim.Forward_Look = new[] { Obj("Head", body).transform };
            Transform Spot(string n, float x, float z) { return Obj(n, tc, new Vector3(x, 3f, z)).transform; }
            swim.m_SwimPaths.Add(new QuadSwimPath { Start_Point = Spot("SwimA_Start", -5f, -3f), Mid_Point = Spot("SwimA_Mid", 0f, 3f), End_Point = Spot("SwimA_End", 5f, -3f) });
            swim.m_SwimPaths.Add(new QuadSwimPath { Start_Point = Spot("SwimB_Start", 5f, 9f), Mid_Point = Spot("SwimB_Mid", 0f, 3f), End_Point = Spot("SwimB_End", -5f, 9f) });
            return swim;
        }

        // The bubble over the teacher's mouth: its text, the canvas group it fades and the sign
        // that tells the lecture may be skipped.
        static TeacherSpeaks BuildSpeechBubble(string name, Transform tc, Transform teacher)
        {
            TeacherSpeaks speaks = Add<TeacherSpeaks>("SpeechBubble", tc);
            if (name == "DD") speaks.Mouth_Position_DD = teacher;
            else if (name == "CC") speaks.Mouth_Position_CC0 = teacher;
            else speaks.Mouth_Position_PP = teacher;
            GameObject bubble = Shape("Bubble", speaks.transform, "SpeechBubble").gameObject;
            speaks.m_Bubble = bubble.AddComponent<RectTransform>();
            speaks.m_BubbleCanvasGroup = bubble.AddComponent<CanvasGroup>();
            speaks.m_Text = Add<Text>("Text", bubble.transform);
            speaks.m_Text.rectTransform.sizeDelta = new Vector2(300f, 60f);
            speaks.m_SkipToggle = Shape("SkipToggle", speaks.transform, "ClickToSkip").gameObject;
            return speaks;
        }

        // Move points over the aisles beside each desk, a front and a rear row joining the aisles,
        // the board, the teacher's desk and the door the teacher comes in by; straight transitions
        // both ways. Each desk paths to the aisle points on its left (-x) and right (+x).
        static Dictionary<string, MovePoint> BuildMovePoints(string name, Transform tc, DolphinStudentUniqueness[] desks)
        {
            LoadPathfindingForAllTeachers paths = Add<LoadPathfindingForAllTeachers>("MovePoints", tc);
            paths.Preloaded_Name = name;
            Dictionary<string, MovePoint> points = new Dictionary<string, MovePoint>();
            MovePoint Point(string n, float x, float z) { return points[n] = Add<MovePoint>(n, paths.transform, new Vector3(x, 0f, z)); }
            void Link(MovePoint a, MovePoint b)
            {
                Vector3 d = (b.transform.position - a.transform.position).normalized;
                a.Transitions.Add(new MoveTransition { End_Point = b, STRAIGHT_PATH = true, Start_Direction = d, End_Direction = d });
                b.Transitions.Add(new MoveTransition { End_Point = a, STRAIGHT_PATH = true, Start_Direction = -d, End_Direction = -d });
            }

            float[] xs = desks.Select(d => d.transform.position.x).Distinct().OrderBy(x => x).ToArray();
            float[] zs = desks.Select(d => d.transform.position.z).Distinct().OrderByDescending(z => z).ToArray();
            float[] aisles = xs.Select(x => x - 1f).Concat(new[] { xs.Last() + 1f }).ToArray();
            for (int c = 0; c < aisles.Length; c++)
            {
                MovePoint last = Point("Front" + c, aisles[c], zs[0] + 2f);
                if (c > 0) Link(points["Front" + (c - 1)], last);
                for (int r = 0; r < zs.Length; r++)
                {
                    MovePoint p = Point("Aisle" + c + "Row" + (r + 1), aisles[c], zs[r]);
                    Link(last, p);
                    last = p;
                }
                Link(last, Point("Back" + c, aisles[c], zs.Last() - 2f));
                if (c > 0) Link(points["Back" + (c - 1)], points["Back" + c]);
            }
            MovePoint board = Point(Board_Point, 0f, zs[0] + 3f);
            Link(points["Front" + (aisles.Length / 2 - 1)], board);
            Link(points["Front" + aisles.Length / 2], board);
            Link(points["Front" + (aisles.Length - 1)], Point(Desk_Point, 4f, 8f));
            Link(points["Front0"], Point(Start_Point, -4.5f, zs[0] + 2f));

            foreach (DolphinStudentUniqueness desk in desks)
            {
                int c = System.Array.IndexOf(xs, desk.transform.position.x), r = System.Array.IndexOf(zs, desk.transform.position.z) + 1;
                desk.Adjacent_Pathing_Left = "Aisle" + c + "Row" + r;
                desk.Adjacent_Pathing_Right = "Aisle" + (c + 1) + "Row" + r;
            }
            return points;
        }
    }
}
