// Stand-in for UnityEngine (Unity engine object model: MonoBehaviour messages, coroutines and Invoke).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }
    public class CustomYieldInstruction : YieldInstruction, IEnumerator
    {
        /// <summary>
        /// Unity declares keepWaiting abstract, so every subclass must supply it; here it defaults
        /// to false, and a subclass that does not override it finishes on its first MoveNext.
        /// </summary>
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
    public sealed class WaitForEndOfFrame : YieldInstruction { }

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
    }
}
