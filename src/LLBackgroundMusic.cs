/*
 * Each time the component is enabled, the sibling ObjectCollideAndSound is stopped, started 0.75 s
 * later and stopped again 3.25 s after that, about 4 s in all; disabling stops it at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LLBackgroundMusic : MonoBehaviour
{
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
        sound.StopAudio();
        StartCoroutine(PlayBackgroundMusic());
    }

    void OnDisable()
    {
        sound.StopAudio();
    }

    #endregion

    IEnumerator PlayBackgroundMusic()
    {
        yield return new WaitForSeconds(0.75f);
        sound.PlayAudio(null);
        yield return new WaitForSeconds(3.25f);
        sound.StopAudio();
    }
}
