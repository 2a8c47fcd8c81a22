// Stand-in for LeanTween (tweening library): starts, runs and cancels the tweens in the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// LeanTween itself is a MonoBehaviour that runs on a hidden GameObject of its own. This class has
/// no GameObject: EngineLoop's update drives it, and an engine reset drops every tween.
/// </summary>
public class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static int nextId = 1;

    static LeanTween()
    {
        EngineLoop.OnUpdate += Update;
        EngineLoop.OnReset += () => tweens.Clear();
    }

    static LTDescr Add(LTDescr.Kind kind, GameObject go, float time, Vector3 to)
    {
        if (ReferenceEquals(go, null) && kind != LTDescr.Kind.Value) throw new NullReferenceException("LeanTween: no GameObject to tween");
        var d = new LTDescr(nextId++, kind, go, time, to);
        tweens.Add(d);
        return d;
    }

    // Tweens run on game time; one that starts during this frame's callbacks first runs next frame.
    static void Update()
    {
        Exception first = null;
        foreach (LTDescr d in tweens.ToArray())
        {
            if (!tweens.Contains(d)) continue;
            if (!ReferenceEquals(d.target, null) && d.target == null) { tweens.Remove(d); continue; }
            try
            {
                if (!d.Step(Time.deltaTime)) continue;
                tweens.Remove(d);
                d.Complete();
            }
            catch (Exception e)
            {
                if (first == null) first = e; else Debug.LogException(e);
                if (d.done) tweens.Remove(d);
            }
        }
        if (first != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(first).Throw();
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time) { return Add(LTDescr.Kind.Move, gameObject, time, to); }
    /// Moves a UI element's anchored position.
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time) { return Add(LTDescr.Kind.MoveAnchored, rectTrans.gameObject, time, to); }
    public static LTDescr move(GameObject gameObject, LTSpline to, float time)
    {
        LTDescr d = Add(LTDescr.Kind.MoveSpline, gameObject, time, Vector3.zero);
        d.spline = to;
        return d;
    }
    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time) { return Add(LTDescr.Kind.MoveLocal, gameObject, time, to); }
    public static LTDescr moveLocalX(GameObject gameObject, float to, float time) { return Add(LTDescr.Kind.MoveLocalX, gameObject, time, new Vector3(to, 0, 0)); }
    public static LTDescr moveLocalY(GameObject gameObject, float to, float time) { return Add(LTDescr.Kind.MoveLocalY, gameObject, time, new Vector3(to, 0, 0)); }
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) { return Add(LTDescr.Kind.Scale, gameObject, time, to); }
    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time) { return Add(LTDescr.Kind.Scale, rectTrans.gameObject, time, to); }
    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time) { return Add(LTDescr.Kind.Rotate, gameObject, time, to); }
    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time) { return Add(LTDescr.Kind.RotateLocal, gameObject, time, to); }
    /// Turns the object by add degrees about its own local axis.
    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
    {
        LTDescr d = Add(LTDescr.Kind.RotateAroundLocal, gameObject, time, new Vector3(add, 0, 0));
        d.from = axis;
        return d;
    }
    /// Fades the alpha of the UI graphic on this element.
    public static LTDescr alpha(RectTransform rectTrans, float to, float time) { return Add(LTDescr.Kind.Alpha, rectTrans.gameObject, time, new Vector3(to, 0, 0)); }
    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        LTDescr d = Add(LTDescr.Kind.Value, gameObject, time, new Vector3(to, 0, 0));
        d.from = new Vector3(from, 0, 0);
        return d;
    }
    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        LTDescr d = value(gameObject, from, to, time);
        d.valueCallback = callOnUpdate;
        return d;
    }

    /// Stops the tween without calling its onComplete; an unknown or finished id is ignored.
    public static void cancel(int uniqueId) { tweens.RemoveAll(d => d.uniqueId == uniqueId); }
    /// Stops every tween on this object without calling their onComplete.
    public static void cancel(GameObject gameObject) { tweens.RemoveAll(d => ReferenceEquals(d.target, gameObject)); }
    public static bool isTweening(GameObject gameObject) { return tweens.Exists(d => ReferenceEquals(d.target, gameObject)); }
    /// <summary>
    /// Only the id forms of pause and resume are here. LeanTween also has forms that pause or
    /// resume every tween on a GameObject.
    /// </summary>
    public static void pause(int uniqueId) { foreach (LTDescr d in tweens) if (d.uniqueId == uniqueId) d.paused = true; }
    public static void resume(int uniqueId) { foreach (LTDescr d in tweens) if (d.uniqueId == uniqueId) d.paused = false; }
}
