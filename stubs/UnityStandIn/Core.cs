// Stand-in for UnityEngine (objects, components, lifecycle, coroutines): Unity cannot be had here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityStandIn;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the core of UnityEngine: objects whose == treats destroyed ones as null,
    /// GameObjects that hold a Transform and components, Behaviour and MonoBehaviour enable and
    /// coroutine calls, and Instantiate. A new GameObject registers with Engine. AddComponent fills
    /// serialized defaults through Serializer and awakens the component when its object is active
    /// and not deferred. Instantiate copies the hierarchy while Engine defers activation, so Awake
    /// and OnEnable run only after every copy's fields are set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public readonly Type m_Type0; public RequireComponent(Type type) { m_Type0 = type; } }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum Space { World, Self }

    public class Object
    {
        string m_Name = "";
        internal bool m_Destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        internal virtual bool IsDestroyed { get { return m_Destroyed; } }

        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.IsDestroyed;
            bool bn = ReferenceEquals(b, null) || b.IsDestroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && IsDestroyed); }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        /// <summary>
        /// Gives only the short type name, as in "Player (GameObject)", while Unity's ToString
        /// writes the full type name, such as UnityEngine.GameObject.
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, null, null, parent); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, position, rotation, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Cloner.Clone(original, position, rotation, parent); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            Engine.QueueDestroy(obj, Time.time + t);
        }
        public static void DestroyImmediate(Object obj) { if (obj != null) Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            go.transform.root.gameObject.m_Scene = -1;
            foreach (Transform t in go.transform.root.AllInHierarchy()) t.gameObject.m_Scene = -1;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return Engine.FindAll(type).ToArray();
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindAll(typeof(T)).Cast<T>().ToArray(); }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        internal override bool IsDestroyed { get { return m_Destroyed || m_GameObject == null || m_GameObject.m_Destroyed; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        /// <summary>
        /// Compares the strings only, so an undefined tag simply gives false here, while Unity logs
        /// an error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string tag) { return m_GameObject.tag == tag; }

        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_EnabledCalled;

        // Copies the stand-in's own state of a component when it is instantiated.
        internal virtual void CopyFrom(Component source, Func<object, object> remap) { }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_GameObject != null && m_GameObject.activeInHierarchy && !Engine.Deferring(m_GameObject))
                {
                    if (value) Engine.CallEnable(this); else Engine.CallDisable(this);
                }
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
        internal void SetEnabledRaw(bool v) { m_Enabled = v; }
    }

    public class YieldInstruction { }
    public class CustomYieldInstruction : YieldInstruction, IEnumerator
    {
        public virtual bool keepWaiting { get { return false; } }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// Has only isDone, which Engine sets when the load finishes; Unity's AsyncOperation also
    /// offers progress, allowSceneActivation and a completed event.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal string m_Name;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal object m_Wait;
        internal float m_WaitUntil;
        internal bool m_EndOfFrame;
        internal int m_YieldFrame;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal readonly List<KeyValuePair<string, float>> m_Invokes = new List<KeyValuePair<string, float>>();

        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutineNamed(routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo mi = Engine.FindMethod(GetType(), methodName);
            // A name that FindMethod cannot resolve throws MissingMethodException to the caller
            // here, while Unity logs that the coroutine couldn't be started.
            if (mi == null) throw new MissingMethodException(GetType().Name, methodName);
            object[] args = mi.GetParameters().Length == 0 ? null : new object[] { value };
            IEnumerator e = (IEnumerator)mi.Invoke(this, args);
            return StartCoroutineNamed(e, methodName);
        }

        Coroutine StartCoroutineNamed(IEnumerator routine, string name)
        {
            Coroutine c = new Coroutine { m_Owner = this, m_Name = name };
            if (routine == null) { c.m_Done = true; return c; }
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                // Unity refuses to start a coroutine on an inactive object.
                c.m_Done = true;
                // Returns an already finished Coroutine with no message, while Unity also logs an
                // error for an inactive object.
                return c;
            }
            c.m_Stack.Push(routine);
            m_Coroutines.Add(c);
            Engine.Step(c);
            return c;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in m_Coroutines) if (c.m_Name == methodName) c.m_Done = true;
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_Coroutines) c.m_Done = true;
        }

        public void Invoke(string methodName, float time) { m_Invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time)); }
        public void CancelInvoke(string methodName)
        {
            m_Invokes.RemoveAll(p => p.Key == methodName);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal int m_Scene;
        internal bool m_IsAsset;
        Transform m_Transform;

        /// <summary>
        /// Any int is accepted, while Unity reports an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_Scene = Engine.CurrentScene;
            m_IsAsset = Engine.BuildingAsset;
            m_Transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Engine.Register(this);
            foreach (Type t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(string name, bool asClone, bool rect)
        {
            this.name = name;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed) return false;
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf || t.m_GameObject.m_IsAsset) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            if (!value && was) Engine.Deactivate(this);
            m_ActiveSelf = value;
            if (value && activeInHierarchy) Engine.Activate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(m_Transform is RectTransform))
                {
                    RectTransform rt = new RectTransform();
                    rt.TakeOver(m_Transform);
                    m_Transform = rt;
                    m_Components[0] = rt;
                    return rt;
                }
                return m_Transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            Serializer.FillDefaults(c);
            m_Components.Add(c);
            if (activeInHierarchy && !Engine.Deferring(this)) Engine.Awaken(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components) if (c is T t && !c.m_Destroyed) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(m_Transform, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.m_GameObject.m_ActiveSelf) return;
            foreach (Component c in t.m_GameObject.m_Components) if (c is T x && !c.m_Destroyed) list.Add(x);
            foreach (Transform child in t.m_Children.ToArray()) Collect(child, includeInactive, list);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                MethodInfo mi = Engine.FindMethod(c.GetType(), methodName);
                if (mi == null) continue;
                received = true;
                int n = mi.GetParameters().Length;
                object result = mi.Invoke(c, n == 0 ? null : new object[] { value });
                if (result is IEnumerator e) mb.StartCoroutine(e);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Console.Error.WriteLine("SendMessage " + methodName + " has no receiver on " + name);
        }
    }

    // Unity's serializer, as it fills a scene object's fields: a null public or [SerializeField]
    // string becomes "", an array or List<T> becomes empty, a [Serializable] class gets an instance
    // made without its constructor.
    internal static class Serializer
    {
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized) return false;
            return f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
        }

        internal static IEnumerable<FieldInfo> Fields(Type t)
        {
            List<FieldInfo> list = new List<FieldInfo>();
            for (; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    list.Add(f);
            return list;
        }

        internal static bool IsUserType(Type t) { return t.Assembly != typeof(Object).Assembly; }

        internal static void FillDefaults(object obj, int depth = 0)
        {
            // Nesting stops past depth 7, while Unity's serializer limit is 10 levels.
            if (depth > 7 || !IsUserType(obj.GetType())) return;
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (!IsSerialized(f)) continue;
                Type ft = f.FieldType;
                object v = f.GetValue(obj);
                if (v != null)
                {
                    if (IsSerializableClass(ft)) FillDefaults(v, depth + 1);
                    continue;
                }
                if (ft == typeof(string)) f.SetValue(obj, "");
                else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(obj, Activator.CreateInstance(ft));
                else if (IsSerializableClass(ft))
                {
                    object inst = RuntimeHelpers.GetUninitializedObject(ft);
                    FillDefaults(inst, depth + 1);
                    f.SetValue(obj, inst);
                }
            }
        }

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
                && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && IsUserType(t) && !t.IsGenericType;
        }
    }

    // Instantiate: copies a GameObject hierarchy with its components and their serialized field
    // values, pointing references inside the copied hierarchy at the copies.
    internal static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
                foreach (FieldInfo f in Serializer.Fields(original.GetType())) f.SetValue(copy, f.GetValue(original));
                copy.m_Destroyed = false;
                copy.name = original.name + "(Clone)";
                if (copy is Material m) m.CopyState((Material)original);
                return copy;
            }
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            int scene = Engine.CurrentScene;
            Engine.BeginDefer();
            GameObject root;
            try
            {
                root = CopyTree(src, map, scene);
                root.name = src.name + "(Clone)";
                Func<object, object> remap = o => o != null && map.TryGetValue(o, out object n) ? n : o;
                foreach (KeyValuePair<object, object> pair in map.ToArray())
                {
                    if (!(pair.Key is Component sc) || sc is Transform) continue;
                    Component dc = (Component)pair.Value;
                    if (Serializer.IsUserType(sc.GetType())) CopyFields(sc, dc, remap, map);
                    else dc.CopyFrom(sc, remap);
                    if (sc is Behaviour sb) ((Behaviour)dc).SetEnabledRaw(sb.enabled);
                }
                if (parent != null) root.transform.SetParent(parent, false);
                if (position.HasValue) root.transform.position = position.Value;
                if (rotation.HasValue) root.transform.rotation = rotation.Value;
            }
            finally { Engine.EndDefer(); }
            if (root.activeInHierarchy) Engine.Activate(root);
            return original is GameObject ? (Object)root : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, int scene)
        {
            GameObject dst = new GameObject(src.name, true, src.transform is RectTransform);
            dst.m_Scene = scene;
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.layer = src.layer;
            dst.tag = src.tag;
            Engine.Register(dst);
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.CopyFrom(src.transform, null);
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component n = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
                ConstructorInfo ctor = c.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (ctor != null) ctor.Invoke(n, null);
                n.m_GameObject = dst;
                dst.m_Components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.m_Children)
            {
                GameObject cc = CopyTree(child.gameObject, map, scene);
                cc.transform.m_Parent = dst.transform;
                dst.transform.m_Children.Add(cc.transform);
            }
            return dst;
        }

        static void CopyFields(object src, object dst, Func<object, object> remap, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Serializer.Fields(src.GetType()))
            {
                if (f.DeclaringType.Assembly == typeof(Object).Assembly) continue;
                if (!Serializer.IsSerialized(f)) continue;
                f.SetValue(dst, CopyValue(f.GetValue(src), remap, map, 0));
            }
        }

        internal static object CopyValue(object v, Func<object, object> remap, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object) return remap(v);
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), remap, map, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object o in (IList)v) n.Add(CopyValue(o, remap, map, depth + 1));
                return n;
            }
            if (Serializer.IsSerializableClass(t) && depth < 8)
            {
                object n = RuntimeHelpers.GetUninitializedObject(t);
                foreach (FieldInfo f in Serializer.Fields(t))
                    if (Serializer.IsSerialized(f)) f.SetValue(n, CopyValue(f.GetValue(v), remap, map, depth + 1));
                return n;
            }
            return v;
        }
    }
}
