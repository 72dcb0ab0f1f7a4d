// Plain stand-in of Unity's player loop (not the engine itself): frames of a fixed 0.02 s that send
// the scripts' messages, run coroutines, invokes, physics and animators, destroy objects and load
// scenes. Engine is the host's side of it, for the example and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float Step = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool loading;
        internal static int frameCount, pendingScene = -1;

        internal class Invocation { public MonoBehaviour owner; public string method; public float at, rate; }

        public static IReadOnlyList<GameObject> SceneObjects => objects;

        public static void Log(string message) => Console.WriteLine(message);

        public static void Reset()
        {
            objects.ForEach(g => g.destroyed = true);
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            frameCount = 0;
            pendingScene = -1;
            loading = false;
            SceneManager.scenes.Clear();
            Resources.assets.Clear();
            Input.Reset();
            LayerMask.Reset();
            PlayerPrefs.prefs = null;
            Physics.contacts.Clear();
            GUI.Labels.Clear();
            // Seeded with 0 on every reset, so runs repeat exactly, whereas Unity seeds Random
            // differently on each run.
            Random.InitState(0);
            lastError = null;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Step); i > 0; i--) Frame();
        }

        public static void Frame()
        {
            frameCount++;
            RunStarts();
            // FixedUpdate runs exactly once per frame here, while Unity runs it as many times as
            // fixed steps fit in the frame's time.
            SendAll("FixedUpdate");
            Physics.Simulate(Step);
            RunStarts();
            SendAll("Update");
            // Coroutines keep running whether or not their owner's object is active, while Unity
            // stops an object's coroutines when it is deactivated.
            foreach (Coroutine c in coroutines.ToList())
                if (coroutines.Contains(c) && frameCount > c.frame && Time.time >= c.resumeAt - 1e-4f) Resume(c);
            foreach (Invocation inv in invokes.ToList())
            {
                if (inv.owner.destroyed || Time.time < inv.at - 1e-4f) continue;
                if (inv.rate > 0) inv.at += inv.rate; else invokes.Remove(inv);
                Invoke(FindMethod(inv.owner.GetType(), inv.method), inv.owner);
            }
            foreach (Animator a in Behaviours<Animator>()) a.Advance(Step);
            GUI.Labels.Clear();
            // OnGUI is sent once per frame, while Unity sends it once per GUI event, at least for
            // layout and repaint.
            SendAll("OnGUI");
            foreach (var d in destroys.ToList())
                if (Time.time >= d.at - 1e-4f)
                {
                    destroys.Remove(d);
                    DestroyNow(d.obj);
                }
            if (pendingScene >= 0) LoadNow();
            Input.EndFrame();
        }

        internal static bool Live(GameObject g) => !g.destroyed && !g.isAsset && g.activeInHierarchy;

        static List<T> Behaviours<T>() where T : Behaviour =>
            objects.Where(Live).SelectMany(g => g.components.OfType<T>()).Where(b => b.enabled).ToList();

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in Behaviours<MonoBehaviour>())
                if (!mb.started && !mb.destroyed && mb.enabled && Live(mb.gameObject))
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
        }

        static void SendAll(string message)
        {
            foreach (MonoBehaviour mb in Behaviours<MonoBehaviour>())
                if (mb.started && !mb.destroyed && mb.enabled && Live(mb.gameObject)) Send(mb, message);
        }

        // Awake once, then OnEnable, as when a component's object becomes active at play time.
        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && Live(mb.gameObject) && !mb.destroyed) Send(mb, "OnEnable");
        }

        // Finds a message on the class or its bases, public or private; a derived class's hides its base's.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        internal static bool Send(object target, string name, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return false;
            int n = m.GetParameters().Length;
            Invoke(m, target, args.Take(n).Concat(Enumerable.Repeat<object>(null, Math.Max(0, n - args.Length))).ToArray());
            return true;
        }

        static object Invoke(MethodInfo m, object target, params object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            return null;
        }

        // Like the console's Collapse: an error that repeats the one before it is not printed again.
        static string lastError;
        internal static void LogException(Exception e)
        {
            string text = $"{e.GetType().Name}: {e.Message}\n  {e.StackTrace?.Split('\n').FirstOrDefault()?.Trim()}";
            if (text != lastError) Log(text);
            lastError = text;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        static void Resume(Coroutine c)
        {
            try
            {
                while (c.stack.Count > 0)
                {
                    IEnumerator top = c.stack.Peek();
                    if (!top.MoveNext()) { c.stack.Pop(); continue; }
                    if (top.Current is IEnumerator inner) { c.stack.Push(inner); continue; }
                    c.frame = frameCount;
                    // Any other yielded value, including a Coroutine from StartCoroutine, waits
                    // only one frame. Unity instead waits for a yielded Coroutine to finish.
                    c.resumeAt = top.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
                    return;
                }
            }
            catch (Exception e) { LogException(e); }
            coroutines.Remove(c);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj != null) destroys.Add((obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else if (obj is GameObject g)
            {
                g.transform.parent = null;
                foreach (Transform t in g.transform.Tree().ToList())
                {
                    t.gameObject.destroyed = true;
                    t.gameObject.components.ForEach(x => x.destroyed = true);
                    objects.Remove(t.gameObject);
                }
            }
            else obj.destroyed = true;
            coroutines.RemoveAll(x => x.owner.destroyed);
            invokes.RemoveAll(x => x.owner.destroyed);
        }

        static void LoadNow()
        {
            int index = pendingScene;
            pendingScene = -1;
            foreach (GameObject g in objects.Where(g => !g.transform.root.gameObject.keep).ToList())
                if (!g.destroyed) DestroyNow(g);
            GUI.Labels.Clear();
            loading = true;
            try { SceneManager.scenes[index](); }
            finally { loading = false; }
            foreach (GameObject g in objects.Where(Live).ToList())
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().Where(x => !x.awoken).ToList())
                    Wake(mb);
        }

        // Serialized fields of a new component: public (not [NonSerialized]) or [SerializeField].
        static IEnumerable<FieldInfo> Serialized(Type type)
        {
            for (Type t = type; t != typeof(Object) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))) yield return f;
        }

        // Arrays, lists and strings start empty, not null, as Unity's serializer leaves them.
        internal static void InitSerialized(Component c)
        {
            foreach (FieldInfo f in Serialized(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(c, "");
                else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
            }
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, null, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component from)
                    foreach (FieldInfo f in Serialized(from.GetType()))
                        f.SetValue(pair.Value, Remap(f.GetValue(from), map));
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(null);
            if (position.HasValue) copy.transform.SetPositionAndRotation(position.Value, rotation.Value);
            if (!loading)
                foreach (Transform t in copy.transform.Tree())
                    if (Live(t.gameObject)) t.gameObject.components.ForEach(Wake);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(source.name, source.transform is RectTransform) { tag = source.tag, layer = source.layer };
            if (!source.activeSelf) g.SetActive(false);
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.parentTransform = parent;
            parent?.children.Add(g.transform);
            foreach (Component c in source.components.Skip(1))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = g;
                g.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, g.transform, map);
            return g;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out object m) ? m : o;
                case UnityEvent e: return e.Copy(v => Remap(v, map));
                case Array a:
                    Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                    return na;
                case IList l when value.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object x in l) nl.Add(Remap(x, map));
                    return nl;
                default: return value;
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal int frame;
        internal float resumeAt;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        /// <summary>
        /// Time moves a fixed 0.02 s per frame, unlike Unity, where time and deltaTime follow real
        /// frame durations.
        /// </summary>
        public static float time => Engine.frameCount * Engine.Step;
        public static float deltaTime => Engine.Step;
        public static int frameCount => Engine.frameCount;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // Host side: what a Resources folder holds. A GameObject registered here becomes a prefab.
        public static void Register(string path, Object asset)
        {
            assets[path] = asset;
            if (asset is GameObject g)
                foreach (Transform t in g.transform.Tree())
                {
                    t.gameObject.isAsset = true;
                    Engine.objects.Remove(t.gameObject);
                }
        }
        public static Object Load(string path) => assets.TryGetValue(path, out Object o) ? o : null;
        public static Object Load(string path, Type type) => type.IsInstanceOfType(Load(path)) ? assets[path] : null;
        /// <summary>
        /// Includes inactive scene objects but not registered prefabs, which Register removed from
        /// the list. Unity's FindObjectsOfTypeAll also returns loaded assets such as prefabs.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object =>
            Engine.objects.Where(g => !g.destroyed).SelectMany(g => g.components.OfType<T>()).ToArray();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();

        // Host side: registers the code that builds the scene at this build index.
        public static void AddScene(int index, Action build) => scenes[index] = build;
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
    }
}
