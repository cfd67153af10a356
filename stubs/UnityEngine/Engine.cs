// Stand-in for the Unity engine: the player loop. Not a Unity type: the small driver API that the host and the tests
// use (step a frame, run for some seconds, set an input button, register a scene builder, build prefabs), and the
// message dispatch (Awake, OnEnable, Start, Update, coroutines, LateUpdate, triggers, OnGUI, deferred Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static List<GameObject> scene = new List<GameObject>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Queue<Action> posted = new Queue<Action>();
        static readonly Dictionary<int, Action> sceneBuilders = new Dictionary<int, Action>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messageCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static List<Component> deferredAwake;
        static int pendingLevel = -1;

        // Seconds of real time per frame (fixed, for deterministic runs).
        public static float frameTime = 1f / 60f;
        // While true, new GameObjects are prefabs: outside the scene, they get no messages until instantiated.
        public static bool AssetMode;
        // Every line that Debug writes goes here too (the host prints them, tests may collect them).
        public static event Action<string, LogType> Logged;

        public static void RegisterScene(int index, Action build) { sceneBuilders[index] = build; }

        // Builds a scene as Unity loads one: every object exists before the first Awake runs.
        public static void BuildScene(Action build)
        {
            deferredAwake = new List<Component>();
            try { build(); }
            finally
            {
                List<Component> list = deferredAwake;
                deferredAwake = null;
                foreach (Component c in list) Awaken(c);
            }
        }

        public static void Step()
        {
            Time.BeginFrame(frameTime);
            lock (posted) while (posted.Count > 0) Safe(posted.Dequeue());
            Input.BeginFrame();
            foreach (GameObject go in scene.ToArray())
                foreach (Component c in go.components.ToArray())
                    if (!c.started && c.awoken && Runs(c)) { c.started = true; Send(c, "Start"); }
            ForEachRunning("Update");
            RunCoroutines();
            ForEachRunning("LateUpdate");
            Physics.Step();
            GUI.BeginPass();
            ForEachRunning("OnGUI");
            ProcessDestroys();
            if (pendingLevel >= 0) DoLoadLevel();
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.CeilToInt(seconds / frameTime - 0.0001f);
            for (int i = 0; i < frames; i++) Step();
        }

        // Runs frames until the condition holds or the time runs out; tells whether it held.
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            for (float t = 0; t < maxSeconds; t += frameTime)
            {
                if (condition()) return true;
                Step();
            }
            return condition();
        }

        public static void SetButton(string name, bool down) { Input.SetButton(name, down); }

        // The next GUI.Button with this label or tooltip answers true; the TextField drawn n-th in a pass returns the text.
        public static void PressGUIButton(string label) { GUI.pressed.Add(label); }
        public static void TypeGUIText(int field, string text) { GUI.typed[field] = text; }
        // The labels and [buttons] the last GUI pass drew.
        public static string[] DrawnGUI() { return GUI.drawn.ToArray(); }

        public static void Post(Action action) { lock (posted) posted.Enqueue(action); }

        // Forgets every object, coroutine and setting of the frame loop (tests start each case from nothing).
        public static void Reset()
        {
            foreach (GameObject go in scene)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            scene = new List<GameObject>();
            coroutines = new List<Coroutine>();
            destroyQueue = new List<KeyValuePair<Object, float>>();
            lock (posted) posted.Clear();
            sceneBuilders.Clear();
            pendingLevel = -1;
            AssetMode = false;
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            Network.Reset();
            Application.Reset();
        }

        internal static IEnumerable<GameObject> SceneObjects() { return scene.Where(go => !go.destroyed); }
        internal static void Register(GameObject go) { scene.Add(go); }

        internal static void Log(string message, LogType type)
        {
            Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
            Logged?.Invoke(message, type);
        }

        // Sends a message to every script of every active object.
        internal static void Broadcast(string message, params object[] args)
        {
            foreach (GameObject go in scene.ToArray())
                if (go.Live)
                    foreach (Component c in go.components.ToArray()) Send(c, message, args);
        }

        static bool Runs(Component c) { return c.owner.Live && c.SelfEnabled && !c.destroyed; }

        static void ForEachRunning(string message)
        {
            foreach (GameObject go in scene.ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c.started && Runs(c)) Send(c, message);
        }

        // The most derived method of that name that takes the message's argument, or none.
        static MethodInfo Message(Type type, string name, int argCount)
        {
            if (!messageCache.TryGetValue(type, out var set)) messageCache[type] = set = new Dictionary<string, MethodInfo>();
            string key = name + argCount;
            if (set.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= argCount && !m.IsGenericMethod) { found = m; break; }
            return set[key] = found;
        }

        internal static void Send(Component c, string message, params object[] args)
        {
            if (!(c is MonoBehaviour)) return;
            MethodInfo m = Message(c.GetType(), message, args.Length);
            if (m == null) return;
            object[] callArgs = m.GetParameters().Length == args.Length ? args : new object[0];
            Invoke(c, m, callArgs);
        }

        // A method that returns an IEnumerator runs on as a coroutine.
        internal static void Invoke(Component c, MethodInfo m, object[] args)
        {
            object result = null;
            try { result = m.Invoke(c, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
            if (result is IEnumerator routine) ((MonoBehaviour)c).StartCoroutine(routine);
        }

        internal static void LogException(Exception e)
        {
            Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace, LogType.Exception);
            Application.Report(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
        }

        static void Safe(Action a)
        {
            try { a(); }
            catch (Exception e) { LogException(e); }
        }

        // Awake and OnEnable for a new component, or later when its object becomes active; once.
        internal static void Awaken(Component c)
        {
            if (c.awoken || c.destroyed || !c.owner.Live) return;
            if (deferredAwake != null) { deferredAwake.Add(c); return; }
            c.awoken = true;
            Send(c, "Awake");
            if (c.SelfEnabled && c.owner.Live && !c.destroyed) SetEnabled(c, true);
        }

        internal static void AwakeHierarchy(GameObject root)
        {
            if (root.isAsset) return;
            foreach (Component c in root.GetComponentsInChildren(typeof(Component), true)) Awaken(c);
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!c.awoken) Awaken(c);
                else if (c.SelfEnabled) SetEnabled(c, true);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) SetEnabled(c, false);
            foreach (Coroutine co in coroutines) if (co.owner.owner == go) co.done = true;
        }

        // OnEnable or OnDisable, when the component's state changes.
        internal static void SetEnabled(Component c, bool value)
        {
            if (value && !c.enabledSent) { c.enabledSent = true; Send(c, "OnEnable"); }
            else if (!value && c.enabledSent) { c.enabledSent = false; Send(c, "OnDisable"); }
        }

        // A coroutine runs at once up to its first yield, then once a frame after Update.
        internal static void StartCoroutine(Coroutine co)
        {
            if (!co.owner.owner.Live) { co.done = true; return; }
            coroutines.Add(co);
            Advance(co);
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (!more) { co.done = true; return; }
            object y = co.routine.Current;
            co.waitingFor = y;
            if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.owner.Live) { co.done = true; continue; }
                object w = co.waitingFor;
                if (w is WaitForSeconds && Time.time < co.resumeAt) continue;
                if (w is Coroutine inner && !inner.done) continue;
                Advance(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        internal static void StopCoroutines(Component c)
        {
            foreach (Coroutine co in coroutines) if (co.owner == c) co.done = true;
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void ProcessDestroys()
        {
            var due = destroyQueue.Where(p => p.Value <= Time.time).Select(p => p.Key).ToList();
            destroyQueue.RemoveAll(p => p.Value <= Time.time);
            foreach (Object obj in due)
            {
                if (obj.destroyed) continue;
                if (obj is GameObject go) DestroyObject(go);
                else if (obj is Component c) DestroyComponent(c);
                else obj.destroyed = true;
            }
            scene.RemoveAll(go => go.destroyed);
        }

        static void DestroyObject(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyObject(child.gameObject);
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            go.transform.SetParentRaw(null);
            go.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            SetEnabled(c, false);
            if (c.awoken) Send(c, "OnDestroy");
            StopCoroutines(c);
            if (!(c is Transform)) c.owner.components.Remove(c);
            c.destroyed = true;
        }

        internal static void LoadLevel(int index) { pendingLevel = index; }

        static void DoLoadLevel()
        {
            int index = pendingLevel;
            pendingLevel = -1;
            foreach (GameObject go in scene.ToArray())
                if (!go.destroyed && !go.transform.root.gameObject.keepOnLoad) DestroyObject(go);
            scene.RemoveAll(go => go.destroyed);
            Application.loadedLevel = index;
            Application.isLoadingLevel = false;
            if (sceneBuilders.TryGetValue(index, out Action build)) BuildScene(build);
            else Debug.LogError("Scene " + index + " couldn't be loaded: no builder registered");
            ProcessDestroys();
            foreach (GameObject go in scene.ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c.awoken && Runs(c)) Send(c, "OnLevelWasLoaded", index);
        }
    }
}
