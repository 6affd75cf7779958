/*
 * Pauses the sibling ObjectCollideAndSound audio while the end-of-round dialog is shown or the
 * match is paused. It resumes the audio when the dialog hides or the match is unpaused, and its
 * event subscriptions follow the component's enabled state.
 */
using System;
using UnityEngine;

/// <summary>
/// This class can be used to play any sound as background sound in game scene.
/// </summary>
public class InGameBackgroundMusic : MonoBehaviour
{
    ObjectCollideAndSound sound;
    EndRoundDialogManager endRDM;
    MatchManager matchManager;

    void Awake()
    {
        // Awake caches both managers because OnEnable, which runs after Awake, subscribes to their
        // events straight away.
        endRDM = Singleton<EndRoundDialogManager>.Instance;
        sound = GetComponent<ObjectCollideAndSound>();
        matchManager = Singleton<Location>.Instance.MatchManager;
    }

    void Start()
    {
    }

    void OnEnable()
    {
        endRDM.EndRoundDialogShowed += PausePlayingMusic;
        endRDM.EndRoundDialogHid += ResumePlayingMusic;

        matchManager.MatchPaused += PausePlayingMusic;
        matchManager.MatchUnpaused += ResumePlayingMusic;
    }

    void OnDisable()
    {
        endRDM.EndRoundDialogShowed -= PausePlayingMusic;
        endRDM.EndRoundDialogHid -= ResumePlayingMusic;

        matchManager.MatchPaused -= PausePlayingMusic;
        matchManager.MatchUnpaused -= ResumePlayingMusic;
    }

    void ResumePlayingMusic(object sender, EventArgs e)
    {
        // Without a sibling ObjectCollideAndSound these handlers do nothing.
        if (sound != null) {
            sound.ResumeAudio();
        }
    }

    void PausePlayingMusic(object sender, EventArgs e)
    {
        if (sound != null) {
            sound.PauseAudio();
        }
    }
}
