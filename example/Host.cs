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
        Dictionary<string, string> Last_State = new Dictionary<string, string>();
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
        }

        // Opens the first scene, as Unity opens scene 0 of the build.
        public void Boot()
        {
            Engine.LoadScene(Scenes.Boot);
            Engine.RunFrames(1);
            Report();
        }

        public bool Execute(string line)
        {
            string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return true;
            try
            {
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
                    case "swing": Swing(); break;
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

        static float Float(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        // The controller's click: pressed for one frame, released the next.
        public static void Click()
        {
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
            TouchPad(Enumerable.Range(0, 9).Select(i => new Vector2(right ? 0.1f + i * 0.1f : 0.9f - i * 0.1f, 0.5f)));
        }

        // A touch that lifts where it landed: the pad's edges are the cursor directions.
        public static void Tap(string direction)
        {
            Vector2 p;
            switch (direction)
            {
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
            GvrLaserPointer.Point(name == "none" ? null : Find(name));
            Engine.RunFrames(3);
        }

        // Holds the app button and tilts the controller: x leans sideways, y forwards (negative
        // back); "lean 0 0" lets go.
        public static void Lean(float x, float y)
        {
            bool held = x != 0f || y != 0f;
            GvrController.AppButton = held;
            float roll = x >= 0f ? 360f - Mathf.Min(x, 1f) * 49.9f : Mathf.Min(-x, 1f) * 50f;
            float pitch = y >= 0f ? Mathf.Min(y, 1f) * 9f : 360f + Mathf.Max(y, -1f) * 49.9f;
            GvrController.Orientation = held ? Quaternion.Euler(pitch, 0f, roll) : Quaternion.identity;
            Engine.RunFrames(3);
        }

        // Moves the controller in an arc, as a throwing arm does, then back to rest.
        public static void Swing()
        {
            for (int i = 0; i <= 6; i++)
            {
                GvrController.Orientation = Quaternion.Euler(-60f + i * 15f, 0f, 0f);
                Engine.Frame();
            }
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
            TouchPhase p = phase == "began" ? TouchPhase.Began : phase == "moved" ? TouchPhase.Moved : TouchPhase.Ended;
            Input.SetTouch(new Vector2(x, y), p);
            Engine.Frame();
        }

        // The object of that name, an active one first.
        public static GameObject Find(string name)
        {
            GameObject[] all = Engine.Objects.Where(g => g.name == name).ToArray();
            GameObject found = all.FirstOrDefault(g => g.activeInHierarchy) ?? all.FirstOrDefault();
            if (found == null) throw new HostError("no object named " + name);
            return found;
        }

        static Type ScriptType(string name)
        {
            Type t = typeof(LINKER).Assembly.GetTypes().FirstOrDefault(x => x.Name == name || x.FullName == name)
                ?? typeof(Object).Assembly.GetTypes().FirstOrDefault(x => x.Name == name || x.FullName == name);
            if (t == null || !typeof(Component).IsAssignableFrom(t)) throw new HostError("no script named " + name);
            return t;
        }

        // A developer adds an object with that script to the running scene.
        public static void Spawn(string name, string type)
        {
            new GameObject(name).AddComponent(ScriptType(type));
            Engine.RunFrames(1);
        }

        // NAME.Type.Member: the object's component and the member's name.
        static Component Target(string path, out string member)
        {
            int last = path.LastIndexOf('.');
            int mid = last > 0 ? path.LastIndexOf('.', last - 1) : -1;
            if (mid <= 0) throw new HostError("expected NAME.Type.Member: " + path);
            member = path.Substring(last + 1);
            GameObject go = Find(path.Substring(0, mid));
            Component c = go.GetComponent(ScriptType(path.Substring(mid + 1, last - mid - 1)));
            if (c == null) throw new HostError(go.name + " has no " + path.Substring(mid + 1, last - mid - 1));
            return c;
        }

        static FieldInfo Field(Component c, string name)
        {
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            throw new HostError(c.GetType().Name + " has no field " + name);
        }

        public static object Convert(string value, Type type)
        {
            if (value.StartsWith("@"))
            {
                GameObject go = Find(value.Substring(1));
                if (type == typeof(GameObject)) return go;
                if (type == typeof(Transform)) return go.transform;
                return go.GetComponent(type) ?? throw new HostError(go.name + " has no " + type.Name);
            }
            if (type == typeof(string)) return value;
            if (type == typeof(bool)) return value == "true" || value == "1";
            if (type.IsEnum) return Enum.Parse(type, value, true);
            if (type == typeof(Vector3))
            {
                float[] v = value.Split(',').Select(Float).ToArray();
                return new Vector3(v[0], v[1], v[2]);
            }
            if (type == typeof(Vector2))
            {
                float[] v = value.Split(',').Select(Float).ToArray();
                return new Vector2(v[0], v[1]);
            }
            if (type.IsArray)
            {
                string[] parts = value.Length == 0 ? new string[0] : value.Split(',');
                Array a = Array.CreateInstance(type.GetElementType(), parts.Length);
                for (int i = 0; i < parts.Length; i++) a.SetValue(Convert(parts[i], type.GetElementType()), i);
                return a;
            }
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        public static void Set(string path, string value)
        {
            Component c = Target(path, out string member);
            FieldInfo f = Field(c, member);
            f.SetValue(f.IsStatic ? null : c, Convert(value, f.FieldType));
            Engine.RunFrames(1);
        }

        public void Call(string path, string arg)
        {
            Component c = Target(path, out string member);
            MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(x => x.Name == member && x.GetParameters().Length == (arg == null ? 0 : 1)).FirstOrDefault()
                ?? c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(x => x.Name == member && x.GetParameters().All(p => p.IsOptional)).FirstOrDefault();
            if (m == null) throw new HostError(c.GetType().Name + " has no method " + member);
            object[] args = m.GetParameters().Select((p, i) => i == 0 && arg != null ? Convert(arg, p.ParameterType) : p.DefaultValue).ToArray();
            object result;
            try { result = m.Invoke(c, args); }
            catch (TargetInvocationException e) { Engine.Errors.Add(e.InnerException); result = null; }
            if (result is System.Collections.IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            else if (result != null) Out.WriteLine(member + " returned " + result);
            Engine.RunFrames(1);
        }

        public void Show(string path)
        {
            Component c = Target(path, out string member);
            FieldInfo f = Field(c, member);
            Out.WriteLine(path + ": " + State.Text(f.GetValue(f.IsStatic ? null : c)));
            Out.Flush();
        }
    }

    public class HostError : Exception
    {
        public HostError(string message) : base(message) { }
    }
}
