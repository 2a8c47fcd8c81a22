// Stand-in for UnityEngine (the Unity player's frame loop: one frame is a fixed 1/30 s of game time).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Game time always advances by exactly this 1/30 s per frame here. In Unity,
        /// Time.deltaTime follows the real time each frame took.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> tracked = new List<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> trackedSet = new HashSet<MonoBehaviour>();
        static readonly List<(float at, Action action)> delayed = new List<(float, Action)>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();

        /// Hooks for the plug-in stand-ins that run in the frame loop (MEC, tweens, network).
        public static event Action OnUpdate, OnLateUpdate, OnEndOfFrame, OnReset;
        /// Every exception a game script throws inside the loop; the host and tests may watch it.
        public static event Action<Exception> OnException;
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static int Frame { get; private set; }

        internal static void Register(GameObject go) { gameObjects.Add(go); }
        internal static void Unregister(GameObject go) { gameObjects.Remove(go); }
        internal static IEnumerable<GameObject> AllGameObjects() { return gameObjects.Where(g => !g.destroyed).ToArray(); }
        public static IEnumerable<GameObject> Roots() { return AllGameObjects().Where(g => g.transform.parent == null); }

        internal static void Track(MonoBehaviour mb) { if (trackedSet.Add(mb)) tracked.Add(mb); }
        internal static void Delay(float seconds, Action a) { delayed.Add((Time.time + seconds, a)); }

        public static void ReportException(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
            OnException?.Invoke(e);
        }

        static void Safe(Action a)
        {
            try { a(); }
            catch (Exception e) { ReportException(e is System.Reflection.TargetInvocationException t ? t.InnerException : e); }
        }

        /// Runs one frame of the player loop.
        public static void RunFrame()
        {
            Frame++;
            Time.Advance(FrameTime);
            foreach (var d in delayed.Where(d => d.at <= Time.time + 1e-4f).ToArray()) { delayed.Remove(d); Safe(d.action); }
            MonoBehaviour[] live = Live();
            foreach (MonoBehaviour mb in live)
                if (!mb.started && mb.isActiveAndEnabled && mb.onEnableCalled)
                {
                    mb.started = true;
                    Safe(() => Messages.Invoke(mb, "Start"));
                }
            SceneManagement.SceneManager.ProcessPending();
            Safe(Canvas.Layout);
            Physics.Step();
            foreach (MonoBehaviour mb in Live()) if (mb.started && mb.isActiveAndEnabled) Safe(() => Messages.Invoke(mb, "Update"));
            Safe(() => OnUpdate?.Invoke());
            foreach (MonoBehaviour mb in Live()) { mb.RunInvokes(); ResumeCoroutines(mb, false); }
            foreach (MonoBehaviour mb in Live()) if (mb.started && mb.isActiveAndEnabled) Safe(() => Messages.Invoke(mb, "LateUpdate"));
            Safe(() => OnLateUpdate?.Invoke());
            Safe(Renderer.Cull);
            foreach (MonoBehaviour mb in Live()) ResumeCoroutines(mb, true);
            Safe(() => OnEndOfFrame?.Invoke());
            FlushDestroy();
        }

        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) RunFrame();
        }

        /// The components of a type's own list that are still alive in the running scenes; the destroyed leave it.
        internal static T[] Live<T>(List<T> list) where T : Component
        {
            list.RemoveAll(c => c.destroyed);
            return list.Where(c => c.gameObject.registered).ToArray();
        }

        static MonoBehaviour[] Live()
        {
            tracked.RemoveAll(m => { if (m.destroyed) { trackedSet.Remove(m); return true; } return false; });
            return tracked.ToArray();
        }

        public static void FlushDestroy()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in list) if (!o.destroyed) Safe(o.DestroyNow);
            }
        }

        /// Sends a message to every live MonoBehaviour (OnApplicationPause, OnApplicationQuit ...).
        public static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in Live()) if (mb.isActiveAndEnabled) Safe(() => Messages.Invoke(mb, message, args));
        }

        static void ResumeCoroutines(MonoBehaviour mb, bool endOfFrame)
        {
            if (mb.coroutines.Count == 0) return;
            foreach (Coroutine c in mb.coroutines.ToArray())
            {
                if (c.done || c.endOfFrame != endOfFrame) continue;
                if (c.resumeAt > Time.time + 1e-4f) continue;
                if (c.waitingOn is Coroutine inner && !inner.done) continue;
                if (c.waitingOn is AsyncOperation op && !op.isDone) continue;
                if (c.waitingOn is IEnumerator custom && custom.MoveNext()) continue;
                Step(c);
                if (mb.destroyed) return;
            }
        }

        internal static void Step(Coroutine c)
        {
            c.waitingOn = null; c.resumeAt = 0; c.endOfFrame = false;
            while (!c.done && c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { ReportException(e); c.stack.Clear(); break; }
                if (c.done) return;
                if (!more) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                else if (y is WaitForEndOfFrame) c.endOfFrame = true;
                else if (y is CustomYieldInstruction cy) { if (!cy.keepWaiting) continue; c.waitingOn = cy; }
                else if (y is Coroutine || y is AsyncOperation) c.waitingOn = y;
                else if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                return;
            }
            c.done = true;
            c.owner?.coroutines.Remove(c);
        }

        /// Clears the whole world: used by the host at start and by tests between runs.
        public static void Reset()
        {
            foreach (GameObject go in gameObjects.ToArray()) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            gameObjects.Clear(); tracked.Clear(); trackedSet.Clear(); delayed.Clear(); pendingDestroy.Clear(); Exceptions.Clear();
            Frame = 0;
            Time.ResetClock();
            // A test's world starts from the same random sequence; the host seeds again at its start, as Unity at launch.
            Random.InitState(1);
            SceneManagement.SceneManager.Reset();
            Resources.Reset();
            PlayerPrefs.Forget();
            // The network is back, as at a launch; an earlier world may have turned it off.
            Application.NetworkReachable = true;
            lock (Debug.Lines) Debug.Lines.Clear();
            OnReset?.Invoke();
        }
    }
}
