/*
 * Builds a snapshot of the running tutorial as string entries added to the given dictionary. It
 * reports the step the tutorial is waiting for, the player's page and pencil, the lean setting,
 * each active neighbour's page and mood, the erasers, and where the teacher stands and what it
 * says. The page text comes from Page, and unexported fields are read by name through Private.
 * When no tutorial instance exists, nothing is added.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Player
{
    public static partial class State
    {
        // The tutorial: what it waits for, the player's page and pencil, the neighbours' pages and
        // moods, the erasers, and where the teacher is and what it says.
        static partial void Tutorial(Dictionary<string, string> s)
        {
            global::Tutorial t = global::Tutorial.m;
            // Without a live tutorial there is nothing to report, and every later line would
            // dereference it.
            if (t == null) return;
            string page = Page(t.Sheet_Renderer), answer = Private(t, "CurrentAnswer");
            // The question number is 1-based, and 0 when no question material matches the page.
            // The trailing space in the match keeps one material name from matching a longer name
            // that starts with it.
            int question = System.Array.FindIndex(t.TestQuestions, m => page.StartsWith(m.name + " ")) + 1;
            // Only enabled erasers count as still in hand. This count also gates the throwing step
            // below.
            int erasers = t.Eraser_Manager.Erasers.Count(e => e.enabled);
            // The steps are tested in order, and only the first unmet one is reported. With
            // erasers at 0 the throwing step is skipped. If NormalControls is not running either,
            // no "tutorial" entry is written.
            if (!t.CREAKED_CHAIR) Add(s, "tutorial", "lean until the chair creaks");
            else if (!t.HIT_ERASER_TARGET && erasers > 0) Add(s, "tutorial", "throw an eraser at a target");
            else if (UnityStandIn.Engine.Coroutines(t).Contains("NormalControls")) Add(s, "tutorial", "question " + question + ": mark " + answer);
            Add(s, "page", page);
            Add(s, "pencil", Private(t, "selection"));
            Add(s, "lean", t.CAN_LEAN ? "allowed" : "not allowed");
            // Hidden desks are left out. Each animator bool that is set adds its name in lower
            // case, for example "FrontStudent <page> annoyed angry".
            Add(s, "desks", t.m_StudentDesks.Where(d => d.gameObject.activeSelf).Select(d => d.name + " " + Page(d.Sheet_Renderer)
                + string.Concat(new[] { "Annoyed", "Angry", "Chatter" }.Where(d.Student_Animation.m_Animator.GetBool).Select(m => " " + m.ToLower()))));
            // Any ShotEraser in the scene counts, not only one the player threw.
            Add(s, "erasers", erasers + (Object.FindObjectsOfType<ShotEraser>().Length > 0 ? " (one flying)" : ""));
            Transform[] points = { t.Rear_Move_Point, t.Forward_Move_Point, t.From_Back_Rear, t.From_Back_Front };
            // Within 0.1 units of a point counts as being there. ForwardMovePoint and
            // FromBackFront sit at the same spot, so FirstOrDefault reports the earlier one,
            // ForwardMovePoint.
            Transform at = points.FirstOrDefault(p => (p.position - t.m_Teacher.Move_This_Transform.position).sqrMagnitude < 0.01f);
            Add(s, "teacher", at == null ? "walking" : "at " + at.name);
            // Speech is reported only while the bubble text is visible, with colour tags stripped.
            if (t.m_TeacherSpeaks.Alpha_Value_TEXT > 0f)
                Add(s, "teacher says", Regex.Replace(t.m_TeacherSpeaks.m_Text.text, "</?color[^>]*>", ""));
        }

        // A sheet's page on top and the answer marked on it.
        static string Page(SheetRenderers sheet)
        {
            // Both the material and the answer are taken at Current_Index. A missing material
            // prints "none" and an empty answer prints "-", so the result is always two words or
            // more.
            Material m = sheet.m_MeshRenderers[sheet.Current_Index].sharedMaterial;
            return (m == null ? "none" : m.name) + " " + (sheet.Correct_Answer[sheet.Current_Index] == "" ? "-" : sheet.Correct_Answer[sheet.Current_Index]);
        }

        static string Private(global::Tutorial t, string field)
        {
            // The named field must exist as a non-public instance field holding a string, or this
            // line throws.
            return (string)typeof(global::Tutorial).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(t);
        }
    }
}
