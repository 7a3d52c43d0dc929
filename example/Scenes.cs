/*
 * Registers the boot, linker and menu scenes with Engine by name and builds each one in code as a
 * plain object tree. The helpers Obj, Add, Shape, Digit and Page create named children under a
 * parent at a local position and fill the fields the game's components read. The names and field
 * wiring here are what State and QuizState later look up, so renaming a child can silently drop a
 * line from the state. BuildLinker hangs every manager under one LINKER kept across loads.
 * BuildMenu builds the calendar of month pages whose blocks carry level indexes and stats digits.
 * PageTurn times the calendar's DONE_FLIP flag in place of the page-turn animation.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityStandIn;

namespace Player
{
    // The scenes the scripts load, built in code with the fewest objects their scripts look up.
    // Art is a blank placeholder.
    public static partial class Scenes
    {
        /// <summary>
        /// Engine keys each builder by these strings, so any code loading a scene by name must use
        /// exactly the same text.
        /// </summary>
        public const string Boot = "0-BOOT";
        public const string Linker = "1-LINKER_Cardboard";
        public const string Menu = "2-MENULEVEL";

        public static void Register()
        {
            // Engine can only build a scene under one of these names once it has been registered
            // here.
            Engine.RegisterScene(Boot, BuildBoot);
            Engine.RegisterScene(Linker, BuildLinker);
            Engine.RegisterScene(Menu, BuildMenu);
            RegisterGameplay();
            RegisterTutorial();
        }

        // Registered by the parts of the player that build the quiz scenes.
        static partial void RegisterGameplay();

        public static GameObject Obj(string name, Transform parent = null, Vector3? local = null)
        {
            // SetParent with worldPositionStays false keeps the new object's local values, and the
            // position is set afterwards, so local is relative to the parent. Without a parent it
            // is a world position.
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            if (local.HasValue) go.transform.localPosition = local.Value;
            return go;
        }

        public static T Add<T>(string name, Transform parent = null, Vector3? local = null) where T : Component
        {
            return Obj(name, parent, local).AddComponent<T>();
        }

        // A shape that shows: a renderer with a blank material of that name.
        public static MeshRenderer Shape(string name, Transform parent, string material = null)
        {
            MeshRenderer r = Add<MeshRenderer>(name, parent);
            r.gameObject.AddComponent<MeshFilter>();
            // With no material name, the object's own name picks the material, so a shape named
            // "Desk" gets the "Desk" material.
            r.sharedMaterial = Art.Material(material ?? name);
            return r;
        }

        // The first scene: the config reader and the file reader it uses.
        static void BuildBoot()
        {
            GameObject boot = Obj("Config");
            // The file reader sits on the same object as the config reader that uses it.
            boot.AddComponent<ReadFromFile>();
            boot.AddComponent<CFF>();
            // Both this camera and the linker's main camera carry the MainCamera tag.
            Add<Camera>("Boot Camera").tag = "MainCamera";
        }

        // The linker scene: every part LINKER links, kept across loads with it.
        static void BuildLinker()
        {
            LINKER linker = Add<LINKER>("LINKER");
            // DONTDESTROYONLOAD is on the root, and every manager below is parented under it, so
            // the whole tree survives scene loads together.
            linker.gameObject.AddComponent<DONTDESTROYONLOAD>();
            Transform root = linker.transform;
            // Each manager is stored on LINKER so other code can reach it through LINKER.m.
            linker._CAMPAIGN = Add<CampaignSettingsData>("CAMPAIGN", root);
            linker._DOLPHINPOOL = Add<DOLPHINPOOL>("DOLPHINPOOL", root);
            linker._UTILITY = Add<UTILITY>("UTILITY", root);
            Add<RANDOMIZER>("RANDOMIZER", root);
            Add<GameTesting>("GameTesting", root);
            // Switched off in the scene: a developer sets RUN_CRASH_TEST and its URL, then enables it.
            Add<CrashTest>("CrashTest", root).enabled = false;

            HOLDER holder = Add<HOLDER>("HOLDER", root);
            // State.Sounds lists the children of the two audio holders and QuizState looks under
            // Bullet_Holder for a flying eraser, so these three transforms must exist.
            holder.Bullet_Holder = Obj("Bullet_Holder", holder.transform).transform;
            holder.Audio_Loops_Holder = Obj("Audio_Loops_Holder", holder.transform).transform;
            holder.Audio_One_Shots_Holder = Obj("Audio_One_Shots_Holder", holder.transform).transform;
            linker._HOLDER = holder;

            MATERIALS materials = Add<MATERIALS>("MATERIALS", root);
            materials.WaitForTeacher = Art.Frames("WaitForTeacher");
            materials.AreYouSureYes = Art.Frames("AreYouSureYes");
            materials.AreYouSureNo = Art.Frames("AreYouSureNo");
            materials.No_Sheet = Art.Material("No_Sheet");
            linker._MATERIALS = materials;

            AUDIO audio = Add<AUDIO>("AUDIO", root);
            // One clip is built for each Art.Music entry from its key and value, and one one-shot
            // prefab for each name in Art.OneShots with "_1" appended to the name.
            audio.m_AudioClips = Art.Music.Select(m => Art.Clip(m.Key, m.Value)).ToArray();
            audio.Audio_Logic_Prefabs = Art.OneShots.Select(n => Art.SoundPrefab(n + "_1", 1f)).ToList();
            linker._AUDIO = audio;

            AUDIO_LOOP loops = Add<AUDIO_LOOP>("AUDIO_LOOP", root);
            loops.m_Sources = Art.Loops.Select(n => Art.SoundPrefab(n, 4f, true)).ToList();
            linker._AUDIOLOOP = loops;

            CAMERAS cameras = Add<CAMERAS>("CAMERAS", root);
            cameras.Center_Holder = Obj("Center_Holder", cameras.transform).transform;
            // Both camera holders sit under Center_Holder, and the main camera goes under
            // Single_Camera_Holder.
            cameras.Single_Camera_Holder = Obj("Single_Camera_Holder", cameras.Center_Holder).transform;
            cameras.Right_Camera_Holder = Obj("Right_Camera_Holder", cameras.Center_Holder).transform;
            Camera eye = Add<Camera>("Main Camera", cameras.Single_Camera_Holder);
            eye.tag = "MainCamera";
            linker._CAMERAS = cameras;

            PlayerControllerParent pointer = Add<PlayerControllerParent>("PlayerControllerParent", root);
            // The pointer works from the main camera's transform. Its visual is the tracked
            // controller's own transform, and the laser is a child of that.
            pointer.CameraTransform = eye.transform;
            pointer.m_GvrTrackedController = Add<GvrTrackedController>("GvrControllerPointer", pointer.transform);
            pointer.Controller_Visual = pointer.m_GvrTrackedController.transform;
            pointer.m_LaserPointer = Add<GvrLaserPointer>("Laser", pointer.Controller_Visual);
            pointer.Show_Throw_Vector = Add<LineRenderer>("Show_Throw_Vector", pointer.transform);
            pointer.Show_Movement_Vector = Add<LineRenderer>("Show_Movement_Vector", pointer.transform);
            // CAMERAS keeps the pointer's transform as its player controller.
            cameras.Player_Controller = pointer.transform;
            linker._PlayerControllerParent = pointer;

            // This runs last because the student prefab is stored on the pool created above.
            BuildStudentPrefab(linker._DOLPHINPOOL);
        }

        // The student DOLPHINPOOL hands out, built by the classroom part of the player.
        static partial void BuildStudentPrefab(DOLPHINPOOL pool);

        // The level-select menu: a calendar of month pages in a bathysphere.
        static void BuildMenu()
        {
            MenuLevel menu = Add<MenuLevel>("MenuLevel");
            // MenuLevel and the calendar share this one input converter.
            menu.m_ConvertInput = Controls("MenuInput");
            menu.View_Managers = Obj("View_Managers", menu.transform).transform;
            menu.Chair_Rotation_Point = Obj("Chair_Rotation_Point", menu.transform).transform;
            menu.m_BubbleManager = Add<BubbleManager>("BubbleManager", menu.transform);
            menu.m_BubbleManager.Particle_Bubbles = Art.Prefab("Particle_Bubbles");

            // The calendar is a root object of its own, not a child of MenuLevel.
            NewCalenderManager cal = Add<NewCalenderManager>("Calendar");
            menu.m_CalenderManager = cal;
            cal.m_ConvertInput = menu.m_ConvertInput;
            cal.m_CalenderAnimator = cal.gameObject.AddComponent<Animator>();
            // PageTurn fetches NewCalenderManager from its own object, so it must sit on the
            // calendar's object.
            cal.gameObject.AddComponent<PageTurn>();
            // State.Menu reads these two digits as the GPA, left and right of the dot.
            cal.GPA_Left = Digit("GPA_Left", cal.transform);
            cal.GPA_Right = Digit("GPA_Right", cal.transform);

            DoCalendarCameraSwap swap = Add<DoCalendarCameraSwap>("CameraSwap", cal.transform);
            swap.CalendarLeft = Art.RenderTexture("CalendarLeft");
            swap.CalendarLeftSaved = Art.RenderTexture("CalendarLeftSaved");
            swap.CalendarRight = Art.RenderTexture("CalendarRight");
            swap.CalendarRightSaved = Art.RenderTexture("CalendarRightSaved");
            swap.CameraLeft = Add<Camera>("CameraLeft", swap.transform);
            swap.CameraRight = Add<Camera>("CameraRight", swap.transform);
            swap.Middle_Page = Shape("Middle_Page", swap.transform);
            // Two materials for the middle page, left then right, one per material slot.
            swap.Middle_Page.sharedMaterials = new[] { Art.Material("PageMiddleLeft"), Art.Material("PageMiddleRight") };
            cal.m_CameraSwap = swap;

            // One left and one right page a month, slots 0-2 and 3-4, five levels a month.
            for (int month = 0; month <= 4; month++)
            {
                // For month 2, the left page holds blocks 0, 1 and 2 for levels 10, 11 and 12, and
                // the right page holds blocks 3 and 4 for levels 13 and 14.
                cal.Pages_Left.Add(Page("Month" + month + "_Left", cal.transform, month * 5, 0, 3));
                cal.Pages_Right.Add(Page("Month" + month + "_Right", cal.transform, month * 5, 3, 2));
            }
            // The demo spread: the single demo level under slot 1.
            cal.Demo_Pages_Left = Page("Demo_Left", cal.transform, 0, 0, 3);
            // Both demo pages start from level 0, so their slots 0 to 4 carry level indexes 0 to
            // 4.
            cal.Demo_Pages_Right = Page("Demo_Right", cal.transform, 0, 3, 2);

            VisualLevelSelection look = Add<VisualLevelSelection>("VisualLevelSelection", menu.transform);
            look.m_NewCalenderManager = cal;

            PlayerStats stats = Add<PlayerStats>("PlayerStats", menu.transform);
            // Stat gives each of these ten objects a TextMeshPro, which State reads back for the
            // player stats line.
            stats.level_GPA = Stat<LevelGPAObject>("LevelGPA", stats.transform);
            stats.level_average_time = Stat<LevelAverageTimeObject>("LevelAverageTime", stats.transform);
            stats.level_num_caught = Stat<LevelNumTimesCaughtObject>("LevelNumTimesCaught", stats.transform);
            stats.level_erasers_thrown = Stat<LevelErasersThrownObject>("LevelErasersThrown", stats.transform);
            stats.level_students_angry = Stat<LevelStudentsAngryObject>("LevelStudentsAngry", stats.transform);
            stats.total_GPA = Stat<TotalGPAObject>("TotalGPA", stats.transform);
            stats.total_avg_time = Stat<TotalAvgTimeObject>("TotalAvgTime", stats.transform);
            stats.total_erasers_thrown = Stat<TotalErasersThrownObject>("TotalErasersThrown", stats.transform);
            stats.total_num_students_angry = Stat<TotalNumStudentsAngry>("TotalNumStudentsAngry", stats.transform);
            stats.total_num_times_caught = Stat<TotalNumTimesCaughtObject>("TotalNumTimesCaught", stats.transform);
        }

        // The controller's input: the Google VR wrapper and the converter that reads it.
        public static ConvertInput Controls(string name, Transform parent = null)
        {
            GameObject go = Obj(name, parent);
            // The wrapper sits on the same object as the converter that reads it.
            go.AddComponent<GoogleWrapper>();
            return go.AddComponent<ConvertInput>();
        }

        // A digit drawn as ten hand-drawn numerals, one shown at a time.
        public static Num0Thru9 Digit(string name, Transform parent)
        {
            Num0Thru9 n = Add<Num0Thru9>(name, parent);
            // The children are named 0 to 9 and kept in digit order, so a Nums index equals the
            // numeral it shows. State.Digit relies on this when it returns the index of the active
            // one.
            n.Nums = Enumerable.Range(0, 10).Select(i => Shape(i.ToString(), n.transform, "Num" + i).gameObject).ToArray();
            return n;
        }

        static T Stat<T>(string name, Transform parent) where T : Component
        {
            T stat = Add<T>(name, parent);
            TextMeshPro text = stat.gameObject.AddComponent<TextMeshPro>();
            // GetField finds only a public field, so each T must declare a public m_TextMeshPro.
            // Otherwise GetField returns null and SetValue throws.
            stat.GetType().GetField("m_TextMeshPro").SetValue(stat, text);
            return stat;
        }

        // A calendar page of blocks named by their slot, each with its selection frames, X and
        // stats panel.
        static CalendarWeek Page(string name, Transform parent, int first_level, int first_slot, int count)
        {
            CalendarWeek page = Add<CalendarWeek>(name, parent);
            // Pages start hidden, and State.Menu reports only the active ones.
            page.gameObject.SetActive(false);
            page.Calendar_Blocks = new CalendarBlock[count];
            for (int i = 0; i < count; i++)
            {
                int slot = first_slot + i;
                CalendarBlock block = Add<CalendarBlock>(slot.ToString(), page.transform);
                // The level index adds the page's first level to the slot, not to i. For month 1's
                // right page that is 5 plus slot 3, level 8.
                block.Level_Index = first_level + slot;
                // State counts a block as selected while either selection frame is active.
                block.Selected_01 = Shape("Selected_01", block.transform).gameObject;
                block.Selected_02 = Shape("Selected_02", block.transform).gameObject;
                block.Box_X = Shape("Box_X", block.transform).gameObject;
                // The stats sit under a Stats child, and State checks activeInHierarchy, so hiding
                // that child hides the numbers from the state.
                Transform panel = Obj("Stats", block.transform).transform;
                QuizStats q = Add<QuizStats>("QuizStats", panel);
                q.Score_Tens = Digit("Score_Tens", q.transform);
                q.Score_Ones = Digit("Score_Ones", q.transform);
                q.Time_Min_Tens = Digit("Time_Min_Tens", q.transform);
                q.Time_Min_Ones = Digit("Time_Min_Ones", q.transform);
                q.Time_Sec_Tens = Digit("Time_Sec_Tens", q.transform);
                q.Time_Sec_Ones = Digit("Time_Sec_Ones", q.transform);
                q.Caught_Ones = Digit("Caught_Ones", q.transform);
                q.Erasers_Ones = Digit("Erasers_Ones", q.transform);
                q.AngryStudents_Ones = Digit("AngryStudents_Ones", q.transform);
                block.m_QuizStats = q;
                page.Calendar_Blocks[i] = block;
            }
            return page;
        }
    }

    // Plays the calendar's page-turn animation, whose curve sets NewCalenderManager.DONE_FLIP at
    // the end of each of its three phases, as Unity's animation of that field does.
    public class PageTurn : MonoBehaviour
    {
        /// <summary>
        /// Seconds each phase lasts before DONE_FLIP is set.
        /// </summary>
        public float Phase_Time = 0.3f;
        float Next_Phase;

        void Update()
        {
            NewCalenderManager cal = GetComponent<NewCalenderManager>();
            // While the calendar is not flipping, or DONE_FLIP is still true, the deadline keeps
            // moving to now plus Phase_Time. Each phase therefore lasts a full 0.3 seconds,
            // counted from the frame FLIPPING is true and DONE_FLIP is false.
            if (!cal.FLIPPING || cal.DONE_FLIP) { Next_Phase = Time.time + Phase_Time; return; }
            if (Time.time >= Next_Phase) cal.DONE_FLIP = true;
        }
    }
}
