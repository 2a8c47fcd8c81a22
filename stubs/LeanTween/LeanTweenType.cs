// Stand-in for LeanTween (tweening library): the ease types the game names, and their curves.
using System;

/// <summary>
/// Only these twelve ease types exist in this stub. LeanTween's own LeanTweenType has more, such as
/// easeInQuad, easeOutCubic and the loop types pingPong and clamp, and naming one of those would
/// not compile here.
/// </summary>
public enum LeanTweenType
{
    linear, easeOutQuad, easeInCubic, easeInOutCubic, easeInSine, easeOutSine,
    easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic
}

/// The curves, also for the game's own pulsing coroutine (MonoBehaviourExtension.ScaleRectTransform).
public static class LTEase
{
    const float C1 = 1.70158f, C2 = C1 * 1.525f, C3 = C1 + 1f;
    const float C4 = (float)(2 * Math.PI / 3), C5 = (float)(2 * Math.PI / 4.5);

    /// Maps the linear ratio t (0..1) to the eased ratio; 0 gives 0 and 1 gives 1 for every curve.
    public static float Evaluate(LeanTweenType type, float t)
    {
        if (t <= 0f) return 0f;
        if (t >= 1f) return 1f;
        switch (type)
        {
            case LeanTweenType.easeOutQuad: return 1f - (1f - t) * (1f - t);
            case LeanTweenType.easeInCubic: return t * t * t;
            case LeanTweenType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Pow(-2f * t + 2f, 3) / 2f;
            case LeanTweenType.easeInSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
            case LeanTweenType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
            case LeanTweenType.easeInBack: return C3 * t * t * t - C1 * t * t;
            case LeanTweenType.easeOutBack: return 1f + C3 * Pow(t - 1f, 3) + C1 * Pow(t - 1f, 2);
            case LeanTweenType.easeInOutBack:
                return t < 0.5f
                    ? Pow(2f * t, 2) * ((C2 + 1f) * 2f * t - C2) / 2f
                    : (Pow(2f * t - 2f, 2) * ((C2 + 1f) * (2f * t - 2f) + C2) + 2f) / 2f;
            case LeanTweenType.easeInElastic: return -Pow2(10f * t - 10f) * Sin((10f * t - 10.75f) * C4);
            case LeanTweenType.easeOutElastic: return Pow2(-10f * t) * Sin((10f * t - 0.75f) * C4) + 1f;
            case LeanTweenType.easeInOutElastic:
                return t < 0.5f
                    ? -(Pow2(20f * t - 10f) * Sin((20f * t - 11.125f) * C5)) / 2f
                    : Pow2(-20f * t + 10f) * Sin((20f * t - 11.125f) * C5) / 2f + 1f;
            default: return t;
        }
    }

    static float Pow(float x, int n) { return (float)Math.Pow(x, n); }
    static float Pow2(float x) { return (float)Math.Pow(2, x); }
    static float Sin(float x) { return (float)Math.Sin(x); }
}
