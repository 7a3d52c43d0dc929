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

            Transform mover = Obj("Mover", tc, points[Start_Point].transform.position).transform;
            BasicTeacher teacher = Add<BasicTeacher>("Teacher", mover);
            teacher.Teacher_Name = name;
            teacher.Move_This_Transform = teacher.transform;
            teacher.Rotate_Desk_Transform = mover;
            teacher.Temp_Desk_Transform = Obj("DeskSpot", tc, points[Desk_Point].transform.position).transform;
            teacher.Temp_Teacher_Transform = Obj("TeacherSpot", teacher.Temp_Desk_Transform).transform;
            teacher.Starting_Move_Point = Start_Point;
            teacher.Chalkboard_Move_Point = Board_Point;
            teacher.Desk_Move_Point = Desk_Point;
            teacher.m_Animator = teacher.gameObject.AddComponent<Animator>();
            Shape("Body", teacher.transform, "Teacher_" + name);
            teacher.Forward_Look = Obj("Head", teacher.transform, new Vector3(0f, 1.6f, 0f)).transform;
            Obj("bn_jaw_01", teacher.Forward_Look);
            controller.m_Teachers = new[] { teacher };

            TeacherSpeech_SinglePlus speech = tc.gameObject.AddComponent<TeacherSpeech_SinglePlus>();
            speech.m_TeacherSpeaks = BuildSpeechBubble(name, tc, teacher.transform);
            tc.gameObject.AddComponent<TeacherHelp_SinglePlus>();
            tc.gameObject.AddComponent<TeacherDiscipline_SinglePlus>();
            tc.gameObject.AddComponent<TeacherCalm_SinglePlus>();

            // PP wanders the aisles; DD keeps to the desk and scans the class from there.
            TeacherIdle_Complete idle = tc.gameObject.AddComponent<TeacherIdle_Complete>();
            idle.Lazy_Look = -Vector3.forward;
            if (name == "DD")
            {
                idle.m_StationaryBehaviour = tc.gameObject.AddComponent<StationaryBehaviour>();
                idle.m_StationaryBehaviour.Standing_Points.Add(Desk_Point);
                idle.m_StationaryBehaviour.DeskRotationPoint = teacher.Temp_Desk_Transform;
            }
            else idle.Wander_Teachers_Indexes.Add(0);
        }

        // The bubble over the teacher's mouth: its text, the canvas group it fades and the sign
        // that tells the lecture may be skipped.
        static TeacherSpeaks BuildSpeechBubble(string name, Transform tc, Transform teacher)
        {
            TeacherSpeaks speaks = Add<TeacherSpeaks>("SpeechBubble", tc);
            if (name == "DD") speaks.Mouth_Position_DD = teacher;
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
