// Stand-in for the Unity player loop (non-Unity driver): frames, simulated Time, destroy queue, scenes' roots.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Steps 1/30 s a frame with the simulated clocks, not with the wall clock as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get; internal set; }
    }

    public static class EngineLoop
    {
        /// <summary>
        /// Every frame lasts exactly this long; in Unity deltaTime follows the real time between
        /// frames.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static List<Action> posted = new List<Action>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeCall> invokes = new List<InvokeCall>();

        public static event Action OnFrame;
        public static event Action OnReset;

        public static bool QuitRequested { get; internal set; }

        // The last URL given to Application.OpenURL.
        public static string LastOpenedUrl { get; internal set; }

        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => roots.Remove(go);
        internal static void Register(MonoBehaviour mb) => behaviours.Add(mb);
        internal static void QueueStart(MonoBehaviour mb) { if (!pendingStart.Contains(mb)) pendingStart.Add(mb); }

        public static IEnumerable<GameObject> Roots() =>
            roots.Where(r => !r.destroyed)
                 .OrderBy(r => r.sceneHandle == SceneManager.DontDestroyScene ? 0 : 1)
                 .ThenBy(r => r.id)
                 .ToList();

        public static void Post(Action action) => posted.Add(action);

        public static void PressKey(KeyCode key) => Input.pendingKeys.Add(key);

        public static void PressMouse(Vector3 position)
        {
            Input.pendingMouse = true;
            Input.mousePosition = position;
        }

        public static void SetFocus(bool focus) => SendAll("OnApplicationFocus", focus);

        public static void Quit()
        {
            QuitRequested = true;
            SendAll("OnApplicationQuit");
        }

        static void SendAll(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.enabledSent) Messages.Send(mb, message, args);
        }

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 0.001));
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Frame()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += FrameTime;
            Time.realtimeSinceStartup += FrameTime;
            Input.BeginFrame();

            List<Action> actions = posted;
            posted = new List<Action>();
            foreach (Action a in actions) Safe(a);

            while (pendingStart.Count > 0)
            {
                List<MonoBehaviour> starts = pendingStart;
                pendingStart = new List<MonoBehaviour>();
                foreach (MonoBehaviour mb in starts)
                    if (!mb.destroyed && mb.enabledSent && !mb.started)
                    {
                        mb.started = true;
                        Messages.Send(mb, "Start");
                    }
            }

            // No FixedUpdate is sent: each frame gives only Update and LateUpdate.
            SendRunning("Update");

            foreach (InvokeCall call in invokes.ToArray())
            {
                if (call.cancelled || call.owner.destroyed || Time.time < call.at) continue;
                if (call.repeat > 0) call.at += call.repeat; else call.cancelled = true;
                var m = Messages.Find(call.owner.GetType(), call.method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + call.owner.GetType().Name + "." + call.method + " couldn't be called.");
                else Messages.Call(call.owner, m, Array.Empty<object>());
            }
            invokes.RemoveAll(i => i.cancelled || i.owner.destroyed);

            StepCoroutines(false);
            if (OnFrame != null) Safe(OnFrame);
            SendRunning("LateUpdate");
            StepCoroutines(true);

            Object[] doomed = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (Object o in doomed) DestroyNow(o);
            SceneManager.LoadPending();
            Input.EndFrame();
        }

        static void SendRunning(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.enabledSent && mb.started) Messages.Send(mb, message);
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.Ready(endOfFrame)) c.Run();
            coroutines.RemoveAll(c => c.done || Object.IsNull(c.owner));
        }

        static void Safe(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!Object.IsNull(obj) && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        // Destroys an object now: OnDisable and OnDestroy for its behaviours, then it reads as null.
        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                Transform t = go.transform;
                if (t._parent != null) t._parent._children.Remove(t);
                else roots.Remove(go);
                DestroyTree(go);
                return;
            }
            // A Transform takes its whole GameObject with it here; Unity refuses to destroy a
            // Transform and logs an error.
            if (obj is Transform) { DestroyNow(((Transform)obj).gameObject); return; }
            if (obj is Component c)
            {
                c.gameObject?.components.Remove(c);
                DestroyComponent(c);
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            foreach (Transform child in go.transform._children.ToArray()) DestroyTree(child.gameObject);
            go.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && !mb.destroyed)
            {
                mb.StopAllCoroutines();
                mb.CancelInvoke();
                if (mb.enabledSent)
                {
                    mb.enabledSent = false;
                    Messages.Send(mb, "OnDisable");
                }
                if (mb.awoken) Messages.Send(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        // Destroys every root of the given scene (with messages).
        internal static void DestroyScene(int handle)
        {
            foreach (GameObject r in roots.ToArray())
                if (r.sceneHandle == handle) DestroyNow(r);
        }

        public static void Reset()
        {
            foreach (GameObject r in roots) MarkDestroyed(r);
            foreach (MonoBehaviour mb in behaviours) mb.destroyed = true;
            roots.Clear();
            behaviours.Clear();
            pendingStart.Clear();
            destroyQueue.Clear();
            posted.Clear();
            coroutines.Clear();
            invokes.Clear();
            Time.time = Time.deltaTime = Time.unscaledTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            QuitRequested = false;
            LastOpenedUrl = null;
            Input.Clear();
            SceneManager.ResetScenes();
            Resources.ClearCache();
            PlayerPrefs.Reload();
            OnReset?.Invoke();
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform._children) MarkDestroyed(child.gameObject);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
        }
    }
}
