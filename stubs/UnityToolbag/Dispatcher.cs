// Stand-in for UnityToolbag (Dispatcher: runs actions on the frame loop's thread).
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace UnityToolbag
{
    public static class Dispatcher
    {
        static readonly object gate = new object();
        static readonly Queue<Action> queue = new Queue<Action>();
        static Thread loopThread;
        static int generation;

        static Dispatcher()
        {
            EngineLoop.OnUpdate += Run;
            EngineLoop.OnReset += () => { lock (gate) { queue.Clear(); generation++; Monitor.PulseAll(gate); } };
        }

        /// Runs the action on the loop's thread; from another thread it waits until the next frame has run it.
        public static void Invoke(Action action)
        {
            if (action == null) return;
            if (Thread.CurrentThread == loopThread) { action(); return; }
            bool done = false;
            lock (gate)
            {
                queue.Enqueue(() => { try { action(); } finally { lock (gate) { done = true; Monitor.PulseAll(gate); } } });
                // Before the loop has run a frame its thread is unknown: the action is only queued.
                if (loopThread == null) return;
                // A loop that has stopped (host quit, test over) must not hold the caller forever.
                int gen = generation;
                DateTime giveUp = DateTime.UtcNow.AddSeconds(10);
                while (!done && gen == generation && DateTime.UtcNow < giveUp) Monitor.Wait(gate, 100);
            }
        }

        /// Queues the action for the next frame and returns at once.
        public static void InvokeAsync(Action action)
        {
            if (action == null) return;
            lock (gate) queue.Enqueue(action);
        }

        static void Run()
        {
            loopThread = Thread.CurrentThread;
            Action[] batch;
            lock (gate) { batch = queue.ToArray(); queue.Clear(); }
            foreach (Action a in batch)
            {
                try { a(); }
                catch (Exception e) { EngineLoop.ReportException(e); }
            }
        }
    }
}
