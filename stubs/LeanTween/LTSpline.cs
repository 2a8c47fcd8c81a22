// Stand-in for LeanTween (tweening library): a Catmull-Rom path through points, travelled at even speed.
using System.Collections.Generic;
using UnityEngine;

public class LTSpline
{
    const int Steps = 20;
    readonly Vector3[] pts;
    readonly List<float> lengths = new List<float>();
    float total;

    /// As in LeanTween the first and last points are control points: the path runs from pts[1] to pts[n-2].
    /// With fewer than four points the ends are doubled so the path runs through all of them.
    public LTSpline(params Vector3[] pts)
    {
        var list = new List<Vector3>(pts ?? new Vector3[0]);
        if (list.Count == 0) list.Add(Vector3.zero);
        if (list.Count < 4) { list.Insert(0, list[0]); list.Add(list[list.Count - 1]); }
        this.pts = list.ToArray();
        Vector3 prev = this.pts[1];
        lengths.Add(0f);
        for (int s = 1; s < this.pts.Length - 2; s++)
            for (int i = 1; i <= Steps; i++)
            {
                Vector3 p = Segment(s, i / (float)Steps);
                total += Vector3.Distance(prev, p);
                lengths.Add(total);
                prev = p;
            }
    }

    Vector3 Segment(int s, float t)
    {
        Vector3 p0 = pts[s - 1], p1 = pts[s], p2 = pts[s + 1], p3 = pts[s + 2];
        float t2 = t * t, t3 = t2 * t;
        return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
    }

    /// The point at this share of the path's length (0 = start, 1 = end).
    internal Vector3 PointAt(float ratio)
    {
        if (ratio <= 0f || total <= 0f) return ratio >= 1f ? pts[pts.Length - 2] : pts[1];
        if (ratio >= 1f) return pts[pts.Length - 2];
        float d = ratio * total;
        int i = lengths.BinarySearch(d);
        if (i < 0) i = ~i;
        i = Mathf.Clamp(i, 1, lengths.Count - 1);
        float a = lengths[i - 1], b = lengths[i];
        float local = (i - 1 + (b > a ? (d - a) / (b - a) : 0f)) / Steps;
        int seg = Mathf.Min((int)local, pts.Length - 4);
        return Segment(seg + 1, local - seg);
    }
}
