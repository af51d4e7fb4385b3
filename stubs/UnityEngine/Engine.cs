// Stand-in for the Unity engine's player loop, scenes, coroutines, time and log, written for this project
// from how its scripts call them; not Unity's code. Engine is the host's handle: the example registers
// scenes and prefabs with it and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Stack<List<MonoBehaviour>> holds = new Stack<List<MonoBehaviour>>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<(Object target, float time)> delayedDestroy = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static float fixedAccumulator;
        static int pendingLoad = -1;
        static AsyncOperation pendingOperation;

        internal static bool BuildingAsset;
        internal static int ActiveScene = -1;
        public static bool QuitRequested { get; internal set; }
        public static string SceneName(int index) => scenes.TryGetValue(index, out var s) ? s.name : null;
        public static int SceneIndex(string name) => scenes.FirstOrDefault(s => s.Value.name == name).Key is int i && scenes.ContainsKey(i) && scenes[i].name == name ? i : -1;

        // ---- the host's part ----
        public static void AddScene(int index, string name, Action build) => scenes[index] = (name, build);

        /// <summary>Builds a prefab or asset: objects made inside are not in any scene and do not wake.</summary>
        public static T Asset<T>(string path, Func<T> build) where T : Object
        {
            bool was = BuildingAsset;
            BuildingAsset = true;
            try
            {
                T asset = build();
                if (path != null) assets[path] = asset;
                return asset;
            }
            finally { BuildingAsset = was; }
        }
        internal static Object LoadAsset(string path) => assets.TryGetValue(path, out Object o) ? o : null;

        /// <summary>Forgets every object, scene state and clock, for a fresh start (tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) if (go.transform.parent is null) DestroyNow(go);
            objects.Clear(); pendingDestroy.Clear(); delayedDestroy.Clear(); holds.Clear();
            Coroutines.Clear();
            SceneManager.ClearHandlers();
            Input.Reset();
            Time.Reset();
            fixedAccumulator = 0; pendingLoad = -1; pendingOperation = null; ActiveScene = -1; QuitRequested = false;
            DG.Tweening.DOTween.KillAll();
        }

        public static void Start(int index) => LoadNow(index);

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++) Frame();
        }

        public static void Seconds(float seconds) => Frames(Mathf.CeilToInt(seconds / FrameTime - 0.001f));

        public static void Frame()
        {
            Time.BeginFrame(FrameTime);
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                // Physics is stepped here before FixedUpdate is sent; Unity sends FixedUpdate
                // first and then runs the physics step.
                Physics2D.Step(Time.fixedDeltaTime);
                foreach (MonoBehaviour mb in Running()) Send(mb, "FixedUpdate");
                Time.inFixedStep = false;
            }
            // Start comes after the fixed steps, and Running() only takes started scripts, so a
            // new script gets its first FixedUpdate on the next frame. Unity calls Start before a
            // script's first FixedUpdate.
            foreach (MonoBehaviour mb in Live<MonoBehaviour>().ToList())
                if (!mb.started && mb.awakeDone && mb.enabled && mb.gameObject.Live && !mb.destroyed)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            // No LateUpdate pass follows Update in this frame, unlike Unity, which sends
            // LateUpdate after Update and the yield-null and WaitForSeconds coroutines.
            foreach (MonoBehaviour mb in Running()) Send(mb, "Update");
            Coroutines.Step(false);
            DG.Tweening.DOTween.Step(Time.deltaTime, Time.unscaledDeltaTime);
            Animator.StepAll(Time.deltaTime);
            AI.NavMeshAgent.StepAll(Time.deltaTime);

            foreach (var d in delayedDestroy.ToList())
                if (d.time <= Time.time) { delayedDestroy.Remove(d); pendingDestroy.Add(d.target); }
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (!o.destroyed) DestroyNow(o);
            }
            Coroutines.Step(true);
            Input.EndFrame();
            if (pendingLoad >= 0)
            {
                int index = pendingLoad;
                AsyncOperation op = pendingOperation;
                pendingLoad = -1; pendingOperation = null;
                LoadNow(index, op);
            }
        }

        static IEnumerable<MonoBehaviour> Running() =>
            Live<MonoBehaviour>().Where(m => m.started && m.enabled).ToList().Where(m => !m.destroyed && m.enabled && m.gameObject.Live);

        // ---- objects ----
        internal static void Register(GameObject go) => objects.Add(go);

        /// <summary>Components of type T on active scene objects, in creation order.</summary>
        internal static IEnumerable<T> Live<T>()
        {
            for (int i = 0; i < objects.Count; i++)
            {
                GameObject go = objects[i];
                if (!go.Live) continue;
                for (int j = 0; j < go.components.Count; j++)
                    if (go.components[j] is T t && !go.components[j].destroyed) yield return t;
            }
        }

        internal static IEnumerable<T> Find<T>() where T : Object => Live<T>();

        internal static void Hold() => holds.Push(new List<MonoBehaviour>());
        internal static void Release()
        {
            foreach (MonoBehaviour mb in holds.Pop()) Awake(mb);
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb && c.gameObject.Live) Awake(mb);
        }

        internal static void WakeTree(GameObject go)
        {
            if (!go.Live) return;
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour mb) Awake(mb);
            foreach (Transform child in go.transform) WakeTree(child.gameObject);
        }

        static void Awake(MonoBehaviour mb)
        {
            if (holds.Count > 0) { holds.Peek().Add(mb); return; }
            if (mb.awakeDone || mb.destroyed || !mb.gameObject.Live) return;
            mb.awakeDone = true;
            // This sends Awake alone; Unity follows Awake with OnEnable for an enabled script.
            Send(mb, "Awake");
        }

        internal static void StopTreeCoroutines(GameObject go)
        {
            foreach (Component c in go.components)
                if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
            foreach (Transform child in go.transform) StopTreeCoroutines(child.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t > 0) delayedDestroy.Add((obj, Time.time + t));
            else if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                Physics2D.Leave(go);
                foreach (Component c in go.components.ToList()) DestroyComponent(c);
                go.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
                if (mb.awakeDone) Send(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        /// <summary>Calls a script's message by name, whatever its access; an exception is logged and the loop goes on.</summary>
        public static bool Send(object target, string method, params object[] args)
        {
            Type type = target.GetType();
            var key = (type, method, args.Length);
            if (!methods.TryGetValue(key, out MethodInfo info))
            {
                for (Type t = type; t != null && info == null; t = t.BaseType)
                    info = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
                methods[key] = info;
            }
            if (info == null) return false;
            try
            {
                object result = info.Invoke(target, args);
                // Any message that returns IEnumerator is started as a coroutine here, Update
                // included. Unity accepts this for Start but reports an error for an Update
                // written as a coroutine.
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        // ---- scenes ----
        internal static void RequestLoad(int index, AsyncOperation op)
        {
            if (!scenes.ContainsKey(index)) { Debug.LogError("Scene with build index " + index + " couldn't be loaded"); return; }
            pendingLoad = index;
            pendingOperation = op;
        }

        static void LoadNow(int index, AsyncOperation op = null)
        {
            foreach (GameObject go in objects.ToList())
                if (!go.destroyed && !go.isAsset && go.transform.parent is null && !go.kept) DestroyNow(go);
            ActiveScene = index;
            Hold();
            try { scenes[index].build(); }
            finally { Release(); }
            op?.Finish();
            SceneManager.RaiseLoaded(SceneManager.GetActiveScene());
        }
    }

    public static class Time
    {
        public static float deltaTime => inFixedStep ? fixedDeltaTime * (timeScale > 0 ? 1 : 0) : frameDelta;
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// This is the frame clock even while FixedUpdate runs; inside FixedUpdate, Unity's
        /// Time.time gives Time.fixedTime instead.
        /// </summary>
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        internal static bool inFixedStep;
        static float frameDelta;

        internal static void BeginFrame(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            frameDelta = dt * timeScale;
            time += frameDelta;
        }
        internal static void Reset()
        {
            unscaledDeltaTime = frameDelta = time = unscaledTime = 0;
            timeScale = 1;
        }
    }

    public static class Debug
    {
        public static event Action<string> Logged;
        static void Write(string kind, object message)
        {
            string line = kind + message;
            Console.WriteLine(line);
            Logged?.Invoke(line);
        }
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) => this.seconds = seconds; }
    public class WaitForSecondsRealtime : YieldInstruction { internal readonly float seconds; public WaitForSecondsRealtime(float time) => seconds = time; }
    public class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        /// <summary>
        /// This reads 0.9 from the moment the load is requested until Finish runs at the end of the
        /// frame, then 1. Unity's progress climbs from 0 toward 0.9 while the scene loads.
        /// </summary>
        public float progress => isDone ? 1 : 0.9f;
        internal void Finish()
        {
            isDone = true;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float until;
        internal bool done;
    }

    /// <summary>Runs coroutines: each step resumes a routine whose wait is over, nested routines first.</summary>
    static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static void Clear() => running.Clear();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy || owner.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            running.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(Coroutine co)
        {
            if (co == null) return;
            co.done = true;
            running.Remove(co);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in running.Where(c => c.owner == owner && c.root == routine).ToList()) Stop(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in running.Where(c => ReferenceEquals(c.owner, owner)).ToList()) Stop(co);
        }

        internal static void Step(bool endOfFrame)
        {
            foreach (Coroutine co in running.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Stop(co); continue; }
                if (Ready(co, endOfFrame)) Advance(co);
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            switch (co.waitingOn)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= co.until - 1e-5f;
                case WaitForSecondsRealtime _: return !endOfFrame && Time.unscaledTime >= co.until - 1e-5f;
                case Coroutine inner: return !endOfFrame && inner.done;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                default: return !endOfFrame;
            }
        }

        static void Advance(Coroutine co)
        {
            while (!co.done && co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop(co);
                    return;
                }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                object current = top.Current;
                if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitingOn = current;
                if (current is WaitForSeconds ws) co.until = Time.time + ws.seconds;
                if (current is WaitForSecondsRealtime wr) co.until = Time.unscaledTime + wr.seconds;
                return;
            }
            co.done = true;
            running.Remove(co);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        internal static void ClearHandlers() => sceneLoaded = null;
        // As in Unity, an exception in a handler is logged and ends this call of the handlers.
        internal static void RaiseLoaded(Scene scene)
        {
            try { sceneLoaded?.Invoke(scene, LoadSceneMode.Single); }
            catch (Exception e) { Debug.LogException(e); }
        }
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.ActiveScene, name = Engine.SceneName(Engine.ActiveScene) };
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex, null);
        public static void LoadScene(string sceneName) => Engine.RequestLoad(Engine.SceneIndex(sceneName), null);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation();
            Engine.RequestLoad(sceneBuildIndex, op);
            return op;
        }
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(Engine.SceneIndex(sceneName));
    }
}
