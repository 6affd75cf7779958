using System.Collections.Generic;
using Assets.Platform.Common;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers for lists, angles, UI alpha and number text.
/// </summary>
public static class Utils
{
    /// <summary>
    /// Puts the list in a random order in place (Fisher-Yates).
    /// </summary>
    public static void Shuffle<T>(IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T item = list[i];
            list[i] = list[j];
            list[j] = item;
        }
    }

    /// <summary>
    /// The same angle in degrees within [0, 360), e.g. -30 gives 330 and 370 gives 10.
    /// </summary>
    public static float GetPositiveAngle(float angle)
    {
        angle %= 360f;
        return angle < 0f ? angle + 360f : angle;
    }

    /// <summary>
    /// Whether angle lies between min and max going counter-clockwise from min, ends included;
    /// ranges may wrap past 0/360, e.g. 5 is within -24..24.
    /// </summary>
    public static bool isAngleInRange(float angle, float min, float max)
    {
        float range = max - min;
        return range >= 360f || GetPositiveAngle(angle - min) <= range;
    }

    public static void SetAlpha(this Graphic graphic, float alpha)
    {
        Color color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }

    public static float GetAlpha(this Graphic graphic)
    {
        return graphic.color.a;
    }

    /// <summary>
    /// A comma every three digits, e.g. 1234567 gives "1,234,567".
    /// </summary>
    public static string IntToStrWithSeparator(int value)
    {
        return StoreUtils.IntToStrWithSeparator(value);
    }

    /// <summary>
    /// Short form from a thousand up, e.g. 15000 gives "15K" and 1250000 gives "1.2M"; smaller
    /// values as they are.
    /// </summary>
    public static string IntToAbbreviatedStr(int value)
    {
        return ((decimal)value).LongToStr(true);
    }
}
