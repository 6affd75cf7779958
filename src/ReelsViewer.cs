/*
 * Plays the shared reel sounds for every ReelModel of one Reel, so that events raised by several
 * reels at once give a single sound. It subscribes to each model in OnEnable and unsubscribes in
 * OnDisable. Warnings use a counter that keeps a looping sound coroutine alive, while wins and
 * put-backs use the time of the last sound compared against timeEps. A small win reported by the
 * location plays the bucket win sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReelsViewer : MonoBehaviour
{
    [SerializeField]
    private Reel reel;
    [SerializeField]
    private ObjectCollideAndSound commonSounds;
    [SerializeField]
    private ObjectCollideAndSound warnSound;
    [SerializeField]
    private ObjectCollideAndSound bucketWinSound;
    [SerializeField]
    private string ____________;
    [SerializeField]
    private SmartAudio bucketMatch2Sound;
    [SerializeField]
    private SmartAudio bucketMatch3Sound;
    [SerializeField]
    private SmartAudio bucketRestartSound;

    private Location location;
    /// <summary>
    /// Times at which the last sound of each kind started; a later event within timeEps of it is
    /// ignored. A warn at 3.00 and another at 3.03 start only one loop.
    /// </summary>
    private float warnTime;
    private float winTime;
    private float putbackTime;
    private float timeEps = .05f;
    private int warningReelCount = 0;

    private void Awake()
    {
        location = Singleton<Location>.Instance;
    }

    private void Start()
    {
    }

    private void OnEnable()
    {
        location.WinEventHappened += Location_WinEventHappened;

        foreach (ReelModel r in reel.ReelModels)
        {
            r.SelectedSymbolStartWarn += R_SelectedSymbolStartWarn;
            r.SelectedSymbolEndWarn += R_SelectedSymbolEndWarn;
            r.SelectedSymbolStartWin += R_SelectedSymbolStartWin;
            r.SymbolPutBack += R_SymbolPutBack;
        }
    }

    private void OnDisable()
    {
        location.WinEventHappened -= Location_WinEventHappened;

        foreach (ReelModel r in reel.ReelModels)
        {
            r.SelectedSymbolStartWarn -= R_SelectedSymbolStartWarn;
            r.SelectedSymbolEndWarn -= R_SelectedSymbolEndWarn;
            r.SelectedSymbolStartWin -= R_SelectedSymbolStartWin;
            r.SymbolPutBack -= R_SymbolPutBack;
        }
    }

    private void R_SelectedSymbolStartWarn(object sender, System.EventArgs e)
    {

        // Every reel's start raises the count, as its end lowers it; events from other reels within
        // timeEps of the last one start no further sound loop.
        warningReelCount++;
        if (warnTime < Time.time - timeEps)
        {
            warnTime = Time.time;
            StartCoroutine(PlayWarnSounds());
        }
    }

    private void R_SelectedSymbolEndWarn(object sender, System.EventArgs e)
    {
        // Lowered on every end event, so the loop stops when no reel is warning.
        warningReelCount--;
    }

    /// <summary>
    /// The count is checked before each play and again after each 0.45 second wait, so the loop
    /// ends within 0.45 seconds of the last warning ending.
    /// </summary>
    IEnumerator PlayWarnSounds()
    {
        while (warningReelCount > 0)
        {
            warnSound.PlayAudio();
            yield return new WaitForSeconds(0.45f);
        }
    }

    private void R_SelectedSymbolStartWin(object sender, WinEventArgs e)
    {
        if (winTime < Time.time - timeEps)
        {
            winTime = Time.time;
            // A winId of 1 chooses the match-2 sound; any other value chooses match-3.
            commonSounds.PlayAudio(e.winId == 1 ? bucketMatch2Sound : bucketMatch3Sound);
        }
    }

    private void R_SymbolPutBack(object sender, ReelEventArgs e)
    {
        if (putbackTime < Time.time - timeEps)
        {
            putbackTime = Time.time;
            if (!commonSounds.IsPlayingMandatorySound)
            {
                commonSounds.PlayAudio(bucketRestartSound);
            }
        }
    }

    private void Location_WinEventHappened(object sender, MatchWinEventArgs e)
    {
        // Unlike ReelViewer, no reel's winning state is checked here; any small win plays the
        // sound.
        EndRoundDialogType dialogType = EndlessBoard.GetDialogTypeByWinningAndBet(e.win_coin_count, e.bet);
        if (dialogType != EndRoundDialogType.small_win) return;
        bucketWinSound.PlayAudio();
    }
}
