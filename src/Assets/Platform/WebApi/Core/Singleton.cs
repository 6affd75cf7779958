using UnityEngine;

namespace Assets.Platform.WebApi.Core
{
    /// <summary>
    /// The platform's spelling of the global Singleton: both reach the same instance of T.
    /// </summary>
    public class Singleton<T> : global::Singleton<T> where T : MonoBehaviour
    {
    }
}
