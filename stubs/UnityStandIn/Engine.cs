// Stand-in for Unity's player loop: the frame loop, script messages, scenes and destruction.
// Unity cannot be had here; the host (the player, the tests) registers scenes and steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    /// <summary>
    /// Drives this stub's player loop. The host registers scene builders, loads a scene and steps
    /// frames. Each Frame advances the clock, runs pending loads, then Start, FixedUpdate, physics,
    /// Update, Invokes, coroutines, LateUpdate, OnGUI, end-of-frame coroutines and queued destroys.
    /// Messages are found by reflection through FindMethod and run through Call, which records
    /// script exceptions in Errors and starts any returned IEnumerator as a coroutine. While a
    /// scene build or Instantiate keeps the defer count above zero, new objects wait in a list and
    /// are awakened together when the count drops back to zero.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Every frame advances time by exactly this step and runs FixedUpdate once, while in Unity
        /// frame time varies and FixedUpdate runs zero or more times per frame on its own fixed
        /// step.
        /// </summary>
        public const float FrameStep = 0.02f;

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static readonly List<Tuple<string, LoadSceneMode, AsyncOperation>> s_PendingLoads = new List<Tuple<string, LoadSceneMode, AsyncOperation>>();
        static readonly List<Tuple<Object, float>> s_DestroyQueue = new List<Tuple<Object, float>>();
        static readonly Dictionary<Tuple<Type, string>, MethodInfo> s_Methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
        static readonly List<GameObject> s_Deferred = new List<GameObject>();
        static int s_DeferDepth;
        static int s_NextScene = 1;

        internal static readonly List<Tuple<int, string>> s_LoadedScenes = new List<Tuple<int, string>>();
        internal static int CurrentScene;
        internal static bool BuildingAsset;

        // Exceptions thrown by scripts, logged as Unity's console would and kept for the host.
        public static readonly List<Exception> Errors = new List<Exception>();
        // Called as each frame starts, before its loads and messages.
        public static event Action FrameStarting;
        public static bool Gizmos;

        // Starts afresh: drops every object, scene, pending load, key and the clock.
        public static void Reset(int seed = 0)
        {
            // As the application quits: every object is disabled and destroyed with its messages.
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent == null) DestroyNow(go);
            s_Objects.Clear();
            s_PendingLoads.Clear();
            s_DestroyQueue.Clear();
            s_Deferred.Clear();
            s_DeferDepth = 0;
            s_LoadedScenes.Clear();
            CurrentScene = 0;
            Errors.Clear();
            Time.Reset();
            Input.Reset();
            UnityEngine.Random.InitState(seed);
            GvrController.Reset();
            GvrLaserPointer.Point(null);
            Physics.Clear();
            PlayerPrefs.Reload();
            GUI.Last_Label = null;
            FrameStarting = null;
        }

        public static void RegisterScene(string name, Action builder) { s_Builders[name] = builder; }
        public static IEnumerable<string> LoadedScenes { get { return s_LoadedScenes.Select(s => s.Item2); } }

        // Creates a prefab: an object outside every scene that receives no messages until copied.
        public static GameObject CreatePrefab(string name)
        {
            BuildingAsset = true;
            try { return new GameObject(name); }
            finally { BuildingAsset = false; }
        }

        // Loads a scene at once, as the first scene Unity opens.
        public static void LoadScene(string name)
        {
            AsyncOperation op = SceneManager.LoadSceneAsync(name, LoadSceneMode.Single);
            ProcessLoads();
        }

        public static void RunFrames(int count) { for (int i = 0; i < count; i++) Frame(); }
        public static void RunSeconds(float seconds) { RunFrames(Mathf.Max(1, Mathf.RoundToInt(seconds / FrameStep))); }

        // Runs frames until the condition holds or the seconds run out; tells whether it held.
        public static bool RunUntil(Func<bool> condition, float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / FrameStep);
            for (int i = 0; i < frames; i++)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        public static void Frame()
        {
            FrameStarting?.Invoke();
            Time.Advance(FrameStep);
            ProcessLoads();
            foreach (MonoBehaviour mb in Live()) if (!mb.m_Started && mb.enabled)
                {
                    mb.m_Started = true;
                    Call(mb, "Start");
                }
            foreach (MonoBehaviour mb in Live()) if (mb.enabled) Call(mb, "FixedUpdate");
            Physics.Simulate();
            foreach (MonoBehaviour mb in Live()) if (mb.enabled && mb.m_Started) Call(mb, "Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (MonoBehaviour mb in Live()) if (mb.enabled && mb.m_Started) Call(mb, "LateUpdate");
            foreach (MonoBehaviour mb in Live()) if (mb.enabled && mb.m_Started) Call(mb, "OnGUI");
            // OnDrawGizmos is an editor-only message in Unity; here it runs during frames, and
            // only when the host sets Gizmos.
            if (Gizmos) foreach (MonoBehaviour mb in Live()) Call(mb, "OnDrawGizmos");
            RunCoroutines(true);
            ProcessDestroys();
            Input.EndFrame();
        }

        static List<MonoBehaviour> Live()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_Awoken) list.Add(mb);
            }
            return list;
        }

        // Every live object of the loaded scenes, active or not.
        public static IEnumerable<GameObject> Objects { get { return AllObjects(); } }

        // The names of a script's running coroutines ("" for one not started by name).
        public static string[] Coroutines(MonoBehaviour mb) { return mb.m_Coroutines.Where(c => !c.m_Done).Select(c => c.m_Name ?? "").ToArray(); }

        internal static IEnumerable<GameObject> AllObjects() { return s_Objects.Where(g => !g.m_Destroyed).ToArray(); }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            List<Object> list = new List<Object>();
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (Component c in go.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add(c);
            }
            return list;
        }

        internal static void Register(GameObject go)
        {
            if (go.m_IsAsset) return;
            s_Objects.Add(go);
            if (s_DeferDepth > 0) s_Deferred.Add(go);
        }

        internal static void Unregister(GameObject go) { s_Objects.Remove(go); }

        internal static void BeginDefer() { s_DeferDepth++; }
        internal static void EndDefer()
        {
            if (--s_DeferDepth > 0) return;
            GameObject[] list = s_Deferred.ToArray();
            s_Deferred.Clear();
            foreach (GameObject go in list) if (!go.m_Destroyed && go.activeInHierarchy) ActivateOne(go);
        }
        internal static bool Deferring(GameObject go) { return s_DeferDepth > 0 && s_Deferred.Contains(go); }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            Tuple<Type, string> key = Tuple.Create(type, name);
            if (s_Methods.TryGetValue(key, out MethodInfo found)) return found;
            MethodInfo mi = null;
            for (Type t = type; t != null && mi == null && t != typeof(MonoBehaviour); t = t.BaseType)
                mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            s_Methods[key] = mi;
            return mi;
        }

        internal static void Call(MonoBehaviour mb, string message, object arg = null)
        {
            MethodInfo mi = FindMethod(mb.GetType(), message);
            if (mi == null) return;
            object result;
            try
            {
                result = mi.Invoke(mb, mi.GetParameters().Length == 0 ? null : new object[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
                return;
            }
            if (result is IEnumerator routine) mb.StartCoroutine(routine);
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        // Awake on the first activation, then OnEnable while enabled.
        internal static void Awaken(Component c)
        {
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                if (c is MonoBehaviour mb) Call(mb, "Awake");
            }
            if (c is Behaviour b && b.enabled && !b.m_EnabledCalled && !b.m_Destroyed && b.gameObject.activeInHierarchy) CallEnable(b);
        }

        internal static void CallEnable(Behaviour b)
        {
            b.m_EnabledCalled = true;
            if (b is MonoBehaviour mb) Call(mb, "OnEnable");
        }

        internal static void CallDisable(Behaviour b)
        {
            if (!b.m_EnabledCalled) return;
            b.m_EnabledCalled = false;
            if (b is MonoBehaviour mb) Call(mb, "OnDisable");
        }

        internal static void Activate(GameObject go)
        {
            if (s_DeferDepth > 0) return;
            foreach (Transform t in go.transform.AllInHierarchy()) ActivateOne(t.gameObject);
        }

        static void ActivateOne(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed || !go.activeInHierarchy) continue;
                Awaken(c);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Transform t in go.transform.AllInHierarchy())
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.m_Components.ToArray())
                {
                    if (c is Behaviour b) CallDisable(b);
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                }
            }
        }

        internal static void QueueDestroy(Object obj, float when) { s_DestroyQueue.Add(Tuple.Create(obj, when)); }

        static void ProcessDestroys()
        {
            foreach (Tuple<Object, float> d in s_DestroyQueue.ToArray())
            {
                if (d.Item2 > Time.time + 1e-4f) continue;
                s_DestroyQueue.Remove(d);
                if (d.Item1 != null) DestroyNow(d.Item1);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                foreach (Transform t in go.transform.AllInHierarchy().Reverse().ToArray())
                {
                    foreach (Component c in t.gameObject.m_Components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.m_Awoken) Call(mb, "OnDestroy");
                        c.m_Destroyed = true;
                        if (c is MonoBehaviour m2) m2.StopAllCoroutines();
                    }
                    t.gameObject.m_Destroyed = true;
                    s_Objects.Remove(t.gameObject);
                }
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                // Unity logs an error when asked to destroy a Transform; the stub ignores the call
                // without a message.
                if (c is Transform) return;
                if (c is Behaviour b && c.gameObject.activeInHierarchy) CallDisable(b);
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    if (mb.m_Awoken) Call(mb, "OnDestroy");
                }
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        static void RunInvokes()
        {
            foreach (MonoBehaviour mb in Live())
            {
                foreach (KeyValuePair<string, float> inv in mb.m_Invokes.ToArray())
                {
                    if (inv.Value > Time.time + 1e-4f) continue;
                    mb.m_Invokes.Remove(inv);
                    Call(mb, inv.Key);
                }
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in Live())
            {
                foreach (Coroutine c in mb.m_Coroutines.ToArray())
                {
                    if (c.m_Done || c.m_EndOfFrame != endOfFrame) continue;
                    if (Ready(c)) Step(c);
                }
                mb.m_Coroutines.RemoveAll(c => c.m_Done);
            }
        }

        static bool Ready(Coroutine c)
        {
            object w = c.m_Wait;
            if (c.m_YieldFrame == Time.frameCount && !c.m_EndOfFrame) return false;
            if (w is WaitForSeconds) return Time.time + 1e-4f >= c.m_WaitUntil;
            if (w is Coroutine other) return other.m_Done;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        // Runs a coroutine up to its next yield.
        internal static void Step(Coroutine c)
        {
            c.m_Wait = null;
            c.m_EndOfFrame = false;
            while (!c.m_Done)
            {
                if (c.m_Owner.m_Destroyed) { c.m_Done = true; break; }
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Report(e);
                    c.m_Done = true;
                    break;
                }
                if (c.m_Done) break;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) c.m_Done = true;
                    continue;
                }
                object y = top.Current;
                c.m_YieldFrame = Time.frameCount;
                if (y is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
                if (y is Coroutine other && other.m_Done) continue;
                if (y is AsyncOperation op && op.isDone) continue;
                if (y is WaitForSeconds ws) c.m_WaitUntil = Time.time + ws.m_Seconds;
                c.m_EndOfFrame = y is WaitForEndOfFrame;
                c.m_Wait = y;
                break;
            }
        }

        internal static AsyncOperation QueueLoad(string name, LoadSceneMode mode)
        {
            if (!s_Builders.ContainsKey(name))
            {
                Console.Error.WriteLine("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            s_PendingLoads.Add(Tuple.Create(name, mode, op));
            return op;
        }

        /// <summary>
        /// A queued load runs entirely at the start of the next Frame, or at once from LoadScene,
        /// and isDone is set when its builder returns; Unity spreads an asynchronous load over
        /// later frames.
        /// </summary>
        static void ProcessLoads()
        {
            while (s_PendingLoads.Count > 0)
            {
                Tuple<string, LoadSceneMode, AsyncOperation> load = s_PendingLoads[0];
                s_PendingLoads.RemoveAt(0);
                if (load.Item2 == LoadSceneMode.Single)
                {
                    foreach (GameObject go in s_Objects.ToArray())
                        if (!go.m_Destroyed && go.m_Scene != -1 && go.transform.m_Parent == null) DestroyNow(go);
                    s_LoadedScenes.Clear();
                }
                int id = s_NextScene++;
                s_LoadedScenes.Add(Tuple.Create(id, load.Item1));
                int previous = CurrentScene;
                CurrentScene = id;
                BeginDefer();
                try { s_Builders[load.Item1](); }
                catch (Exception e) { Report(e); }
                finally
                {
                    if (load.Item2 != LoadSceneMode.Single) CurrentScene = previous;
                    EndDefer();
                }
                load.Item3.isDone = true;
            }
        }
    }
}
