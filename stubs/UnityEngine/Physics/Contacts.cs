// Stand-in for UnityEngine (trigger and collision messages from overlapping collider bounds, once a frame).
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Physics
    {
        // Pairs whose boxes overlapped at the last step, and whether the pair is a trigger pair.
        static readonly Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

        static Physics() { EngineLoop.OnReset += () => touching.Clear(); }

        // Unity's rule: a pair reports only if one side is on (or under) a Rigidbody or CharacterController.
        static bool Moves(Collider c) { return c.GetComponentInParent<Rigidbody>() != null || c.GetComponentInParent<CharacterController>() != null; }

        static void StepContacts(List<Collider> live)
        {
            int n = live.Count;
            var bounds = new Bounds[n];
            var bodies = new Rigidbody[n];
            var moves = new bool[n];
            for (int i = 0; i < n; i++) { bounds[i] = live[i].bounds; bodies[i] = live[i].attachedRigidbody; moves[i] = Moves(live[i]); }
            var now = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < n; i++)
                for (int j = i + 1; j < n; j++)
                {
                    if (!moves[i] && !moves[j]) continue;
                    Collider a = live[i], b = live[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (ra != null && ra == rb) continue;
                    if (!bounds[i].Intersects(bounds[j])) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && ra == null && rb == null) continue;
                    // Keyed by instance id, so a pair stays one pair when the hierarchy order changes.
                    now[a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a)] = trigger;
                }
            var old = new Dictionary<(Collider, Collider), bool>(touching);
            touching.Clear();
            foreach (var kv in now) touching[kv.Key] = kv.Value;
            foreach (var kv in old)
                if (!now.ContainsKey(kv.Key) && kv.Value) Send(kv.Key.Item1, kv.Key.Item2, "OnTriggerExit");
            foreach (var kv in now)
            {
                (Collider a, Collider b) = kv.Key;
                bool was = old.ContainsKey(kv.Key);
                if (kv.Value) Send(a, b, was ? "OnTriggerStay" : "OnTriggerEnter");
                else if (!was) SendCollision(a, b);
            }
        }

        // Both sides hear of the other: the collider's own object, and its rigidbody's object if that is another one.
        static void Send(Collider a, Collider b, string message)
        {
            SendTo(a, b, message);
            SendTo(b, a, message);
        }

        static void SendTo(Collider self, object arg, string message)
        {
            GameObject own = self.gameObject;
            if (own.activeInHierarchy) own.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody r = self.attachedRigidbody;
            if (r != null && r.gameObject != own && r.gameObject.activeInHierarchy) r.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        static void SendCollision(Collider a, Collider b)
        {
            Bounds ba = a.bounds, bb = b.bounds;
            // The contact is the middle of the boxes' overlap.
            Vector3 lo = ba.min, hi = ba.max, lo2 = bb.min, hi2 = bb.max;
            var mid = new Vector3(Mathf.Max(lo.x, lo2.x) + Mathf.Min(hi.x, hi2.x), Mathf.Max(lo.y, lo2.y) + Mathf.Min(hi.y, hi2.y), Mathf.Max(lo.z, lo2.z) + Mathf.Min(hi.z, hi2.z)) * 0.5f;
            var contact = new ContactPoint { m_Point = mid };
            SendTo(a, new Collision { m_Collider = b, m_Contacts = new[] { contact } }, "OnCollisionEnter");
            SendTo(b, new Collision { m_Collider = a, m_Contacts = new[] { contact } }, "OnCollisionEnter");
        }
    }
}
