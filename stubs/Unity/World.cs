// Stand-in for the Unity engine, so that the project's scripts run outside Unity:
// the world, its frame loop and the messages Unity sends, and the host-only calls (Host)
// with which the example and the tests play Unity's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    /// <summary>Host-only calls: what Unity's player loop, scene loading and input system do.</summary>
    public static class Host
    {
        public static void Frame() => World.Frame();
        public static void Run(float seconds) { for (int i = (int)Math.Round(seconds / 0.02f); i > 0; i--) World.Frame(); }
        public static void RegisterScene(string name, Action build) => World.scenes[name] = build;
        public static void PressKey(KeyCode key) => Input.pending.Add(key);

        public static GameObject MakePrefab(GameObject go)
        {
            go.isPrefab = true;
            go.active = true;
            return go;
        }

        public static void Clear()
        {
            foreach (var g in World.objects.Where(g => g.transform.parent == null).ToArray()) World.DestroyNow(g);
            World.objects.Clear();
            World.coroutines.Clear();
            World.invokes.Clear();
            World.pendingDestroys.Clear();
            World.time = World.realtime = World.fixedTime = 0;
            World.pendingScene = null;
            Time.timeScale = 1f;
            Physics2D.pairs.Clear();
            Physics2D.contacts.Clear();
            // Random is reseeded with 0 on every clear, so runs repeat the same sequence. Unity
            // seeds its generator differently on each run.
            Random.generator = new System.Random(0);
            RenderTexture.active = null;
        }
    }

    internal static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static readonly List<(Object obj, double at)> pendingDestroys = new List<(Object, double)>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static double time, realtime, fixedTime;
        internal static int frameCount;
        internal static bool inFrame, inFixedUpdate;
        internal static string sceneName = "", pendingScene;

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Frame()
        {
            inFrame = true;
            frameCount++;
            Input.down = new HashSet<KeyCode>(Input.pending);
            Input.pending.Clear();
            // Every frame advances game time by a fixed 0.02 seconds times Time.timeScale, and
            // real time by 0.02. In Unity, the frame length follows the actual wall-clock time
            // between frames.
            time += 0.02 * Time.timeScale;
            realtime += 0.02;
            RunStarts();
            while (fixedTime + 0.02 <= time + 1e-7)
            {
                fixedTime += 0.02;
                inFixedUpdate = true;
                Broadcast("FixedUpdate");
                inFixedUpdate = false;
                Physics2D.Step(0.02f);
            }
            RunStarts();
            Broadcast("Update");
            foreach (var a in Live<Animator>()) a.Advance(Time.deltaTime);
            StepCoroutines();
            foreach (var inv in invokes.Where(i => i.at <= time + 1e-7).ToList())
            {
                invokes.Remove(inv);
                if (inv.owner.owner.IsLive) Call(inv.owner, inv.method);
            }
            Broadcast("LateUpdate");
            foreach (var d in pendingDestroys.Where(d => d.at <= time + 1e-7).ToList())
            {
                pendingDestroys.Remove(d);
                DestroyNow(d.obj);
            }
            inFrame = false;
            Input.down.Clear();
            if (pendingScene != null) LoadScene(pendingScene);
        }

        internal static IEnumerable<T> Live<T>() => objects.Where(g => g.IsLive).SelectMany(g => g.components).OfType<T>().ToList();

        static void RunStarts()
        {
            foreach (var b in Live<MonoBehaviour>())
                if (b.awoken && !b.started && b.enabled && !b.destroyed) { b.started = true; Call(b, "Start"); }
        }

        static void Broadcast(string message)
        {
            foreach (var b in Live<MonoBehaviour>())
                if (b.started && b.enabled && !b.destroyed && b.owner.IsLive) Call(b, message);
        }

        internal static void Call(Component target, string message, object arg = null)
        {
            var type = target.GetType();
            if (!methods.TryGetValue((type, message), out var m))
            {
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= 1);
                methods[(type, message)] = m;
            }
            if (m == null) return;
            try
            {
                var result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        static void Report(Exception e)
        {
            var at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Console.WriteLine("[Error] " + e.GetType().Name + ": " + e.Message + " " + at);
        }

        // ---- 生命周期 ----

        internal static void InitSerialized(Component c)
        {
            if (!(c is MonoBehaviour)) return;
            foreach (var f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(c, "");
                else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsClass && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                         && t.IsSerializable && t.GetConstructor(Type.EmptyTypes) != null)
                    f.SetValue(c, Activator.CreateInstance(t));
            }
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic && !f.IsNotSerialized || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly)
                        yield return f;
        }

        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour) Call(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !b.destroyed && c.owner.IsLive) Call(c, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (var g in go.Subtree(true).ToList())
                foreach (var c in g.components.ToList()) if (g.IsLive) Wake(c);
        }

        internal static void Deactivate(GameObject go)
        {
            Physics2D.EndContacts(go);
            foreach (var g in go.Subtree(true).ToList())
                foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
                    if (b.awoken && b.enabled) Call(b, "OnDisable");
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            pendingDestroys.Add((obj, time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                bool live = go.IsLive;
                foreach (var g in go.Subtree(false).ToList())
                {
                    foreach (var c in g.components.ToList()) DestroyComponent(c, live && g.IsLive);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c, c.owner.IsLive);
                c.owner.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool live)
        {
            if (c is MonoBehaviour b && b.awoken)
            {
                if (live && b.enabled) Call(b, "OnDisable");
                Call(b, "OnDestroy");
            }
            c.destroyed = true;
        }

        // ---- 协程 ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            try
            {
                if (co.done || !co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e) { co.done = true; Report(e); return; }
            co.frame = frameCount;
            co.wait = co.routine.Current;
            if (co.wait is WaitForSeconds w) co.until = time + w.seconds;
            else if (co.wait is WaitForSecondsRealtime r) co.until = realtime + r.seconds;
        }

        static void StepCoroutines()
        {
            foreach (var co in coroutines.ToList())
            {
                if (!co.done && !co.owner.owner.IsLive) co.done = true;
                if (co.done) { coroutines.Remove(co); continue; }
                bool ready = co.wait switch
                {
                    WaitForSeconds _ => time + 1e-7 >= co.until,
                    WaitForSecondsRealtime _ => realtime + 1e-7 >= co.until,
                    WaitUntil u => u.predicate(),
                    Coroutine c => c.done,
                    _ => true
                };
                if (ready && co.frame != frameCount) Step(co);
            }
        }

        // ---- 场景 ----

        internal static void LoadScene(string name)
        {
            if (inFrame) { pendingScene = name; return; }
            pendingScene = null;
            foreach (var g in objects.Where(g => g.transform.parent == null && !g.kept && !g.isPrefab).ToList()) DestroyNow(g);
            sceneName = name;
            // A scene name that was never registered through Host.RegisterScene throws a
            // KeyNotFoundException here. Unity instead logs an error and loads nothing.
            scenes[name]();
            SceneManager.sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
        }

        // ---- Instantiate ----

        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            var source = (original as Component)?.gameObject ?? original as GameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            if (copy.IsLive) Activate(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.owner = copy;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (var child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engine = from.GetType().Assembly == typeof(World).Assembly;
            for (var t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engine && !((f.IsPublic && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField)))) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                // A UnityEvent field on a clone becomes a new, empty event, so its listeners are
                // lost. Unity's Instantiate copies the serialized persistent listeners.
                case UnityEvent _: return new UnityEvent();
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Remap(a.GetValue(i), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(Remap(item, map));
                    return copy;
                default: return value;
            }
        }
    }
}
