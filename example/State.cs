/*
 * Takes a snapshot of what is on show as a dictionary of labelled lines. Take adds the loaded
 * scenes and the level and campaign. It then runs Menu, Quiz and Tutorial, adds each server
 * question poller and Sounds, and finally the last GUI label, in that order. Every value passes
 * through Add into Text, which turns null, strings, floats, scene objects, questions, dictionaries
 * and lists into one-line strings. Each part returns early when what it reads is absent, so a
 * snapshot only holds keys for what exists at that moment.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityStandIn;

namespace Player
{
    // What the player prints: one line a part of the game that a person would see or hear.
    public static partial class State
    {
        /// <summary>
        /// Case order matters. A string is caught before IEnumerable because a string is
        /// enumerable, and IDictionary before IEnumerable so dictionaries print as key=value pairs.
        /// Floats keep at most two decimals with a dot: 0.456 prints 0.46 and 1 prints 1.
        /// </summary>
        public static string Text(object v)
        {
            switch (v)
            {
                case null: return "null";
                case string s: return s;
                case float f: return f.ToString("0.##", CultureInfo.InvariantCulture);
                // An engine object that compares equal to null prints "null"; otherwise its name
                // is printed.
                case Object o: return o == null ? "null" : o.name;
                case QuestionData q: return q.Question_Text + " (" + string.Join(" / ", q.A_Text, q.B_Text, q.C_Text, q.D_Text) + ")";
                case IDictionary d: return "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => Text(k) + "=" + Text(d[k]))) + "}";
                // Each item goes back through Text, so a list of objects prints their names in
                // brackets.
                case IEnumerable e: return "[" + string.Join(", ", e.Cast<object>().Select(Text)) + "]";
                default: return System.Convert.ToString(v, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Writing by key means a second write to the same key replaces the first.
        /// </summary>
        static void Add(Dictionary<string, string> s, string key, object value) { s[key] = Text(value); }

        // The quiz in the classroom: built with the classroom scenes.
        static partial void Quiz(Dictionary<string, string> s);
        static partial void Tutorial(Dictionary<string, string> s);

        public static Dictionary<string, string> Take()
        {
            Dictionary<string, string> s = new Dictionary<string, string>();
            Add(s, "scenes", Engine.LoadedScenes);
            if (LINKER.m != null)
            {
                Add(s, "level", LINKER.m.Current_Level_Index);
                // The campaign line needs both the settings object and its level array, and its
                // count is that array's length.
                if (LINKER.m._CAMPAIGN != null && LINKER.m._CAMPAIGN.Current_Campaign.All_Levels != null)
                    Add(s, "campaign", LINKER.m._CAMPAIGN.Current_Campaign.Campaign_ID + " (" + LINKER.m._CAMPAIGN.Current_Campaign.All_Levels.Length + " levels)");
            }
            // Menu, Quiz and Tutorial each return early when their part of the scene is absent, so
            // all three can run on every snapshot.
            Menu(s);
            Quiz(s);
            Tutorial(s);
            // One key per question poller, named after its object.
            foreach (LoadQuestionsFromServer poll in Object.FindObjectsOfType<LoadQuestionsFromServer>())
                Add(s, "server questions " + poll.name, poll.m_Questions);
            Sounds(s);
            if (GUI.Last_Label != null) Add(s, "label", GUI.Last_Label);
            return s;
        }

        // The calendar: month, cursor, the pages on show, each shown block's stats and the GPA.
        static void Menu(Dictionary<string, string> s)
        {
            NewCalenderManager cal = NewCalenderManager.m;
            if (cal == null || LINKER.m == null) return;
            Add(s, "month", LINKER.m.Current_Month_Index);
            // The demo pages join the month pages here and are dropped when null or inactive. The
            // per-block loop below covers month pages only.
            Add(s, "pages", cal.Pages_Left.Concat(cal.Pages_Right).Concat(new[] { cal.Demo_Pages_Left, cal.Demo_Pages_Right })
                .Where(p => p != null && p.gameObject.activeSelf).Select(p => p.name));
            // The two GPA digits are joined with a dot, so 3 and 5 print "3.5". A digit with
            // nothing shown prints an underscore.
            Add(s, "gpa", Digit(cal.GPA_Left) + "." + Digit(cal.GPA_Right));
            foreach (CalendarWeek page in cal.Pages_Left.Concat(cal.Pages_Right).Where(p => p.gameObject.activeInHierarchy))
                foreach (CalendarBlock b in page.Calendar_Blocks)
                {
                    // Stats appear only while the block's X is on and its stats panel is active in
                    // the hierarchy, for example "level 13 selected X score 08 time 2:05 caught 1
                    // erasers 3 angry 0". Only the ones digit of the minutes is read.
                    string stats = b.Box_X.activeSelf && b.m_QuizStats.gameObject.activeInHierarchy
                        ? " X score " + Digit(b.m_QuizStats.Score_Tens) + Digit(b.m_QuizStats.Score_Ones)
                          + " time " + Digit(b.m_QuizStats.Time_Min_Ones) + ":" + Digit(b.m_QuizStats.Time_Sec_Tens) + Digit(b.m_QuizStats.Time_Sec_Ones)
                          + " caught " + Digit(b.m_QuizStats.Caught_Ones) + " erasers " + Digit(b.m_QuizStats.Erasers_Ones)
                          + " angry " + Digit(b.m_QuizStats.AngryStudents_Ones)
                        : "";
                    bool blinking = b.Selected_01.activeSelf || b.Selected_02.activeSelf;
                    Add(s, "block " + b.name, "level " + b.Level_Index + (blinking ? " selected" : "") + stats);
                }
            // Reflects over every public field of PlayerStats. Each field must hold a Component
            // carrying a TextMeshPro, as Stat gives the ten fields set in the menu scene.
            if (MenuLevel.m != null && MenuLevel.m.GetComponentInChildren<PlayerStats>() is PlayerStats ps)
                Add(s, "player stats", typeof(PlayerStats).GetFields().Select(f => f.Name + " " + ((Component)f.GetValue(ps)).GetComponent<TMPro.TextMeshPro>().text));
        }

        // The digit a Num0Thru9 shows.
        static string Digit(Num0Thru9 n)
        {
            // Relies on Nums being in digit order, as Scenes.Digit builds them, and returns an
            // underscore when no numeral is shown.
            for (int i = 0; i < n.Nums.Length; i++) if (n.Nums[i].activeSelf) return i.ToString();
            return "_";
        }

        // Music playing, one-shots under the holder and loops.
        static void Sounds(Dictionary<string, string> s)
        {
            // Music is listed only for sources that are playing and have a clip, with the volume
            // formatted by Text, such as 0.5.
            if (LINKER.m == null || LINKER.m._AUDIO == null || LINKER.m._AUDIO.m_AudioSources == null) return;
            Add(s, "music", LINKER.m._AUDIO.m_AudioSources.Where(a => a != null && a.isPlaying && a.clip != null)
                .Select(a => a.clip.name + " " + Text(a.volume)));
            if (LINKER.m._HOLDER == null) return;
            // Enumerating a Transform walks its direct children, so each one-shot and loop is
            // listed by object name. Every loop child must carry an AudioSource.
            Add(s, "sounds", LINKER.m._HOLDER.Audio_One_Shots_Holder.Cast<Transform>().Select(t => t.name));
            Add(s, "loops", LINKER.m._HOLDER.Audio_Loops_Holder.Cast<Transform>()
                .Select(t => t.name + " " + Text(t.GetComponent<AudioSource>().volume)));
        }
    }
}
