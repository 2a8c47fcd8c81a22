// Stand-in for UnityEngine (the engine's own per-frame work for animators, animations, particles and audio).
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // Engine components that advance with game time; the frame loop steps them after the scripts' Update.
    internal interface IFrameTicked
    {
        void Tick(float deltaTime);
    }

    internal static class FrameTicker
    {
        static readonly List<Component> items = new List<Component>();

        static FrameTicker()
        {
            EngineLoop.OnUpdate += Step;
            EngineLoop.OnReset += () => items.Clear();
        }

        internal static void Add(Component c) { items.Add(c); }

        internal static bool Running(Component c)
        {
            GameObject go = c.gameObject;
            return go != null && go.registered && go.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
        }

        static void Step()
        {
            items.RemoveAll(c => c.destroyed);
            foreach (Component c in items.ToArray())
                if (!c.destroyed && Running(c)) ((IFrameTicked)c).Tick(Time.deltaTime);
        }
    }

    // Runtime state of one object that Instantiate does not carry over to the copy (Unity does not serialize it).
    internal static class RuntimeState<TOwner, TState> where TOwner : class where TState : class, new()
    {
        static readonly ConditionalWeakTable<TOwner, TState> table = new ConditionalWeakTable<TOwner, TState>();
        internal static TState Of(TOwner owner) { return table.GetValue(owner, _ => new TState()); }
    }
}
