/*
 * Reads the live quiz out of the scene into the state dictionary. It draws on the level behind
 * LINKER.m, the question maker, the current classroom with its teachers and speech bubbles, the
 * other students, and the player's erasers and final sheet. It returns early when there is no
 * level. Once the answers and correct letters are written, it also returns early when there is no
 * classroom, so without one only the menu state, question, selection, answers and correct letters
 * can appear. Every value goes through Add, so lists print in Text's bracket form and a later
 * write to a key replaces the earlier one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Player
{
    public static partial class State
    {
        // The quiz: menu state, question, selection, answers, correct letters, clock, marks, grade.
        static partial void Quiz(Dictionary<string, string> s)
        {
            // Nothing is added unless both LINKER.m and its level exist.
            GameLevel level = LINKER.m == null ? null : LINKER.m._GAMELEVEL;
            if (level == null) return;
            Add(s, "menu state", level.Menu_Index);
            // Question, selection and answers appear only once Answered_Questions holds entries.
            // The question is printed one-based, so index 0 shows as 1.
            if (level.Answered_Questions != null && level.Answered_Questions.Count > 0)
            {
                Add(s, "question", level.GetCurrentQuestionIndex() + 1);
                Add(s, "selection", level.selection);
                // A blank answer prints as a dash, so answers A, empty and C print as "A - C".
                Add(s, "answers", string.Join(" ", level.Answered_Questions.Select(a => a == "" ? "-" : a)));
            }
            CreateQuestionTexture maker = CreateQuestionTexture.m;
            // Correct letters wait for the maker to report its questions ready, and only the first
            // Max_Questions entries are listed, by name.
            if (maker != null && maker.Current_Questions_Ready)
                Add(s, "correct", string.Join(" ", maker.Current_Questions[1024].Take(maker.Max_Questions).Select(m => m.name)));
            Classroom room = level.Current_Classroom;
            if (room == null) return;
            // Whole seconds, rounded down: 12.7 seconds prints "12s".
            Add(s, "clock", Mathf.FloorToInt(room.Clock_Controller.GetTimePassed()) + "s");
            Add(s, "marks", room.Mark_Boxes.Used_Marks);
            // With one teacher the key is "teacher" plus its name. With several, the ID is
            // appended so each teacher gets its own key instead of overwriting the last.
            if (room.Active_TC != null)
                foreach (BasicTeacher t in room.Active_TC.m_Teachers)
                    Add(s, "teacher " + t.Teacher_Name + (room.Active_TC.m_Teachers.Length > 1 ? t.Teacher_ID.ToString() : ""), (t.Current_Move_Point == null ? "" : t.Current_Move_Point.name) + (t.PLAYING ? " playing" : ""));
            foreach (TeacherSpeaks bubble in room.Active_TC.GetComponentsInChildren<TeacherSpeaks>())
            {
                // Markup tags such as <b> are stripped. A bubble counts only while its text alpha
                // is above zero, and with several bubbles the last one shown wins the speech key.
                if (bubble.m_Text.color.a > 0f) Add(s, "speech", Regex.Replace(bubble.m_Text.text, "<[^>]*>", ""));
                if (bubble.m_SkipToggle.activeSelf) Add(s, "skip", "allowed");
            }
            if (room.m_TeacherDiscipline != null && room.m_TeacherDiscipline.TEACHER_IS_ANGRY) Add(s, "teacher mood", "angry at " + room.Angry_At_Student_Name);
            else if (room.m_TeacherCalm != null && room.m_TeacherCalm.CALMING_DOWN) Add(s, "teacher mood", "calming the class");
            // The other students: each one's answers (the page it is on in brackets), hands up, anger.
            Add(s, "neighbours", string.Join(" ", level.All_Other_Students.Select(d => d.name + " " + string.Concat(d.Correct_Answers_For_This_Quiz
                .Select((a, i) => i == d.Current_Question_Index ? "[" + (a == "" ? "-" : a) + "]" : a == "" ? "-" : a)))));
            // A student counts as hands up while its animator's RaiseHand bool is set, and as
            // angry whenever Idle is false. Snitching is checked before gloating, so a student
            // doing both shows only snitching.
            Add(s, "hands up", level.All_Other_Students.Where(d => d.Student_Animation.m_Animator.GetBool("RaiseHand")).Select(d => d.name));
            Add(s, "students angry", level.All_Other_Students.Where(d => !d.Student_Animation.m_Animator.GetBool("Idle")).Select(d => d.name
                + (d.Student_Animation.m_Animator.GetBool("Snitch") ? " snitching" : d.Test_Visual_Check.RAGING ? " gloating" : "")));
            if (level.Player_Character != null)
                Add(s, "erasers", level.Player_Character.Eraser_Manager.Erasers.Count(e => e.enabled)
                    + (LINKER.m._HOLDER.Bullet_Holder.GetComponentInChildren<ShotEraser>() != null ? " (one flying)" : ""));
            // FindObjectsOfType returns active objects across the loaded scenes, so trophies and
            // hit props are listed wherever they are, by object name.
            Add(s, "trophies", Object.FindObjectsOfType<EraserTarget>().Where(e => e.collected_object != null && e.collected_object.activeSelf).Select(e => e.name));
            Add(s, "props hit", Object.FindObjectsOfType<RespawnEraserTriggers>().Where(p => p.TRIGGERED).Select(p => p.name));
            FinalSheet sheet = level.Player_Character == null ? null : level.Player_Character.Final_Sheet;
            // The time and score come from Shown: minutes 2, tens 0 and ones 5 give "time 2:05".
            // An arrow's button name is appended only while that arrow is active.
            if (sheet != null)
                Add(s, "final sheet", Regex.Replace(sheet.GradeLabel.text + " " + sheet.GradeValue.text, "<[^>]*>", "")
                    + " time " + Shown(sheet.Minutes) + ":" + Shown(sheet.Seconds_Tens) + Shown(sheet.Seconds_Ones) + " score " + Shown(sheet.Correct) + "/10"
                    + (sheet.Menu_Arrow.activeSelf ? " [Menu]" : "") + (sheet.PlayAgain_Arrow.activeSelf ? " [Play Again]" : ""));
            Add(s, "unlocked", LINKER.m._METADATA.GetLevelID());
        }

        // The name of the first shown child: the hand-drawn digit a group shows.
        static string Shown(GameObject group)
        {
            // Children are checked in hierarchy order and the first active one's name is the
            // digit. With none active, the result is an underscore.
            foreach (Transform t in group.transform) if (t.gameObject.activeSelf) return t.name;
            return "_";
        }
    }
}
