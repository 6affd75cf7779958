// Stand-in for the RectTransform size extensions that come with OneP InfinityScrollView (global namespace).
using UnityEngine;

public static class RectTransformExtensions
{
    public static float GetWidth(this RectTransform rt) { return rt.rect.width; }
    public static float GetHeight(this RectTransform rt) { return rt.rect.height; }
    public static Vector2 GetSize(this RectTransform rt) { return rt.rect.size; }
}
