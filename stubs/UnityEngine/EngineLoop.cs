// Stand-in only (no such class in Unity): the frame loop the host drives, and Time read from it.
//
// Host API:
//   EngineLoop.Step(dt)              one frame: async operations finish, Start (new behaviours), FixedUpdate,
//                                    Update, due Invokes, coroutines, LateUpdate, OnGUI, end-of-frame waits,
//                                    due Destroys, a pending scene load.
//   EngineLoop.Run(frames[, dt])     several frames; RunUntil(condition[, maxFrames, dt]) steps until true.
//   EngineLoop.Reset()               destroys every object (DontDestroyOnLoad ones too), drops coroutines,
//                                    invokes, registered scenes, loaded assets, log callbacks and the GUI's
//                                    record and input, and sets time and frame count to zero;
//                                    the switches below and Application/Screen settings stay as set.
//   EngineLoop.Prefab(build)         runs build with every GameObject it creates made a prefab asset (no Awake,
//                                    not found by Find), e.g. for a component's prefab field; Instantiate copies it.
//   EngineLoop.Focus(hasFocus)       sends OnApplicationFocus(hasFocus) and OnApplicationPause(!hasFocus).
//   EngineLoop.Build(action)         runs action (e.g. adding a scene's root objects) with Awake/OnEnable held
//                                    back until it returns, as a scene load does; SceneManager uses it.
//   EngineLoop.FillSerializedFields  scene references (default on): when a component of a project type (not
//                                    of the stand-in assembly) is added, each of its unset serialized fields
//                                    (public or [SerializeField], not [HideInInspector], not [NonSerialized])
//                                    of type GameObject or a Component type gets the scene object named after
//                                    the field (of that type, active or not, not a placeholder): first in the
//                                    component's own hierarchy, then, for project component types, anywhere in
//                                    the scene. Else a GameObject field gets a blank placeholder child object
//                                    named after the field; a Component field the live object of that type if it
//                                    is the only one (project types only, never the component itself, never a
//                                    placeholder, never inside a prefab asset), else a placeholder child carrying
//                                    that component (a Transform field gets the placeholder's transform; abstract
//                                    types and the component's own kind, a link to another like it, stay unset).
//                                    GetComponent<T>() on a placeholder adds T when missing. Against endless
//                                    recursion: components on placeholders of placeholders (depth 2) get no
//                                    references filled. Whatever the switch, unset serialized strings, arrays
//                                    and lists of project components become "" and empty, as Unity's
//                                    deserialization leaves them.
//   EngineLoop.RethrowExceptions     exceptions thrown by engine messages, invokes and coroutines are logged
//                                    through Debug.LogException (as Unity does); when set, they are rethrown.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static bool FillSerializedFields = true;
        public static bool RethrowExceptions;
        public static float DefaultDeltaTime = 1f / 30f;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> Invocations = new List<Invocation>();
        internal static readonly List<AsyncOperation> Operations = new List<AsyncOperation>();
        private static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        private static readonly List<Component> pending = new List<Component>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static int CreatingAssets;
        private static int building;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static bool InFrame { get; private set; }

        public static void Step() { Step(DefaultDeltaTime); }

        public static void Step(float dt)
        {
            frameCount++;
            // deltaTime is whatever the host passes, not measured frame time as in Unity.
            deltaTime = dt;
            time += dt;
            InFrame = true;
            try
            {
                foreach (var op in Operations.ToArray())
                    if (op.Poll()) { Operations.Remove(op); op.Finish(); }
                foreach (var b in Live())
                    if (!b.started) { b.started = true; Call(b, "Start", null, false); }
                // FixedUpdate runs exactly once per step whatever dt is, whereas Unity runs it
                // zero or more times per frame at its fixed timestep.
                foreach (var b in Live()) if (b.started) Call(b, "FixedUpdate", null, false);
                foreach (var b in Live()) if (b.started) Call(b, "Update", null, false);
                foreach (var i in Invocations.ToArray())
                {
                    if (i.at > time || !Invocations.Contains(i)) continue;
                    if (i.rate > 0) i.at += i.rate; else Invocations.Remove(i);
                    if (i.owner.destroyed) { Invocations.Remove(i); continue; }
                    var m = Find(i.owner.GetType(), i.methodName);
                    if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.methodName + " couldn't be called.");
                    else Invoke(i.owner, m, new object[m.GetParameters().Length]);
                }
                foreach (var c in Coroutines.ToArray()) if (Ready(c)) Advance(c);
                foreach (var b in Live()) if (b.started) Call(b, "LateUpdate", null, false);
                GUI.BeginPass();
                foreach (var b in Live()) if (b.started) Call(b, "OnGUI", null, false);
                GUI.EndPass();
                foreach (var c in Coroutines.ToArray()) if (!c.done && c.wait is WaitForEndOfFrame) Advance(c);
                foreach (var d in destroys.ToArray())
                    if (d.Value <= time) { destroys.Remove(d); Object.DestroyImmediate(d.Key); }
                SceneManagement.SceneManager.EndOfFrame();
                Input.EndOfFrame();
            }
            finally { InFrame = false; }
        }

        public static void Run(int frames) { Run(frames, DefaultDeltaTime); }

        public static void Run(int frames, float dt)
        {
            for (int i = 0; i < frames; i++) Step(dt);
        }

        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000) { return RunUntil(condition, maxFrames, DefaultDeltaTime); }

        public static bool RunUntil(Func<bool> condition, int maxFrames, float dt)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Step(dt);
            }
            return condition();
        }

        public static void Reset()
        {
            bool rethrow = RethrowExceptions;
            RethrowExceptions = false;
            foreach (var go in Objects.ToArray())
                if (!go.destroyed && go.transform.parent == null) go.DestroyNow();
            RethrowExceptions = rethrow;
            Objects.Clear();
            Behaviours.Clear();
            Coroutines.Clear();
            Invocations.Clear();
            Operations.Clear();
            destroys.Clear();
            pending.Clear();
            building = 0;
            time = deltaTime = 0;
            frameCount = 0;
            SceneManagement.SceneManager.Clear();
            Resources.ClearCache();
            Input.Clear();
            GUI.Clear();
            Application.ClearLogHandlers();
        }

        public static void Build(Action action)
        {
            building++;
            try { action(); }
            finally { building--; }
            if (building > 0) return;
            var added = pending.ToArray();
            pending.Clear();
            foreach (var c in added) if (!c.destroyed) Fill(c);
            foreach (var c in added)
                if (c is MonoBehaviour m && !m.destroyed && m.owner.activeInHierarchy) Wake(m);
        }

        public static GameObject Prefab(Func<GameObject> build)
        {
            CreatingAssets++;
            try { return build(); }
            finally { CreatingAssets--; }
        }

        public static void Focus(bool hasFocus)
        {
            foreach (var b in Behaviours.ToArray())
                if (!b.destroyed && b.awoken && b.owner.activeInHierarchy)
                {
                    Call(b, "OnApplicationFocus", hasFocus, true);
                    Call(b, "OnApplicationPause", !hasFocus, true);
                }
        }

        private static IEnumerable<MonoBehaviour> Live()
        {
            foreach (var b in Behaviours.ToArray())
                if (!b.destroyed && b.awoken && b.enabledValue && b.owner.activeInHierarchy) yield return b;
        }

        internal static void Register(GameObject go)
        {
            go.sceneName = SceneManagement.SceneManager.ActiveName;
            if (!go.isAsset) Objects.Add(go);
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour m) Behaviours.Add(m);
        }

        internal static void Unregister(GameObject go) { Objects.Remove(go); }

        internal static void Unregister(Component c)
        {
            if (!(c is MonoBehaviour m)) return;
            Behaviours.Remove(m);
            Coroutines.RemoveAll(co => co.owner == m && Finish(co));
            Invocations.RemoveAll(i => i.owner == m);
        }

        internal static void ScheduleDestroy(Object obj, float t) { destroys.Add(new KeyValuePair<Object, float>(obj, time + t)); }

        internal static void Added(Component c)
        {
            Register(c);
            if (building > 0) { pending.Add(c); return; }
            Fill(c);
            if (c is MonoBehaviour m && !m.destroyed && m.owner.activeInHierarchy) Wake(m);
        }

        internal static void Appear(GameObject go)
        {
            if (go.activeInHierarchy) ActiveChanged(go, true);
        }

        private static void Wake(MonoBehaviour m)
        {
            if (m.awoken) return;
            m.awoken = true;
            Call(m, "Awake", null, false);
            if (!m.destroyed && m.enabledValue && m.owner.activeInHierarchy) Call(m, "OnEnable", null, false);
        }

        internal static void Enabled(Behaviour b)
        {
            if (!(b is MonoBehaviour m) || pending.Contains(m)) return;
            if (!m.awoken) Wake(m);
            else Call(m, "OnEnable", null, false);
        }

        internal static void Disabled(Behaviour b)
        {
            if (b is MonoBehaviour m && m.awoken) Call(m, "OnDisable", null, false);
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (active)
            {
                foreach (var o in go.Tree(false).ToArray())
                    foreach (var c in o.components.ToArray())
                        if (c is MonoBehaviour m && !m.destroyed && !pending.Contains(m) && o.activeInHierarchy)
                        {
                            if (!m.awoken) Wake(m);
                            else if (m.enabledValue) Call(m, "OnEnable", null, false);
                        }
                return;
            }
            foreach (var o in WasActive(go).ToArray())
                foreach (var c in o.components.ToArray())
                    if (c is MonoBehaviour m && m.awoken && !m.destroyed)
                    {
                        if (m.enabledValue) Call(m, "OnDisable", null, false);
                        foreach (var co in Coroutines.Where(co => co.owner == m).ToArray()) Stop(co);
                    }
        }

        private static IEnumerable<GameObject> WasActive(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelfValue)
                    foreach (var o in WasActive(child.gameObject)) yield return o;
        }

        private static int Depth(GameObject go)
        {
            int depth = 0;
            for (var t = go.transform; t != null && t.gameObject.placeholder; t = t.parent) depth++;
            return depth;
        }

        private static void Fill(Component c)
        {
            var standIn = typeof(EngineLoop).Assembly;
            if (c.GetType().Assembly == standIn) return;
            bool refs = FillSerializedFields && Depth(c.owner) < 2;
            for (var type = c.GetType(); type != null && type.Assembly != standIn; type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))) continue;
                    var t = f.FieldType;
                    var value = f.GetValue(c);
                    if (value == null && t == typeof(string)) f.SetValue(c, "");
                    else if (value == null && t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                    else if (value == null && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
                    if (!refs || c.destroyed || f.IsDefined(typeof(HideInInspector), true)) continue;
                    bool isObject = t == typeof(GameObject);
                    if ((!isObject && !typeof(Component).IsAssignableFrom(t)) || (value as Object) != null) continue;
                    var named = Named(c, f.Name, t, isObject);
                    if (named != null) { f.SetValue(c, named); continue; }
                    if (!isObject && (t.IsAssignableFrom(c.GetType()) || c.GetType().IsAssignableFrom(t))) continue;
                    if (!isObject && t.Assembly != standIn && !c.owner.isAsset)
                    {
                        var live = Object.FindObjectsOfType(t).Where(o => o != c && !((Component)o).owner.placeholder).Take(2).ToArray();
                        if (live.Length == 1) { f.SetValue(c, live[0]); continue; }
                    }
                    if (t.IsAbstract) continue;
                    var holder = c.owner.isAsset ? Prefab(() => new GameObject(f.Name)) : new GameObject(f.Name);
                    holder.placeholder = true;
                    holder.transform.SetParentInternal(c.owner.transform, false);
                    f.SetValue(c, isObject ? holder : t == typeof(Transform) ? holder.transform : (object)holder.AddComponent(t));
                }
            }
        }

        private static object Named(Component c, string name, Type t, bool isObject)
        {
            Func<GameObject, object> pick = go => go.name != name || go.placeholder || go.destroyed ? null
                : isObject ? go : (object)go.components.FirstOrDefault(o => o != c && !o.destroyed && t.IsInstanceOfType(o));
            var found = c.owner.Tree(true).Select(pick).FirstOrDefault(o => o != null);
            if (found == null && !isObject && t.Assembly != typeof(EngineLoop).Assembly && !c.owner.isAsset)
                found = Objects.Where(go => !go.isAsset).Select(pick).FirstOrDefault(o => o != null);
            return found;
        }

        internal static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            lock (methods)
            {
                if (methods.TryGetValue(key, out var found)) return found;
                for (var t = type; t != null && found == null; t = t.BaseType)
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                        .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                methods[key] = found;
                return found;
            }
        }

        private static MethodInfo Overload(Type type, string name, Type argType)
        {
            for (var t = type; t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(argType)) return m;
            return null;
        }

        internal static bool Call(MonoBehaviour b, string name, object arg, bool hasArg)
        {
            var m = Find(b.GetType(), name);
            if (m == null) return false;
            if (arg != null && m.GetParameters().Length == 1 && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))
                m = Overload(b.GetType(), name, arg.GetType()) ?? m;
            var ps = m.GetParameters();
            object[] args = new object[0];
            if (ps.Length == 1)
            {
                var p = ps[0].ParameterType;
                args = new[] { arg != null || !p.IsValueType ? arg : Activator.CreateInstance(p) };
            }
            var result = Invoke(b, m, args);
            // Any message that returns an IEnumerator is started as a coroutine here, Awake and
            // Update included; Unity allows this only for some messages, such as Start.
            if (result is IEnumerator routine && !b.destroyed) StartCoroutine(b, routine, null);
            return true;
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            catch (ArgumentException e) { Report(e); }
            return null;
        }

        private static void Report(Exception e)
        {
            Debug.LogException(e);
            if (RethrowExceptions) ExceptionDispatchInfo.Capture(e).Throw();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.destroyed || !owner.owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            c.stack.Push(routine);
            Coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(Coroutine c)
        {
            Finish(c);
            Coroutines.Remove(c);
        }

        private static bool Finish(Coroutine c)
        {
            c.done = true;
            c.stack.Clear();
            return true;
        }

        private static bool Ready(Coroutine c)
        {
            if (c.done || c.frame >= frameCount || !Coroutines.Contains(c)) return false;
            switch (c.wait)
            {
                case WaitForEndOfFrame _: return false;
                case WaitForSeconds _: return time >= c.resumeAt;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                case WWW www: return www.isDone;
                default: return true;
            }
        }

        private static void Advance(Coroutine c)
        {
            while (!c.done && c.stack.Count > 0)
            {
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Stop(c);
                    Report(e);
                    return;
                }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = y;
                c.frame = frameCount;
                if (y is WaitForSeconds w) c.resumeAt = time + w.seconds;
                return;
            }
            Stop(c);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Inside FixedUpdate this still gives the step's dt, where Unity gives the fixed timestep.
        /// </summary>
        public static float deltaTime { get { return EngineLoop.deltaTime; } }
        public static float time { get { return EngineLoop.time; } }
        /// <summary>
        /// There is no time scale here, so this always equals time.
        /// </summary>
        public static float unscaledTime { get { return EngineLoop.time; } }
        /// <summary>
        /// The stopwatch starts when this class's statics are initialized, not when the program
        /// starts as in Unity.
        /// </summary>
        private static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
        public static int frameCount { get { return EngineLoop.frameCount; } }
    }
}
