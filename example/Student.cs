using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

namespace Player
{
    // The dolphin student DOLPHINPOOL hands out at every desk (the player's too) and the final sheet
    // it opens when the quiz ends. Placeholder art; positions are local to the desk, facing +z.
    public static partial class Scenes
    {
        static partial void BuildStudentPrefab(DOLPHINPOOL pool)
        {
            GameObject root = Engine.CreatePrefab("DolphinStudent");
            Transform t = root.transform;
            DolphinStudent student = root.AddComponent<DolphinStudent>();
            StudentAnimation anim = root.AddComponent<StudentAnimation>();

            // The model: off for the player. Its animator, clip callbacks and eraser target.
            GameObject model = Obj("Dolphin", t);
            Shape("Body", model.transform, "Dolphin");
            anim.m_Animator = model.AddComponent<Animator>();
            anim.m_StudentAnimationCallbacks = model.AddComponent<StudentAnimationCallbacks>();
            anim.m_StudentAnimationCallbacks.m_Animator = anim.m_Animator;
            anim.m_DolphinStudent = student;
            EraserTarget target = model.AddComponent<EraserTarget>();
            target.IS_STUDENT = true;
            target.Student_Name_Source = root;
            TrophyLooks(target);
            Collider head = Add<SphereCollider>("EraserSubTarget", model.transform, new Vector3(0f, 1.1f, 0f));
            head.gameObject.AddComponent<EraserSubTarget>();
            head.gameObject.layer = LayerMask.NameToLayer("EraserTargets");
            head.isTrigger = true;

            // What the player's view bullets hit: off for the player.
            TestVisualCheck check = Add<TestVisualCheck>("TestVisualCheck", t, new Vector3(0f, 1.1f, 0f));
            check.m_DolphinStudent = student;
            check.gameObject.AddComponent<SphereCollider>().isTrigger = true;
            anim.m_StudentAnimationCallbacks.m_Test_Visual_Check = check;
            student.Test_Visual_Check = check;
            student.Student_Animation = anim;

            student.Student_Desk = Shape("Desk", t).gameObject;
            student.Block_Forward_Student = Obj("Block_Forward_Student", t, new Vector3(0f, 1f, 1f));
            // Absorbs the player's view bullets aimed at the own sheet (active for the player only).
            student.Block_Forward_Student.AddComponent<AbsorbView>();
            student.Block_Forward_Student.AddComponent<SphereCollider>().radius = 0.1f;
            student.m_Dividers = Shape("Dividers", t).gameObject;
            student.ClassPlanner_Book = Shape("ClassPlanner_Book", t).gameObject;
            student.ClassPlanner_Book_Dividers = Shape("ClassPlanner_Book_Dividers", t).gameObject;

            // Six eraser slots on the desk.
            student.Eraser_Manager = Add<EraserManager>("Erasers", t, new Vector3(0.4f, 0.8f, 0.3f));
            student.Eraser_Manager.Erasers = Enumerable.Range(0, 6).Select(i => Shape("Eraser" + i, student.Eraser_Manager.transform, "Eraser")).ToArray();

            // Two sheets that swap places when paging, each with its answer bubbles.
            Vector3 sheet_at = new Vector3(0f, 0.8f, 0.5f);
            SheetRenderers sheets = Add<SheetRenderers>("Sheets", t);
            sheets.m_MeshRenderers = new MeshRenderer[2];
            sheets.m_Transforms = new Transform[2];
            sheets.Answer_Bubbles = new AnswerBubbles[2];
            sheets.Correct_Answer = new[] { "", "" };
            for (int i = 0; i < 2; i++)
            {
                MeshRenderer sheet = Shape("Sheet" + i, sheets.transform, "Sheet");
                sheet.transform.localPosition = sheet_at;
                AnswerBubbles bubbles = sheet.gameObject.AddComponent<AnswerBubbles>();
                bubbles.Answer_A = Shape("Answer_A", sheet.transform, "Bubble").gameObject;
                bubbles.Answer_B = Shape("Answer_B", sheet.transform, "Bubble").gameObject;
                bubbles.Answer_C = Shape("Answer_C", sheet.transform, "Bubble").gameObject;
                bubbles.Answer_D = Shape("Answer_D", sheet.transform, "Bubble").gameObject;
                sheets.m_MeshRenderers[i] = sheet;
                sheets.m_Transforms[i] = sheet.transform;
                sheets.Answer_Bubbles[i] = bubbles;
            }
            student.Sheet_Renderer = sheets;

            // A pencil resting by each answer, and the spots the laser points at: the answers and
            // the sheet's menu corner (live while answering), Yes and No (while asked to hand in).
            Pencils pencils = Add<Pencils>("Pencils", t);
            GameObject[] rests = "abcd".Select(c => Shape("Pencil_" + char.ToUpper(c), pencils.transform, "Pencil").gameObject).ToArray();
            pencils.Pencil_A = rests[0]; pencils.Pencil_B = rests[1]; pencils.Pencil_C = rests[2]; pencils.Pencil_D = rests[3];
            student.Pencil_Controller = pencils;
            student.Answer_Box_Targets = Obj("Answer_Box_Targets", t, sheet_at);
            student.AreYouSure_Targets = Obj("AreYouSure_Targets", t, sheet_at);
            for (int i = 0; i < 4; i++)
            {
                Vector3 at = new Vector3(-0.1f, 0.15f - i * 0.1f, 0f);
                rests[i].transform.localPosition = sheet_at + at;
                Obj("abcd"[i].ToString(), student.Answer_Box_Targets.transform, at).layer = LayerMask.NameToLayer("AnswerTargets");
            }
            Obj("MainMenu", student.Answer_Box_Targets.transform, new Vector3(0.15f, 0.2f, 0f));
            Obj("Yes", student.AreYouSure_Targets.transform, new Vector3(0.1f, 0f, 0f));
            Obj("No", student.AreYouSure_Targets.transform, new Vector3(-0.1f, 0f, 0f));

            student.Final_Sheet_Prefab = BuildFinalSheetPrefab();
            pool.Dolphin_Student_Prefab = root;
        }

        // The graded sheet: "GRADE:" and the grade, the time m:ss, the score n/10 and the Menu and
        // Play Again buttons, each a hand-drawn sprite of two flicker frames that is written in.
        static GameObject BuildFinalSheetPrefab()
        {
            GameObject root = Engine.CreatePrefab("FinalSheet");
            Transform t = root.transform;
            FinalSheet sheet = root.AddComponent<FinalSheet>();
            sheet.GradeLabel = Add<Text>("GradeLabel", t);
            sheet.GradeValue = Add<Text>("GradeValue", t);
            sheet.Time = Sprite("Time", t);
            sheet.TimeColon = Sprite("TimeColon", t);
            sheet.Score = Sprite("Score", t);
            sheet.ScoreSlash = Sprite("ScoreSlash", t);
            sheet.ScoreTotal = Sprite("ScoreTotal", t);
            sheet.Menu = Sprite("Menu", t);
            sheet.PlayAgain = Sprite("PlayAgain", t);
            foreach (GameObject button in new[] { sheet.Menu, sheet.PlayAgain })
                button.AddComponent<ToggleFrame>().m_MeshRenderers = button.GetComponentsInChildren<MeshRenderer>();
            sheet.Menu_Arrow = Shape("Menu_Arrow", t, "Arrow").gameObject;
            sheet.PlayAgain_Arrow = Shape("PlayAgain_Arrow", t, "Arrow").gameObject;
            sheet.Correct = Digits("Correct", t, 11);
            sheet.Minutes = Digits("Minutes", t, 6);
            sheet.Seconds_Tens = Digits("Seconds_Tens", t, 6);
            sheet.Seconds_Ones = Digits("Seconds_Ones", t, 10);
            return root;
        }

        static GameObject Sprite(string name, Transform parent, string art = null)
        {
            ToggleSprite s = Add<ToggleSprite>(name, parent);
            s.m_Sprites = new[] { Shape(name + "_0", s.transform, (art ?? name) + "_0").gameObject, Shape(name + "_1", s.transform, (art ?? name) + "_1").gameObject };
            return s.gameObject;
        }

        // Hand-drawn numbers 0..count-1, one shown.
        static GameObject Digits(string name, Transform parent, int count)
        {
            GameObject holder = Obj(name, parent);
            for (int i = 0; i < count; i++) Sprite(i.ToString(), holder.transform, "Num" + i);
            return holder;
        }
    }
}
