// Stand-in for LeanTween (tweening library): one tween and its settings.
using System;
using UnityEngine;

/// <summary>
/// Only the setters the game calls are here. LeanTween's own LTDescr has more, such as setLoopClamp
/// and setIgnoreTimeScale, and a call to one of those would not compile against this stub.
/// </summary>
public class LTDescr
{
    internal enum Kind { Move, MoveLocal, MoveLocalX, MoveLocalY, MoveAnchored, MoveSpline, Scale, Rotate, RotateLocal, RotateAroundLocal, Alpha, Value }

    internal readonly Kind kind;
    internal readonly GameObject target;
    internal readonly Transform trans;
    internal readonly float time;
    internal Vector3 from, to;
    internal LTSpline spline;
    internal Action<float> valueCallback;
    internal Quaternion fromRotation;
    internal float delay, passed;
    internal bool started, paused, reversed, done;
    internal int legsLeft = 1;
    LeanTweenType ease = LeanTweenType.linear;
    Action onStart, onComplete;
    Action<float> onUpdate;

    public int uniqueId { get; }

    internal LTDescr(int id, Kind kind, GameObject target, float time, Vector3 to)
    {
        uniqueId = id; this.kind = kind; this.target = target; trans = target != null ? target.transform : null;
        this.time = time; this.to = to;
    }

    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setOnStart(Action onStart) { this.onStart = onStart; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    /// Called each frame with the tweened value (value tweens) or the eased ratio (all others).
    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
    /// Goes to the end and back, loops times (each there-and-back is one loop); -1 for ever.
    public LTDescr setLoopPingPong(int loops) { legsLeft = loops < 0 ? -1 : Math.Max(1, loops * 2); return this; }

    /// Runs one frame; returns true when the tween has finished (its onComplete is then due).
    internal bool Step(float dt)
    {
        if (paused) return false;
        if (!started)
        {
            if (delay > 0f) { delay -= dt; if (delay > 0f) return false; }
            started = true;
            onStart?.Invoke();
            Begin();
        }
        passed += dt;
        bool legDone = passed >= time - 1e-4f;
        float e = legDone ? 1f : LTEase.Evaluate(ease, passed / time);
        if (reversed) e = 1f - e;
        if (legDone)
        {
            if (legsLeft > 0) legsLeft--;
            done = legsLeft == 0;
            if (!done) { reversed = !reversed; passed = 0f; }
        }
        Apply(e);
        return done;
    }

    internal void Complete() { onComplete?.Invoke(); }

    void Begin()
    {
        switch (kind)
        {
            case Kind.Move: from = trans.position; break;
            case Kind.MoveLocal: from = trans.localPosition; break;
            case Kind.MoveLocalX: from = new Vector3(trans.localPosition.x, 0, 0); break;
            case Kind.MoveLocalY: from = new Vector3(trans.localPosition.y, 0, 0); break;
            case Kind.MoveAnchored: from = ((RectTransform)trans).anchoredPosition3D; break;
            case Kind.Scale: from = trans.localScale; break;
            case Kind.Rotate: from = trans.eulerAngles; to = Closest(from, to); break;
            case Kind.RotateLocal: from = trans.localEulerAngles; to = Closest(from, to); break;
            case Kind.RotateAroundLocal: fromRotation = trans.localRotation; break;
            case Kind.Alpha: from = new Vector3(Graphic() != null ? Graphic().color.a : 1f, 0, 0); break;
        }
    }

    // LeanTween turns each angle the short way round.
    static Vector3 Closest(Vector3 a, Vector3 b)
    {
        return new Vector3(a.x + Mathf.DeltaAngle(a.x, b.x), a.y + Mathf.DeltaAngle(a.y, b.y), a.z + Mathf.DeltaAngle(a.z, b.z));
    }

    UnityEngine.UI.Graphic Graphic() { return target.GetComponent<UnityEngine.UI.Graphic>(); }

    void Apply(float e)
    {
        Vector3 v = Vector3.LerpUnclamped(from, to, e);
        switch (kind)
        {
            case Kind.Move: trans.position = v; break;
            case Kind.MoveLocal: trans.localPosition = v; break;
            case Kind.MoveLocalX: { Vector3 p = trans.localPosition; p.x = v.x; trans.localPosition = p; break; }
            case Kind.MoveLocalY: { Vector3 p = trans.localPosition; p.y = v.x; trans.localPosition = p; break; }
            case Kind.MoveAnchored: ((RectTransform)trans).anchoredPosition3D = v; break;
            case Kind.MoveSpline: trans.position = spline.PointAt(e); break;
            case Kind.Scale: trans.localScale = v; break;
            case Kind.Rotate: trans.rotation = Quaternion.Euler(v); break;
            case Kind.RotateLocal: trans.localRotation = Quaternion.Euler(v); break;
            case Kind.RotateAroundLocal: trans.localRotation = fromRotation * Quaternion.AngleAxis(to.x * e, from); break;
            case Kind.Alpha:
                UnityEngine.UI.Graphic g = Graphic();
                if (g != null) { Color c = g.color; c.a = v.x; g.color = c; }
                break;
        }
        if (kind == Kind.Value) { valueCallback?.Invoke(v.x); onUpdate?.Invoke(v.x); }
        else onUpdate?.Invoke(e);
    }
}
