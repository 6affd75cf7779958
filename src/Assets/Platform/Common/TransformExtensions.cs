using System.Collections.Generic;
using UnityEngine;

namespace Assets.Platform.Common
{
    public static class TransformExtensions
    {
        /// <summary>
        /// The direct children in sibling order, inactive ones included.
        /// </summary>
        public static IEnumerable<Transform> GetChildren(this Transform transform)
        {
            for (var i = 0; i < transform.childCount; i++)
            {
                yield return transform.GetChild(i);
            }
        }

        /// <summary>
        /// Puts the transform at its parent's origin with no rotation and unit scale.
        /// </summary>
        public static void ResetLocal(this Transform transform)
        {
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }
    }
}
