// Stand-in for SRF (StompyRobot's framework under SRDebugger): the SRMonoBehaviour base class with cached
// component access.
using UnityEngine;

namespace SRF
{
    /// <summary>
    /// SRF's class also caches collider and rigidbody components; this one caches neither.
    /// </summary>
    public abstract class SRMonoBehaviour : MonoBehaviour
    {
        private GameObject _gameObject;
        private Transform _transform;

        public GameObject CachedGameObject { get { return _gameObject == null ? (_gameObject = gameObject) : _gameObject; } }
        public Transform CachedTransform { get { return _transform == null ? (_transform = transform) : _transform; } }
        public RectTransform CachedRectTransform { get { return CachedTransform as RectTransform; } }

        protected void AssertNotNull(object value, string fieldName = null)
        {
            if (value == null || (value is Object o && o == null)) Debug.LogError("[" + GetType().Name + "] " + (fieldName ?? "a field") + " is not set (on " + name + ")");
        }
    }
}
