// Stand-in for UnityEngine (Unity engine object model: MonoBehaviour messages, coroutines and Invoke).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }
    public class CustomYieldInstruction : YieldInstruction, IEnumerator
    {
        public virtual bool keepWaiting { get { return false; } }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal float resumeAt;
        internal bool endOfFrame;
        internal object waitingOn;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnableCalled;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        readonly List<(string name, float at, float repeat)> invokes = new List<(string, float, float)>();

        public bool useGUILayout { get; set; }

        public static void print(object message) { Debug.Log(message); }

        internal void OnBecameActive()
        {
            if (!awoken)
            {
                awoken = true;
                Messages.Invoke(this, "Awake");
                if (destroyed || !gameObjectRef.activeInHierarchy) return;
            }
            if (enabled && !onEnableCalled)
            {
                onEnableCalled = true;
                EngineLoop.Track(this);
                Messages.Invoke(this, "OnEnable");
            }
        }

        internal void OnBecameInactive()
        {
            StopAllCoroutines();
            if (onEnableCalled)
            {
                onEnableCalled = false;
                Messages.Invoke(this, "OnDisable");
            }
        }

        internal void OnEnabledChanged()
        {
            if (gameObjectRef == null || !gameObjectRef.activeInHierarchy || !gameObjectRef.registered) return;
            if (enabled) OnBecameActive();
            else if (onEnableCalled) { onEnableCalled = false; Messages.Invoke(this, "OnDisable"); }
        }

        internal override void DestroyComponent()
        {
            if (destroyed) return;
            if (onEnableCalled) { onEnableCalled = false; Messages.Invoke(this, "OnDisable"); }
            StopAllCoroutines();
            invokes.Clear();
            if (awoken) Messages.Invoke(this, "OnDestroy");
            base.DestroyComponent();
        }

        // Coroutines
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObjectRef.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this };
            c.stack.Push(routine);
            coroutines.Add(c);
            EngineLoop.Track(this);
            EngineLoop.Step(c);
            return c;
        }
        public Coroutine StartCoroutine(string methodName)
        {
            foreach (var m in Messages.Find(GetType(), methodName))
                if (m.GetParameters().Length == 0) return StartCoroutine((IEnumerator)m.Invoke(this, null));
            return null;
        }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            foreach (var m in Messages.Find(GetType(), methodName))
                if (m.GetParameters().Length == 1) return StartCoroutine((IEnumerator)m.Invoke(this, new[] { value }));
            return null;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.done = true; coroutines.Remove(routine); } }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.stack.Contains(routine)) StopCoroutine(c);
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines) c.done = true;
            coroutines.Clear();
        }

        // Invoke
        public void Invoke(string methodName, float time) { invokes.Add((methodName, Time.time + Math.Max(0f, time), -1f)); EngineLoop.Track(this); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { invokes.Add((methodName, Time.time + Math.Max(0f, time), repeatRate)); EngineLoop.Track(this); }
        public void CancelInvoke() { invokes.Clear(); }
        public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.name == methodName); }
        public bool IsInvoking() { return invokes.Count > 0; }
        public bool IsInvoking(string methodName) { return invokes.Exists(i => i.name == methodName); }

        internal void RunInvokes()
        {
            if (invokes.Count == 0 || !isActiveAndEnabled) return;
            foreach (var inv in invokes.ToArray())
            {
                if (inv.at > Time.time + 1e-4f || !invokes.Contains(inv)) continue;
                invokes.Remove(inv);
                if (inv.repeat > 0f) invokes.Add((inv.name, inv.at + inv.repeat, inv.repeat));
                Messages.Invoke(this, inv.name);
                if (destroyed) return;
            }
        }

        internal bool HasWork { get { return coroutines.Count > 0 || invokes.Count > 0; } }
    }
}
