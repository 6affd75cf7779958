/*
 * Hands the serialized bump clip to the required ObjectCollideAndSound, which Awake caches so that
 * Start can assign the clip to it.
 */
using UnityEngine;

[RequireComponent(typeof(ObjectCollideAndSound))]
public class Triangle : MonoBehaviour
{
    #region Public serialized fields
#pragma warning disable 0649
    [SerializeField]
    SmartAudio m_bumpAudio;
#pragma warning restore 0649
    #endregion

    ObjectCollideAndSound collideAndSound;

    #region Unity callbacks

    void Awake()
    {
        collideAndSound = GetComponent<ObjectCollideAndSound>();
    }

    void Start()
    {
        collideAndSound.SetAudio(m_bumpAudio);
    }

    #endregion
}
