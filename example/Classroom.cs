/*
 * Registers the gameplay scene and one classroom scene for each classroom named in the level
 * files; the engine runs a scene's builder when it builds that scene. BuildGameplay assembles the
 * level object, the student view managers, the question maker and the player's eraser aim.
 * BuildClassroom lays out a three-by-three desk grid, the clock and the mark boxes, then every
 * teacher named in any level file. The props come last because they read the teachers already
 * stored on the room. LevelValues is lazy, so the files are read only when a registration or a
 * classroom build walks its result.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityStandIn;

namespace Player
{
    // The gameplay scene and the classrooms added into it.
    public static partial class Scenes
    {
        public const string Gameplay = "2-GAMELEVEL";

        // Each teacher a level names: its controller, AI parts and move points (example/Teacher.cs).
        static partial void BuildTeacher(string name, Transform classroom, DolphinStudentUniqueness[] desks, ref TeacherController controller);

        // The level files' values of one field, as the levels name their classrooms and teachers.
        static IEnumerable<string> LevelValues(string field)
        {
            // Every *.txt under the Levels folder is read. A line such as "Classroom_Name: Room1"
            // splits into "Classroom_Name" and " Room1" and yields "Room1". Only the text between
            // the first and second colon is kept, lines without a colon are skipped, and repeats
            // across files collapse into one sorted list.
            string dir = Path.Combine(Application.streamingAssetsPath, "Levels");
            return Directory.GetFiles(dir, "*.txt").SelectMany(File.ReadAllLines)
                .Select(l => l.Split(':')).Where(p => p.Length > 1 && p[0].Trim() == field)
                .Select(p => p[1].Trim()).Distinct().OrderBy(v => v);
        }

        static partial void RegisterGameplay()
        {
            Engine.RegisterScene(Gameplay, BuildGameplay);
            foreach (string name in LevelValues("Classroom_Name"))
            {
                // Each lambda captures this per-iteration local, so every registered builder gets
                // its own classroom name; the scene is named "3-CLASSROOM_" plus that name.
                string classroom = name;
                Engine.RegisterScene("3-CLASSROOM_" + classroom, () => BuildClassroom(classroom));
            }
        }

        // The level being played: GameLevel, the player's seat and input, the question maker and
        // the player's eraser aim.
        static void BuildGameplay()
        {
            GameLevel level = Add<GameLevel>("GameLevel");
            level.m_ConvertInput = Controls("GameInput");

            StudentMoves moves = Add<StudentMoves>("StudentMoves");
            moves.View_Managers = Obj("View_Managers", moves.transform).transform;
            moves.m_BubbleManager = Add<BubbleManager>("BubbleManager", moves.transform);
            moves.m_BubbleManager.Particle_Bubbles = Art.Prefab("Particle_Bubbles");
            level.m_StudentMoves = moves;

            CreateQuestionTexture maker = Add<CreateQuestionTexture>("CreateQuestionTexture", null, new Vector3(0f, -50f, 0f));
            maker.Base_Question_Material = Art.Material("Base_Question");
            maker.Question_Background = Art.Material("Question_Background");
            maker.Quiz_Picture = Shape("Quiz_Picture", maker.transform, "Quiz_Picture");
            maker.Camera_ViewQuestion = Add<Camera>("Camera_ViewQuestion", maker.transform);
            maker.Camera_ViewQuestion.gameObject.SetActive(false);
            maker.QuestionPic_Text = Add<TextMeshPro>("QuestionPic_Text", maker.transform);
            maker.QuestionNoPic_Text = Add<TextMeshPro>("QuestionNoPic_Text", maker.transform);
            // The four answer texts are created in A to D order, so index 0 holds answer A.
            maker.Answer_Text = new[] { "A", "B", "C", "D" }.Select(n => Add<TextMeshPro>("Answer_" + n, maker.transform)).ToArray();

            BuildCheatingCheck(moves.View_Managers);
            EraserAimer aimer = Add<EraserAimer>("EraserAimer", moves.View_Managers);
            // The thrower shares the aimer's object and keeps the aim shape's renderer and its
            // object; BuildShotEraser then gives it the flying eraser prefab.
            ThrowEraser thrower = aimer.gameObject.AddComponent<ThrowEraser>();
            thrower.Eraser_Aimer = aimer;
            thrower.Aim_Eraser_Renderer = Shape("Aim_Eraser", aimer.transform, "Eraser");
            thrower.Aim_Eraser = thrower.Aim_Eraser_Renderer.gameObject;
            BuildShotEraser(thrower);
        }

        // The eraser the player throws (example/Erasers.cs).
        static partial void BuildShotEraser(ThrowEraser thrower);

        // A classroom: its desks, clock, mark boxes and the teachers the levels name.
        static void BuildClassroom(string name)
        {
            Classroom room = Add<Classroom>("Classroom");
            Transform rows = Obj("Rows", room.transform).transform;
            List<DolphinStudentUniqueness> desks = new List<DolphinStudentUniqueness>();
            for (int r = 1; r <= 3; r++)
                for (int s = 1; s <= 3; s++)
                {
                    // Seats s 1 to 3 sit at x -2, 0, 2 and rows r 1 to 3 at z 4, 2, 0. Row1
                    // therefore has the largest z, and Row2Student2 lands at (0, 0, 2), the grid's
                    // centre.
                    DolphinStudentUniqueness desk = Add<DolphinStudentUniqueness>("Row" + r + "Student" + s, rows, new Vector3((s - 2) * 2f, 0f, (3 - r) * 2f));
                    desks.Add(desk);
                }
            room.Desk_Arrangements = new[] { rows };
            // The player always takes the centre desk of the nine, as the room's only player
            // position.
            room.Player_Positions = new[] { desks.First(d => d.name == "Row2Student2") };

            WallClock clock = Add<WallClock>("Clock", room.transform, new Vector3(-4f, 2.5f, 8f));
            clock.Minute_Hand = Obj("Minute_Hand", clock.transform).transform;
            clock.Hour_Hand = Obj("Hour_Hand", clock.transform).transform;
            room.Clock_Controller = clock;

            MarkBoxes marks = Add<MarkBoxes>("MarkBoxes", room.transform, new Vector3(2f, 2.5f, 8f));
            marks.Boxes = Enumerable.Range(0, 3).Select(i => Shape("Box" + i, marks.transform, "MarkBox")).ToArray();
            marks.Mark_Sprite = Enumerable.Range(0, 3).Select(i => Shape("Mark" + i, marks.transform, "Mark")).ToArray();
            room.Mark_Boxes = marks;

            List<TeacherController> teachers = new List<TeacherController>();
            // Every classroom gets every teacher named in any level file. BuildTeacher gets a
            // fresh copy of the desk array each time.
            foreach (string teacher in LevelValues("Level_Teachers"))
            {
                TeacherController tc = null;
                BuildTeacher(teacher, room.transform, desks.ToArray(), ref tc);
                // A teacher name for which BuildTeacher leaves the controller null is left out of
                // ALL_TC.
                if (tc != null) teachers.Add(tc);
            }
            room.ALL_TC = teachers.ToArray();
            // This must follow ALL_TC's assignment. The props step walks ALL_TC's teachers to give
            // each body an eraser target, then numbers every target under the room.
            BuildClassroomProps(room);
        }

        // The eraser targets and distraction props of a classroom (example/Erasers.cs).
        static partial void BuildClassroomProps(Classroom room);
    }
}
