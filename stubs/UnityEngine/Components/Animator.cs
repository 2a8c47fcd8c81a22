// Stand-in for UnityEngine (Mecanim Animator: parameters and each layer's current state, entered by Play/CrossFade or host-listed transitions).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    public struct AnimatorStateInfo
    {
        int m_FullPath, m_Name, m_Tag;
        float m_NormalizedTime, m_Length, m_Speed;
        bool m_Loop;
        internal AnimatorStateInfo(string layer, string state, float normalizedTime, float length, float speed, bool loop)
        {
            m_FullPath = state.Length == 0 ? 0 : Animator.StringToHash(layer + "." + state);
            m_Name = state.Length == 0 ? 0 : Animator.StringToHash(state);
            m_Tag = 0;
            m_NormalizedTime = normalizedTime; m_Length = length; m_Speed = speed; m_Loop = loop;
        }
        public int fullPathHash { get { return m_FullPath; } }
        public int nameHash { get { return m_FullPath; } }
        public int shortNameHash { get { return m_Name; } }
        public int tagHash { get { return m_Tag; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
        public float speedMultiplier { get { return 1f; } }
        public bool loop { get { return m_Loop; } }
        // A name matches the state's short name or its "Layer.State" path.
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h != 0 && (h == m_FullPath || h == m_Name); }
        public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_Tag; }
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public int nameHash { get { return Animator.StringToHash(name); } }
        public AnimatorControllerParameterType type { get; set; }
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
        public bool defaultBool { get; set; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();
        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimationClip this[string name]
        {
            get { return overrides.TryGetValue(name, out AnimationClip c) ? c : null; }
            set { overrides[name] = value; }
        }
        public AnimationClip this[AnimationClip clip]
        {
            get { return clip != null ? this[clip.name] : null; }
            set { if (clip != null) this[clip.name] = value; }
        }
        public int overridesCount { get { return overrides.Count; } }
    }

    // What the scene's animator controller would say, as far as a job needs it: set by the host. Shared by an
    // Animator and its copies, as a controller asset is.
    public sealed class AnimatorSetup
    {
        public List<string> Layers = new List<string> { "Base Layer" };
        // The state each layer starts in ("Layer.State" or a short name on the base layer).
        public Dictionary<int, string> DefaultStates = new Dictionary<int, string>();
        // A parameter to the state it enters: a trigger when set, a bool when it becomes true ("name"), or "name=value"
        // for an int or bool reaching that value.
        public Dictionary<string, string> Transitions = new Dictionary<string, string>();
        // A state to the one it goes to when it has played once (an exit-time transition).
        public Dictionary<string, string> ExitTransitions = new Dictionary<string, string>();
        public Dictionary<string, float> Lengths = new Dictionary<string, float>();
        public HashSet<string> Looping = new HashSet<string>();
        public Dictionary<string, List<StateMachineBehaviour>> Behaviours = new Dictionary<string, List<StateMachineBehaviour>>();
    }

    public class Animator : Behaviour, IFrameTicked
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        static readonly uint[] crcTable = MakeTable();

        static uint[] MakeTable()
        {
            var t = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                t[i] = c;
            }
            return t;
        }

        // Unity's hash of a state or parameter name (CRC-32 of its UTF-8 bytes); the name is remembered for Play(int).
        public static int StringToHash(string name)
        {
            if (string.IsNullOrEmpty(name)) return 0;
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name)) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            int h = (int)(crc ^ 0xFFFFFFFFu);
            lock (names) names[h] = name;
            return h;
        }
        static string NameOf(int hash) { lock (names) return names.TryGetValue(hash, out string n) ? n : null; }

        class LayerState { public string state = ""; public float time, weight; public bool entered; }
        class Params
        {
            public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
            public readonly Dictionary<string, int> ints = new Dictionary<string, int>();
            public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
            public readonly HashSet<string> triggers = new HashSet<string>();
            public readonly List<LayerState> layers = new List<LayerState>();
            public readonly List<string> pending = new List<string>();
        }
        Params P { get { return RuntimeState<Animator, Params>.Of(this); } }
        AnimatorSetup m_Setup;

        public Animator() { FrameTicker.Add(this); }

        public AnimatorSetup setup { get { return m_Setup ?? (m_Setup = new AnimatorSetup()); } set { m_Setup = value; } }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public Avatar avatar { get; set; }
        public bool applyRootMotion { get; set; }
        public float speed { get; set; } = 1f;
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public bool logWarnings { get; set; } = true;
        public bool fireEvents { get; set; } = true;
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public bool isInitialized { get { return true; } }
        public bool hasBoundPlayables { get { return runtimeAnimatorController != null; } }
        public bool isHuman { get { return avatar != null; } }
        public int layerCount { get { return setup.Layers.Count; } }
        public string GetLayerName(int layerIndex) { return layerIndex >= 0 && layerIndex < setup.Layers.Count ? setup.Layers[layerIndex] : null; }
        public int GetLayerIndex(string layerName) { return setup.Layers.IndexOf(layerName); }
        public float GetLayerWeight(int layerIndex) { return layerIndex == 0 ? 1f : Layer(layerIndex)?.weight ?? 0f; }
        public void SetLayerWeight(int layerIndex, float weight) { LayerState l = Layer(layerIndex); if (l != null) l.weight = weight; }

        // Parameters
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                Params p = P;
                var list = new List<AnimatorControllerParameter>();
                foreach (var f in p.floats) list.Add(new AnimatorControllerParameter { name = f.Key, type = AnimatorControllerParameterType.Float, defaultFloat = f.Value });
                foreach (var i in p.ints) list.Add(new AnimatorControllerParameter { name = i.Key, type = AnimatorControllerParameterType.Int, defaultInt = i.Value });
                foreach (var b in p.bools) list.Add(new AnimatorControllerParameter { name = b.Key, type = AnimatorControllerParameterType.Bool, defaultBool = b.Value });
                foreach (var t in p.triggers) list.Add(new AnimatorControllerParameter { name = t, type = AnimatorControllerParameterType.Trigger, defaultBool = true });
                return list.ToArray();
            }
        }
        public int parameterCount { get { return parameters.Length; } }
        static string Param(int id) { return NameOf(id) ?? id.ToString(); }

        public void SetFloat(string name, float value) { P.floats[name] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public void SetFloat(int id, float value) { SetFloat(Param(id), value); }
        public void SetFloat(int id, float value, float dampTime, float deltaTime) { SetFloat(Param(id), value); }
        public float GetFloat(string name) { return P.floats.TryGetValue(name, out float v) ? v : 0f; }
        public float GetFloat(int id) { return GetFloat(Param(id)); }
        public void SetInteger(string name, int value)
        {
            P.ints[name] = value;
            Queue(name + "=" + value);
        }
        public void SetInteger(int id, int value) { SetInteger(Param(id), value); }
        public int GetInteger(string name) { return P.ints.TryGetValue(name, out int v) ? v : 0; }
        public int GetInteger(int id) { return GetInteger(Param(id)); }
        public void SetBool(string name, bool value)
        {
            bool old = GetBool(name);
            P.bools[name] = value;
            if (value && !old) Queue(name);
            Queue(name + "=" + (value ? "true" : "false"));
        }
        public void SetBool(int id, bool value) { SetBool(Param(id), value); }
        public bool GetBool(string name) { return P.bools.TryGetValue(name, out bool v) ? v : P.triggers.Contains(name); }
        public bool GetBool(int id) { return GetBool(Param(id)); }
        public void SetTrigger(string name) { P.triggers.Add(name); Queue(name); }
        public void SetTrigger(int id) { SetTrigger(Param(id)); }
        public void ResetTrigger(string name) { P.triggers.Remove(name); P.pending.Remove(name); }
        public void ResetTrigger(int id) { ResetTrigger(Param(id)); }
        public bool IsParameterControlledByCurve(string name) { return false; }
        public bool IsParameterControlledByCurve(int id) { return false; }

        void Queue(string key) { if (m_Setup != null && m_Setup.Transitions.ContainsKey(key)) P.pending.Add(key); }

        // States
        LayerState Layer(int index)
        {
            if (index < 0) return null;
            Params p = P;
            while (p.layers.Count <= index)
            {
                int i = p.layers.Count;
                var l = new LayerState { weight = i == 0 ? 1f : 0f };
                if (setup.DefaultStates.TryGetValue(i, out string def)) l.state = Split(def, i).state;
                p.layers.Add(l);
            }
            return p.layers[index];
        }

        // "Layer.State" names its layer (a new layer name is added); a plain name is on the given layer, or the base one.
        (int layer, string state) Split(string name, int layer)
        {
            int dot = name.IndexOf('.');
            if (dot > 0)
            {
                string layerName = name.Substring(0, dot);
                int i = setup.Layers.IndexOf(layerName);
                if (i < 0 && layer < 0) { setup.Layers.Add(layerName); i = setup.Layers.Count - 1; }
                if (i >= 0) return (i, name.Substring(dot + 1));
            }
            return (Math.Max(0, layer), name);
        }
        string LayerName(int index)
        {
            while (setup.Layers.Count <= index) setup.Layers.Add("Layer " + setup.Layers.Count);
            return setup.Layers[index];
        }
        string Path(int layer, string state) { return LayerName(layer) + "." + state; }
        float LengthOf(int layer, string state) { return setup.Lengths.TryGetValue(Path(layer, state), out float l) || setup.Lengths.TryGetValue(state, out l) ? Math.Max(1e-3f, l) : 1f; }
        bool Loops(int layer, string state) { return setup.Looping.Contains(Path(layer, state)) || setup.Looping.Contains(state); }

        void Enter(int layer, string state, float normalizedTime)
        {
            LayerState l = Layer(layer);
            if (l.state.Length > 0 && l.state != state) CallBehaviours(layer, l.state, (b, info) => b.OnStateExit(this, info, layer));
            bool same = l.state == state;
            l.state = state;
            if (!float.IsNegativeInfinity(normalizedTime)) l.time = normalizedTime * LengthOf(layer, state);
            else if (!same) l.time = 0f;
            if (!same) CallBehaviours(layer, state, (b, info) => b.OnStateEnter(this, info, layer));
        }

        void CallBehaviours(int layer, string state, Action<StateMachineBehaviour, AnimatorStateInfo> call)
        {
            if (m_Setup == null) return;
            List<StateMachineBehaviour> list;
            if (!m_Setup.Behaviours.TryGetValue(Path(layer, state), out list) && !m_Setup.Behaviours.TryGetValue(state, out list)) return;
            AnimatorStateInfo info = Info(layer, state);
            foreach (StateMachineBehaviour b in list.ToArray()) call(b, info);
        }

        AnimatorStateInfo Info(int layer, string state)
        {
            LayerState l = Layer(layer);
            float length = state.Length > 0 ? LengthOf(layer, state) : 1f;
            float t = l.state == state ? l.time : 0f;
            return new AnimatorStateInfo(LayerName(layer), state, t / length, length, speed, state.Length > 0 && Loops(layer, state));
        }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (string.IsNullOrEmpty(stateName)) return;
            var s = Split(stateName, layer);
            Enter(s.layer, s.state, normalizedTime);
        }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer, float normalizedTime) { string n = NameOf(stateNameHash); if (n != null) Play(n, layer, normalizedTime); }
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity)
        {
            if (string.IsNullOrEmpty(stateName)) return;
            var s = Split(stateName, layer);
            Enter(s.layer, s.state, float.IsNegativeInfinity(fixedTime) ? fixedTime : fixedTime / LengthOf(s.layer, s.state));
        }
        public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName, -1, float.NegativeInfinity); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) { Play(stateName, layer, normalizedTimeOffset); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration) { Play(stateHashName, -1, float.NegativeInfinity); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer) { Play(stateHashName, layer, float.NegativeInfinity); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) { Play(stateHashName, layer, normalizedTimeOffset); }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) { PlayInFixedTime(stateName, layer, fixedTimeOffset); }
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) { string n = NameOf(stateHashName); if (n != null) PlayInFixedTime(n, layer, fixedTimeOffset); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (layerIndex < 0 || layerIndex >= setup.Layers.Count) return default(AnimatorStateInfo);
            return Info(layerIndex, Layer(layerIndex).state);
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return default(AnimatorStateInfo); }
        public bool IsInTransition(int layerIndex) { return false; }
        public bool HasState(int layerIndex, int stateID)
        {
            string n = NameOf(stateID);
            return n != null && layerIndex >= 0 && layerIndex < setup.Layers.Count;
        }
        public T GetBehaviour<T>() where T : StateMachineBehaviour { return GetBehaviours<T>().FirstOrDefault(); }
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            if (m_Setup == null) return new T[0];
            return m_Setup.Behaviours.Values.SelectMany(l => l).OfType<T>().Distinct().ToArray();
        }
        public void Rebind() { Params p = P; p.layers.Clear(); p.pending.Clear(); p.triggers.Clear(); }
        public void StopPlayback() { }
        public void StartPlayback() { }
        public void Update(float deltaTime) { Advance(deltaTime); }
        public void SetLookAtPosition(Vector3 lookAtPosition) { }
        public void SetLookAtWeight(float weight) { }
        public Transform GetBoneTransform(HumanBodyBones humanBoneId) { return null; }

        void IFrameTicked.Tick(float dt) { Advance(dt); }

        // One animator update: pending transitions enter their states (a trigger is used up), time runs, and a state
        // that has played once follows its exit transition.
        void Advance(float dt)
        {
            Params p = P;
            for (int i = 0; i < setup.Layers.Count; i++) Layer(i);
            if (p.pending.Count > 0 && m_Setup != null)
            {
                string[] keys = p.pending.ToArray();
                p.pending.Clear();
                foreach (string key in keys)
                {
                    if (!m_Setup.Transitions.TryGetValue(key, out string target)) continue;
                    var s = Split(target, -1);
                    p.triggers.Remove(key);
                    Enter(s.layer, s.state, float.NegativeInfinity);
                }
            }
            for (int i = 0; i < p.layers.Count; i++)
            {
                LayerState l = p.layers[i];
                if (l.state.Length == 0) continue;
                l.time += dt * speed;
                CallBehaviours(i, l.state, (b, info) => b.OnStateUpdate(this, info, i));
                if (m_Setup != null && !Loops(i, l.state) && l.time >= LengthOf(i, l.state)
                    && (m_Setup.ExitTransitions.TryGetValue(Path(i, l.state), out string next) || m_Setup.ExitTransitions.TryGetValue(l.state, out next)))
                {
                    var s = Split(next, i);
                    Enter(s.layer, s.state, float.NegativeInfinity);
                }
            }
        }
    }

    public enum HumanBodyBones { Hips = 0, Spine = 7, Chest = 8, Neck = 9, Head = 10, LeftHand = 17, RightHand = 18, LastBone = 55 }
}
