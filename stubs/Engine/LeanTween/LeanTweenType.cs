// Stand-in for LeanTween (LeanTweenType): the ease and loop kinds, with the easing formulas that
// LeanTween and the DOTween stand-in share.
using System;

public enum LeanTweenType
{
    notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
    easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
    easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
    easeInCirc, easeOutCirc, easeInOutCirc, easeInBounce, easeOutBounce, easeInOutBounce,
    easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic,
    /// <summary>
    /// LeanTween's own enum also has easeShake and punch, which are missing here.
    /// </summary>
    easeSpring, once, clamp, pingPong, animationCurve
}

/// <summary>Robert Penner's easing equations on 0..1, named "Linear", "InQuad", "OutBack", "InOutElastic"...</summary>
internal static class TweenEasing
{
    private const float BackS = 1.70158f;

    public static float Evaluate(string name, float t)
    {
        if (name == "Linear" || name == "linear" || name == "notUsed") return t;
        if (name == "Spring")
        {
            // LeanTween's spring: overshoots and settles on 1.
            return (float)((Math.Sin(t * Math.PI * (0.2f + 2.5f * t * t * t)) * Math.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t)));
        }
        if (name.StartsWith("InOut"))
        {
            var family = name.Substring(5);
            if (family == "Back") return t < 0.5f ? In(family, 2 * t, BackS * 1.525f) / 2 : 1 - In(family, 2 - 2 * t, BackS * 1.525f) / 2;
            return t < 0.5f ? In(family, 2 * t, BackS) / 2 : 1 - In(family, 2 - 2 * t, BackS) / 2;
        }
        if (name.StartsWith("In")) return In(name.Substring(2), t, BackS);
        if (name.StartsWith("Out")) return 1 - In(name.Substring(3), 1 - t, BackS);
        return t;
    }

    private static float In(string family, float t, float s)
    {
        switch (family)
        {
            case "Quad": return t * t;
            case "Cubic": return t * t * t;
            case "Quart": return t * t * t * t;
            case "Quint": return t * t * t * t * t;
            case "Sine": return 1f - (float)Math.Cos(t * Math.PI / 2);
            case "Expo": return t <= 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
            case "Circ": return 1f - (float)Math.Sqrt(Math.Max(0, 1 - t * t));
            case "Back": return t * t * ((s + 1) * t - s);
            case "Elastic":
                if (t <= 0 || t >= 1) return t;
                const float p = 0.3f;
                return -(float)(Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1 - p / 4) * (2 * Math.PI) / p));
            case "Bounce": return 1 - OutBounce(1 - t);
            default: return t;
        }
    }

    private static float OutBounce(float t)
    {
        if (t < 1 / 2.75f) return 7.5625f * t * t;
        if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
    }
}
