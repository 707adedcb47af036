// Stand-in for the Unity engine's player loop: the scene's objects, Unity's message order, the
// frame loop with a fixed step (so runs repeat), Invoke, delayed Destroy and the calls that
// stand-ins of outside SDKs hand back on a later frame. The host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        /// <summary>Length of one frame in real (unscaled) seconds: 50 frames a second.</summary>
        public const float FrameTime = 0.02f;

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Component> others = new List<Component>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(float due, int frame, Action action)> later = new List<(float, int, Action)>();
        static readonly Queue<Action> input = new Queue<Action>();
        static readonly object laterLock = new object();
        static float fixedAccumulator;
        static bool quitting;

        /// <summary>Called once a frame after the scripts' Update (tweens of stand-ins hook here).</summary>
        public static event Action OnFrame;

        class InvokeEntry { public MonoBehaviour target; public string method; public float due; public float repeat; }

        /// <summary>Sets the folders the game reads and writes: the project root and the save folder.</summary>
        public static void Init(string dataPath, string persistentDataPath)
        {
            Application.dataPath = dataPath;
            Application.persistentDataPath = persistentDataPath;
            System.IO.Directory.CreateDirectory(persistentDataPath);
            PlayerPrefs.Load();
        }

        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }
        public static IEnumerable<GameObject> Roots() { return roots.ToArray(); }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            var result = new List<GameObject>();
            foreach (var r in roots.ToArray()) Walk(r.transform, result);
            return result;
        }
        static void Walk(Transform t, List<GameObject> result)
        {
            result.Add(t.m_GameObject);
            foreach (var c in t.children.ToArray()) Walk(c, result);
        }
        internal static IEnumerable<Component> AllComponents()
        {
            return behaviours.Cast<Component>().Concat(others).Where(c => !c.destroyed).ToArray();
        }

        /// <summary>The live engine components of a kind (cameras, bodies, colliders), without copying the scene's scripts.</summary>
        internal static IEnumerable<T> EngineComponents<T>() where T : Component
        {
            return others.OfType<T>().Where(c => !c.destroyed);
        }

        public static string PathOf(GameObject go)
        {
            var parts = new List<string>();
            for (Transform t = go.transform; t != null; t = t.m_Parent) parts.Add(t.m_GameObject.m_Name);
            parts.Reverse();
            return string.Join("/", parts);
        }

        /// <summary>The name shown for an active object: "Name[i]" when active siblings share its name.</summary>
        public static string ShownName(Transform t)
        {
            var siblings = t.m_Parent != null ? t.m_Parent.children : roots.Select(r => r.transform).ToList();
            var same = siblings.Where(s => s.m_GameObject.m_Name == t.m_GameObject.m_Name && s.m_GameObject.activeInHierarchy).ToList();
            return same.Count > 1 ? t.m_GameObject.m_Name + "[" + same.IndexOf(t) + "]" : t.m_GameObject.m_Name;
        }

        static string ShownPath(GameObject go)
        {
            var parts = new List<string>();
            for (Transform t = go.transform; t != null; t = t.m_Parent) parts.Add(ShownName(t));
            parts.Reverse();
            return string.Join("/", parts);
        }

        /// <summary>
        /// The active object at this path: the whole path from a scene root, or else the one whose
        /// path ends with it (the top-most when several do). "Name[i]" picks among active siblings
        /// of the same name, as the screen text shows them.
        /// </summary>
        public static GameObject FindByPath(string path)
        {
            path = path.Trim().Trim('/');
            GameObject suffix = null;
            foreach (var go in AllGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                string p = ShownPath(go);
                if (p == path) return go;
                if (suffix == null && p.EndsWith("/" + path)) suffix = go;
            }
            return suffix;
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb); else others.Add(c);
        }

        internal static void Wake(Component c)
        {
            if (c is Behaviour b && !b.destroyed)
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    if (b is MonoBehaviour mb) Messages.Call(mb, "Awake", null);
                }
                if (b.m_Enabled && !b.enableCalled && b.m_GameObject.activeInHierarchy) CallEnable(b);
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                Wake(c);
            }
            foreach (var ch in go.transform.children.ToArray())
                if (ch.m_GameObject.m_ActiveSelf && ch.m_GameObject.activeInHierarchy) Activate(ch.m_GameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b && b.enableCalled) CallDisable(b);
            foreach (var c in go.components) if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
            foreach (var ch in go.transform.children.ToArray())
                if (ch.m_GameObject.m_ActiveSelf) Deactivate(ch.m_GameObject);
        }

        internal static void CallEnable(Behaviour b)
        {
            b.enableCalled = true;
            if (b is MonoBehaviour mb) Messages.Call(mb, "OnEnable", null);
        }
        internal static void CallDisable(Behaviour b)
        {
            b.enableCalled = false;
            if (b is MonoBehaviour mb) Messages.Call(mb, "OnDisable", null);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                DestroyTree(go);
                var p = go.transform.m_Parent;
                if (p != null) p.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.enableCalled) CallDisable(b);
                DestroyComponent(c);
                c.m_GameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var ch in go.transform.children.ToArray()) DestroyTree(ch.m_GameObject);
            foreach (var c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
                CancelInvoke(mb, null);
                if (mb.awoken) Messages.Call(mb, "OnDestroy", null);
                behaviours.Remove(mb);
            }
            else others.Remove(c);
            c.destroyed = true;
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { target = mb, method = method, due = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(e => e.target == (object)mb && (method == null || e.method == method));
        }

        /// <summary>Runs an action on a later frame, after at least this many real seconds.</summary>
        public static void RunLater(Action action, float delaySeconds = 0f)
        {
            lock (laterLock) later.Add((Time.realtimeSinceStartup + delaySeconds, Time.frameCount, action));
        }

        /// <summary>What a native plug-in's UnitySendMessage does: a message to a named object, on a later frame.</summary>
        public static void SendMessageLater(string objectName, string method, string argument)
        {
            RunLater(() =>
            {
                var go = GameObject.Find(objectName);
                if (go == null) Debug.LogWarning("SendMessage: no object named " + objectName);
                else go.SendMessage(method, argument, SendMessageOptions.DontRequireReceiver);
            });
        }

        /// <summary>Queues player input; it reaches the game in the next frame, as the EventSystem hands it on.</summary>
        public static void QueueInput(Action action) { input.Enqueue(action); }

        /// <summary>Advances the game by one frame.</summary>
        public static void Step()
        {
            Time.frameCount++;
            // Every frame counts exactly 0.02 real seconds here, whatever the host's pace, and no
            // clock moves between Steps; Unity measures real frame times, and its
            // realtimeSinceStartup advances even within a frame.
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += FrameTime;
            Time.realtimeSinceStartup += FrameTime;

            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                // Only scripts already started get FixedUpdate, and Start runs after this loop, so
                // a new script misses FixedUpdate on its first frame; Unity calls Start before a
                // script's first FixedUpdate.
                foreach (var mb in Live()) if (mb.started) Messages.Call(mb, "FixedUpdate", null);
                Physics2D.Simulate(Time.fixedDeltaTime);
            }

            Input.BeginFrame();
            foreach (var mb in Live())
            {
                if (mb.started || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                Messages.Call(mb, "Start", null);
            }
            while (input.Count > 0)
            {
                try { input.Dequeue()(); } catch (Exception e) { Debug.LogException(e); }
            }
            RunDueLater();
            foreach (var mb in Live()) if (mb.started && mb.isActiveAndEnabled) Messages.Call(mb, "Update", null);
            RunInvokes();
            Coroutines.Resume(Coroutines.Phase.Update);
            try { OnFrame?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
            foreach (var mb in Live()) if (mb.started && mb.isActiveAndEnabled) Messages.Call(mb, "LateUpdate", null);
            Coroutines.Resume(Coroutines.Phase.EndOfFrame);
            RunDestroys();
            Input.EndFrame();
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.isActiveAndEnabled) yield return mb;
        }

        static void RunDueLater()
        {
            List<Action> due;
            lock (laterLock)
            {
                Func<(float due, int frame, Action action), bool> ready = k => k.due <= Time.realtimeSinceStartup && k.frame < Time.frameCount;
                due = later.Where(ready).Select(k => k.action).ToList();
                later.RemoveAll(k => ready(k));
            }
            foreach (var a in due)
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void RunInvokes()
        {
            foreach (var e in invokes.ToArray())
            {
                if (e.due > Time.time || !invokes.Contains(e)) continue;
                if (e.target.destroyed) { invokes.Remove(e); continue; }
                if (e.repeat > 0) e.due += e.repeat; else invokes.Remove(e);
                if (!Messages.Call(e.target, e.method, null))
                    Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
            }
        }

        static void RunDestroys()
        {
            foreach (var d in destroyQueue.ToArray())
            {
                if (d.Value > Time.time) continue;
                destroyQueue.Remove(d);
                if (!d.Key.destroyed) DestroyNow(d.Key);
            }
        }

        /// <summary>Advances the game by this many real seconds.</summary>
        public static void Advance(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>The app going to the background and back: OnApplicationPause(bool).</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.isActiveAndEnabled) Messages.Call(mb, "OnApplicationPause", new object[] { paused });
            if (paused) PlayerPrefs.Save();
        }

        /// <summary>Quitting the app: OnApplicationQuit on every script, then the saved prefs are written.</summary>
        public static void Quit()
        {
            if (quitting) return;
            quitting = true;
            // Only OnApplicationQuit is sent here and the scene stays loaded; Unity then tears the
            // scene down, so OnDisable and OnDestroy follow on the quitting scripts.
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.isActiveAndEnabled) Messages.Call(mb, "OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        public static bool QuitRequested { get; set; }
    }

    /// <summary>Calls a script's message method by name, as Unity does, logging what it throws.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            var key = (type, name);
            if (cache.TryGetValue(key, out var m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            cache[key] = m;
            return m;
        }

        /// <summary>Returns false when the script has no such method.</summary>
        internal static bool Call(MonoBehaviour target, string name, object[] args)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] callArgs = ps.Length == 0 ? null : new[] { args != null && args.Length > 0 ? args[0] : null };
            if (ps.Length == 1 && callArgs[0] != null && !ps[0].ParameterType.IsInstanceOfType(callArgs[0]))
            {
                try { callArgs[0] = Convert.ChangeType(callArgs[0], ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture); }
                catch { Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name); return true; }
            }
            try
            {
                object result = m.Invoke(target, callArgs);
                // Any message returning IEnumerator starts a coroutine here, Update, LateUpdate
                // and FixedUpdate included; Unity refuses those three as coroutines and logs an
                // error.
                if (result is IEnumerator e) target.StartCoroutine(e);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }
    }
}
