/*
 * Each time the component is enabled, it plays the fade-in clip through the sibling
 * ObjectCollideAndSound and plays the fade-out clip 4 seconds later; disabling stops whatever
 * audio is playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LLFadeInOutSounds : MonoBehaviour
{
    #region Public serialized fields
#pragma warning disable 0649
    [SerializeField]
    SmartAudio fadeInSound;

    [SerializeField]
    SmartAudio fadeOutSound;
#pragma warning restore 0649
    #endregion

    ObjectCollideAndSound sound;

    #region Unity callbacks

    void Awake()
    {
        sound = GetComponent<ObjectCollideAndSound>();
    }

    void Start()
    {
    }

    void OnEnable()
    {
        StartCoroutine(PlaySounds());
    }

    void OnDisable()
    {
        sound.StopAudio();
    }

    #endregion

    IEnumerator PlaySounds()
    {
        sound.PlayAudio(fadeInSound);
        yield return new WaitForSeconds(4f);
        sound.PlayAudio(fadeOutSound);
    }
}
