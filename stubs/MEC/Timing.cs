// Stand-in for MEC (More Effective Coroutines).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    /// Runs IEnumerator<float> coroutines in the engine's frame loop. A coroutine yields the game
    /// time (Time.time) at which it wants its next step; a value already reached, such as 0,
    /// waits one frame. Coroutines are not tied to any object: they run on while their object is
    /// inactive, and end when they finish, are killed, or the engine is reset.
    public static class Timing
    {
        /// MEC's value for "resume on the next frame".
        public const float WaitForOneFrame = float.NegativeInfinity;

        sealed class Process
        {
            public IEnumerator<float> Routine;
            public CoroutineHandle Handle;
            public bool Late;
            public float ResumeAt;
            public int LastFrame;
            public bool Done;
        }

        static readonly List<Process> processes = new List<Process>();
        static int nextId;

        static Timing()
        {
            EngineLoop.OnUpdate += () => Tick(false);
            EngineLoop.OnLateUpdate += () => Tick(true);
            EngineLoop.OnReset += () => { foreach (Process p in processes) p.Done = true; processes.Clear(); };
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine)
        {
            return RunCoroutine(coroutine, Segment.Update);
        }

        /// Runs the coroutine's first step at once, then one step a frame in its segment once
        /// the time it yielded is reached.
        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, Segment segment)
        {
            if (coroutine == null) return new CoroutineHandle();
            var p = new Process { Routine = coroutine, Handle = new CoroutineHandle(++nextId), Late = segment == Segment.LateUpdate };
            processes.Add(p);
            Step(p);
            return p.Handle;
        }

        /// Ends the coroutine before its next step. Returns how many were killed (0 or 1).
        public static int KillCoroutines(CoroutineHandle handle)
        {
            Process p = processes.Find(x => x.Handle == handle);
            if (p == null) return 0;
            End(p);
            return 1;
        }

        /// The time at which `yield return Timing.WaitForSeconds(t)` resumes: now plus t.
        public static float WaitForSeconds(float waitTime)
        {
            if (float.IsNaN(waitTime)) waitTime = 0f;
            return Time.time + waitTime;
        }

        static void Tick(bool late)
        {
            float now = Time.time;
            foreach (Process p in processes.ToArray())
            {
                if (p.Done || p.Late != late || p.LastFrame == EngineLoop.Frame || p.ResumeAt > now + 1e-4f) continue;
                Step(p);
            }
        }

        static void Step(Process p)
        {
            p.LastFrame = EngineLoop.Frame;
            bool more;
            try
            {
                more = p.Routine.MoveNext();
            }
            catch (Exception e)
            {
                // As MEC does: the exception is logged and the coroutine ends.
                EngineLoop.Exceptions.Add(e);
                Debug.LogException(e);
                more = false;
            }
            if (p.Done) return;
            if (!more) { End(p); return; }
            float next = p.Routine.Current;
            p.ResumeAt = float.IsNaN(next) ? float.NegativeInfinity : next;
        }

        static void End(Process p)
        {
            p.Done = true;
            processes.Remove(p);
        }
    }
}
