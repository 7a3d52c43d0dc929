/*
 * Drives the game from typed text lines. Each command becomes controller, key, touch or pointer
 * input applied over a fixed run of engine frames, or a reflective spawn, set, call or show on
 * scene objects. After most commands, Report compares a fresh state snapshot with the previous one
 * and prints only changed lines plus script errors not yet shown. Spawned objects collect inactive
 * in the static Waiting list so later spawn and set lines can wire them; the next other command,
 * or any frame start through Wake, activates them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityStandIn;
using Object = UnityEngine.Object;

namespace Player
{
    // Plays Unity's part: registers the scene builders, runs frames and turns typed commands into
    // controller, key and touch input, then prints what changed.
    public class Host
    {
        readonly TextWriter Out;
        /// <summary>
        /// The snapshot from the last report, which the next report compares against; "state"
        /// prints everything without replacing it.
        /// </summary>
        Dictionary<string, string> Last_State = new Dictionary<string, string>();
        /// <summary>
        /// How many entries of Engine.Errors have been printed, so each error prints once, in
        /// order.
        /// </summary>
        int Errors_Shown;

        public Host(int seed, TextWriter output)
        {
            Out = output;
            Engine.Reset(seed);
            Screen.resolutions = new[]
            {
                new Resolution { width = 1280, height = 720, refreshRate = 60 },
                new Resolution { width = 1920, height = 1080, refreshRate = 60 },
                new Resolution { width = 2560, height = 1440, refreshRate = 60 },
            };
            Scenes.Register();
            // Waiting is static, so objects left waiting by an earlier host are dropped here.
            Waiting.Clear();
            // Every frame start activates whatever is waiting, which is why Set avoids running
            // frames while its target still waits.
            Engine.FrameStarting += Wake;
        }

        // Opens the first scene, as Unity opens scene 0 of the build.
        public void Boot()
        {
            Engine.LoadScene(Scenes.Boot);
            Engine.RunFrames(1);
            Report();
        }

        /// <summary>
        /// Returns false only for "quit"; every other line, including empty, unknown or failing
        /// ones, returns true so the caller keeps reading. A HostError, a missing word and an
        /// unparsable number are printed as messages. "state", "show" and unknown commands return
        /// before the report.
        /// </summary>
        public bool Execute(string line)
        {
            string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return true;
            try
            {
                // Any command other than spawn and set first activates the waiting objects and
                // gives them one frame, so their scripts start before the command's own input
                // arrives.
                if (w[0] != "spawn" && w[0] != "set" && Waiting.Count > 0) { Wake(); Engine.RunFrames(1); }
                switch (w[0])
                {
                    case "quit": return false;
                    case "state": Print(State.Take(), null); return true;
                    case "wait": Engine.RunSeconds(Float(w[1])); break;
                    case "click": Click(); break;
                    case "swipe": Swipe(w[1] == "right"); break;
                    case "tap": Tap(w[1]); break;
                    case "point": Point(w.Length > 1 ? w[1] : "none"); break;
                    case "lean": Lean(Float(w[1]), Float(w[2])); break;
                    case "swing": Swing(w.Length > 1 ? Float(w[1]) : 0f, w.Length > 2 ? Float(w[2]) : 0f); break;
                    case "key": Key(w[1]); break;
                    case "hold": Input.PressKey(KeyOf(w[1])); Engine.RunFrames(2); break;
                    case "release": Input.ReleaseKey(KeyOf(w[1])); Engine.RunFrames(2); break;
                    case "touch": Touch(Float(w[1]), Float(w[2]), w[3]); break;
                    case "gizmos": Engine.Gizmos = w[1] == "on"; Engine.RunFrames(2); break;
                    case "spawn": Spawn(w[1], w[2]); break;
                    case "set": Set(w[1], string.Join(" ", w.Skip(2))); break;
                    case "call": Call(w[1], w.Length > 2 ? string.Join(" ", w.Skip(2)) : null); break;
                    case "show": Show(w[1]); return true;
                    default: Out.WriteLine("unknown command: " + w[0]); return true;
                }
            }
            catch (HostError e) { Out.WriteLine(e.Message); return true; }
            catch (IndexOutOfRangeException) { Out.WriteLine("missing argument: " + line); return true; }
            catch (FormatException) { Out.WriteLine("bad number: " + line); return true; }
            Report();
            return true;
        }

        // Prints the state lines that changed since the last report, and new script errors.
        void Report()
        {
            Dictionary<string, string> now = State.Take();
            Print(now, Last_State);
            Last_State = now;
            for (; Errors_Shown < Engine.Errors.Count; Errors_Shown++)
                Out.WriteLine("error: " + Engine.Errors[Errors_Shown].GetType().Name + ": " + Engine.Errors[Errors_Shown].Message);
            Out.Flush();
        }

        /// <summary>
        /// With no earlier snapshot every line prints. Otherwise, lines that are new or have a
        /// changed value print as "key: value", and keys that vanished print as "key: -".
        /// </summary>
        void Print(Dictionary<string, string> now, Dictionary<string, string> before)
        {
            foreach (KeyValuePair<string, string> p in now)
                if (before == null || !before.TryGetValue(p.Key, out string old) || old != p.Value)
                    Out.WriteLine(p.Key + ": " + p.Value);
            if (before != null)
                foreach (string gone in before.Keys.Where(k => !now.ContainsKey(k)))
                    Out.WriteLine(gone + ": -");
            Out.Flush();
        }

        /// <summary>
        /// The invariant culture makes "0.5" parse the same in any locale; bad text throws
        /// FormatException, which Execute reports as a bad number.
        /// </summary>
        static float Float(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        // The controller's click: pressed for one frame, released the next.
        public static void Click()
        {
            // Frame one has ClickButtonDown and ClickButton set; frame two has ClickButtonUp with
            // the button released. Each edge flag is cleared after its frame so scripts see it
            // exactly once, and three more frames let reactions finish.
            GvrController.ClickButtonDown = true;
            GvrController.ClickButton = true;
            Engine.Frame();
            GvrController.ClickButtonDown = false;
            GvrController.ClickButtonUp = true;
            GvrController.ClickButton = false;
            Engine.Frame();
            GvrController.ClickButtonUp = false;
            Engine.RunFrames(3);
        }

        /// <summary>
        /// The first point gets TouchDown for one frame, each later point one touching frame, then
        /// a TouchUp frame and three settling frames; the path needs at least one point.
        /// </summary>
        static void TouchPad(IEnumerable<Vector2> path)
        {
            Vector2[] points = path.ToArray();
            GvrController.TouchPos = points[0];
            GvrController.TouchDown = true;
            GvrController.IsTouching = true;
            Engine.Frame();
            GvrController.TouchDown = false;
            foreach (Vector2 p in points.Skip(1))
            {
                GvrController.TouchPos = p;
                Engine.Frame();
            }
            GvrController.IsTouching = false;
            GvrController.TouchUp = true;
            Engine.Frame();
            GvrController.TouchUp = false;
            Engine.RunFrames(3);
        }

        // A finger drawn across the touch pad: to the right raises a page-right swipe.
        public static void Swipe(bool right)
        {
            // Nine points step by 0.1 along y 0.5: x 0.1 to 0.9 for right, 0.9 to 0.1 otherwise.
            // That is 13 frames in all.
            TouchPad(Enumerable.Range(0, 9).Select(i => new Vector2(right ? 0.1f + i * 0.1f : 0.9f - i * 0.1f, 0.5f)));
        }

        // A touch that lifts where it landed: the pad's edges are the cursor directions.
        public static void Tap(string direction)
        {
            Vector2 p;
            switch (direction)
            {
                // Up maps to y 0.1 and down to y 0.9. The single point gives a touch-down frame
                // followed directly by a touch-up frame.
                case "up": p = new Vector2(0.5f, 0.1f); break;
                case "down": p = new Vector2(0.5f, 0.9f); break;
                case "left": p = new Vector2(0.1f, 0.5f); break;
                case "right": p = new Vector2(0.9f, 0.5f); break;
                default: throw new HostError("tap up|down|left|right");
            }
            TouchPad(new[] { p });
        }

        public static void Point(string name)
        {
            // "none" passes null to stop pointing; any other name goes through Find, which throws
            // if no object has it.
            GvrLaserPointer.Point(name == "none" ? null : Find(name));
            Engine.RunFrames(3);
        }

        // Holds the app button and tilts the controller: x leans sideways, y forwards (negative
        // back); "lean 0 0" lets go.
        public static void Lean(float x, float y)
        {
            bool held = x != 0f || y != 0f;
            GvrController.AppButton = held;
            // x 0.5 gives roll 360 - 24.95 = 335.05, and x -0.5 gives 25. Magnitudes past 1 clamp,
            // so roll stays between 310.1 and 360 on one side and 0 to 50 on the other.
            float roll = x >= 0f ? 360f - Mathf.Min(x, 1f) * 49.9f : Mathf.Min(-x, 1f) * 50f;
            // y 1 gives pitch 9, and y -1 gives 360 - 49.9 = 310.1. Forward tilt therefore reaches
            // at most 9 degrees and back tilt 49.9.
            float pitch = y >= 0f ? Mathf.Min(y, 1f) * 9f : 360f + Mathf.Max(y, -1f) * 49.9f;
            GvrController.Orientation = held ? Quaternion.Euler(pitch, 0f, roll) : Quaternion.identity;
            Engine.RunFrames(3);
        }

        // Winds the controller up, then moves it in an overhand arc with the click held, as a
        // throwing arm does, letting go at the end; yaw and pitch (degrees, right and up) turn the
        // throw. Then back to rest.
        public static void Swing(float yaw = 0f, float pitch = 0f)
        {
            // The aim turn is applied on top of every arm pose, so yaw and pitch rotate the whole
            // arc; the wind-up pose is held for 12 frames first.
            Quaternion turn = Quaternion.Euler(-pitch, yaw, 0f);
            GvrController.Orientation = turn * Quaternion.Euler(-147.5f, 0f, 0f);
            Engine.RunFrames(12);
            GvrController.ClickButtonDown = GvrController.ClickButton = true;
            // Six frames raise the x angle by 15 degrees each, from -132.5 to -57.5.
            // ClickButtonDown lasts only the first frame, the button is held through frame five,
            // and it is released with ClickButtonUp on the sixth.
            for (int i = 1; i <= 6; i++)
            {
                GvrController.Orientation = turn * Quaternion.Euler(-147.5f + i * 15f, 0f, 0f);
                GvrController.ClickButton = i < 6;
                GvrController.ClickButtonUp = i == 6;
                Engine.Frame();
                GvrController.ClickButtonDown = false;
            }
            GvrController.ClickButtonUp = false;
            Engine.RunFrames(3);
            GvrController.Orientation = Quaternion.identity;
        }

        static KeyCode KeyOf(string name)
        {
            KeyCode k = Input.Parse(name);
            if (k == KeyCode.None) throw new HostError("unknown key: " + name);
            return k;
        }

        public static void Key(string name)
        {
            KeyCode k = KeyOf(name);
            Input.PressKey(k);
            Engine.Frame();
            Input.ReleaseKey(k);
            Engine.RunFrames(2);
        }

        public static void Touch(float x, float y, string phase)
        {
            // Any phase word other than "began" or "moved" counts as Ended; the touch is applied
            // for a single frame.
            TouchPhase p = phase == "began" ? TouchPhase.Began : phase == "moved" ? TouchPhase.Moved : TouchPhase.Ended;
            Input.SetTouch(new Vector2(x, y), p);
            Engine.Frame();
        }

        // The object of that name, one spawned and waiting first, then an active one.
        public static GameObject Find(string name)
        {
            GameObject[] all = Engine.Objects.Where(g => g.name == name).ToArray();
            // An object still waiting from a spawn comes first, so set lines reach the new object
            // rather than a same-named scene object. Next comes one active in the hierarchy, then
            // any object of that name.
            GameObject found = all.FirstOrDefault(Waiting.Contains) ?? all.FirstOrDefault(g => g.activeInHierarchy) ?? all.FirstOrDefault();
            if (found == null) throw new HostError("no object named " + name);
            return found;
        }

        static Type ScriptType(string name)
        {
            // The assembly holding LINKER is searched before the engine's, matching the short or
            // full name, so a namespaced script can be named either way; only Component types are
            // accepted.
            Type t = typeof(LINKER).Assembly.GetTypes().FirstOrDefault(x => x.Name == name || x.FullName == name)
                ?? typeof(Object).Assembly.GetTypes().FirstOrDefault(x => x.Name == name || x.FullName == name);
            if (t == null || !typeof(Component).IsAssignableFrom(t)) throw new HostError("no script named " + name);
            return t;
        }

        // Spawned objects wait, inactive, while the spawn and set lines that follow build and wire
        // them, as a developer does in the editor before play; the next frame wakes them.
        static readonly List<GameObject> Waiting = new List<GameObject>();

        static void Wake()
        {
            // The list is copied and emptied before activation, so activating cannot change the
            // list being walked, and the Wake fired by the next frame start finds nothing left.
            // Null entries are skipped.
            GameObject[] waking = Waiting.ToArray();
            Waiting.Clear();
            foreach (GameObject go in waking) if (go != null) go.SetActive(true);
        }

        // A developer adds an object with that script to the running scene (or the script to an
        // object spawned and still waiting under that name).
        public static void Spawn(string name, string type)
        {
            // A later spawn line with the same name adds its script to the waiting object instead
            // of creating another, so one object can carry several scripts before it wakes.
            GameObject go = Waiting.FirstOrDefault(g => g != null && g.name == name);
            if (go == null)
            {
                go = new GameObject(name);
                go.SetActive(false);
                Waiting.Add(go);
            }
            go.AddComponent(ScriptType(type));
        }

        // NAME.Type.Member: the object's component and the member's name.
        static Component Target(string path, out string member)
        {
            // For "Lamp.IfHitTurnOff.Texture_Timers", last is the dot before Texture_Timers and
            // mid the one before IfHitTurnOff. That gives name "Lamp", type "IfHitTurnOff" and
            // member "Texture_Timers". A path with fewer than two dots, or starting with a dot, is
            // refused.
            int last = path.LastIndexOf('.');
            int mid = last > 0 ? path.LastIndexOf('.', last - 1) : -1;
            if (mid <= 0) throw new HostError("expected NAME.Type.Member: " + path);
            // A namespaced script (Renneren.SimpleSpin): the name ends at the first dot.
            if (!Engine.Objects.Any(g => g.name == path.Substring(0, mid))) mid = path.IndexOf('.');
            member = path.Substring(last + 1);
            GameObject go = Find(path.Substring(0, mid));
            Component c = go.GetComponent(ScriptType(path.Substring(mid + 1, last - mid - 1)));
            if (c == null) throw new HostError(go.name + " has no " + path.Substring(mid + 1, last - mid - 1));
            return c;
        }

        // A field, or a property as the inspector shows them (a transform's position, a renderer's materials).
        static MemberInfo Field(Component c, string name)
        {
            // Each class in the chain is searched with DeclaredOnly, so private fields of base
            // classes are found too. At each level a field wins over a property of the same name,
            // and the most derived class wins overall.
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                MemberInfo f = (MemberInfo)t.GetField(name, flags) ?? t.GetProperty(name, flags);
                if (f != null) return f;
            }
            throw new HostError(c.GetType().Name + " has no field " + name);
        }

        public static object Convert(string value, Type type)
        {
            // "@Name" names an object: the object itself, its transform, or its component of that
            // type. Arrays and lists skip this, so each element goes through Convert on its own,
            // as "@A,@B" does for a Transform array.
            if (value.StartsWith("@") && !type.IsArray && !type.IsGenericType)
            {
                GameObject go = Find(value.Substring(1));
                if (type == typeof(GameObject)) return go;
                if (type == typeof(Transform)) return go.transform;
                return go.GetComponent(type) ?? throw new HostError(go.name + " has no " + type.Name);
            }
            if (type == typeof(string)) return value;
            // A project asset of that name, blank placeholder art (a material with its main texture).
            if (type == typeof(Material))
            {
                // Repeated names share Art's cached material; a texture of the same name is
                // attached only when the material has none.
                Material m = Art.Material(value);
                if (m.mainTexture == null) m.mainTexture = Art.Texture(value);
                return m;
            }
            if (typeof(Texture).IsAssignableFrom(type)) return Art.Texture(value);
            if (type == typeof(Font)) return new Font { name = value, material = Art.Material(value) };
            // Only "true" and "1" give true; any other text, "True" included, gives false.
            if (type == typeof(bool)) return value == "true" || value == "1";
            if (type.IsEnum) return Enum.Parse(type, value, true);
            if (type == typeof(Vector3))
            {
                // Components are comma-separated, as in "0,1.5,-2"; too few throw
                // IndexOutOfRangeException, which Execute reports as a missing argument.
                float[] v = value.Split(',').Select(Float).ToArray();
                return new Vector3(v[0], v[1], v[2]);
            }
            if (type == typeof(Vector2))
            {
                float[] v = value.Split(',').Select(Float).ToArray();
                return new Vector2(v[0], v[1]);
            }
            if (type == typeof(Rect))
            {
                float[] v = value.Split(',').Select(Float).ToArray();
                return new Rect(v[0], v[1], v[2], v[3]);
            }
            if (type.IsArray)
            {
                // An empty value makes an empty array rather than one empty element.
                string[] parts = value.Length == 0 ? new string[0] : value.Split(',');
                Array a = Array.CreateInstance(type.GetElementType(), parts.Length);
                for (int i = 0; i < parts.Length; i++) a.SetValue(Convert(parts[i], type.GetElementType()), i);
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return Activator.CreateInstance(type, Convert(value, type.GetGenericArguments()[0].MakeArrayType()));
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        public static void Set(string path, string value)
        {
            Component c = Target(path, out string member);
            MemberInfo m = Field(c, member);
            if (m is FieldInfo f) f.SetValue(f.IsStatic ? null : c, Convert(value, f.FieldType));
            else ((PropertyInfo)m).SetValue(c, Convert(value, ((PropertyInfo)m).PropertyType));
            // A frame would fire FrameStarting and wake a still-waiting object half wired, so a
            // frame runs only when the target is already live.
            if (!Waiting.Contains(c.gameObject)) Engine.RunFrames(1);
        }

        public void Call(string path, string arg)
        {
            Component c = Target(path, out string member);
            // First comes a method with exactly as many parameters as were given (none or one),
            // then any method whose parameters are all optional; the first match in reflection
            // order wins.
            MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(x => x.Name == member && x.GetParameters().Length == (arg == null ? 0 : 1)).FirstOrDefault()
                ?? c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(x => x.Name == member && x.GetParameters().All(p => p.IsOptional)).FirstOrDefault();
            if (m == null) throw new HostError(c.GetType().Name + " has no method " + member);
            // Only the first parameter receives the argument, and every other parameter gets its
            // default. When the fallback method has no parameters, the argument is dropped.
            object[] args = m.GetParameters().Select((p, i) => i == 0 && arg != null ? Convert(arg, p.ParameterType) : p.DefaultValue).ToArray();
            object result;
            try { result = m.Invoke(c, args); }
            catch (TargetInvocationException e) { Engine.Errors.Add(e.InnerException); result = null; }
            // An IEnumerator result runs as a coroutine on the component. Any other non-null
            // result is printed, and void methods print nothing.
            if (result is System.Collections.IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            else if (result != null) Out.WriteLine(member + " returned " + result);
            Engine.RunFrames(1);
        }

        /// <summary>
        /// Prints the member's current value through State.Text without running a frame or
        /// reporting changes.
        /// </summary>
        public void Show(string path)
        {
            Component c = Target(path, out string member);
            MemberInfo m = Field(c, member);
            object v = m is FieldInfo f ? f.GetValue(f.IsStatic ? null : c) : ((PropertyInfo)m).GetValue(c);
            Out.WriteLine(path + ": " + State.Text(v));
            Out.Flush();
        }
    }

    /// <summary>
    /// Errors in a command line itself, which Execute prints as their message rather than recording
    /// them as script errors.
    /// </summary>
    public class HostError : Exception
    {
        public HostError(string message) : base(message) { }
    }
}
