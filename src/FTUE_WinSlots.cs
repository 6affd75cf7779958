/*
 * Shows a slot tip on the first symbol picked on any reel model of the current reel, keeps it for
 * showTime seconds, then records and hides it. An end-of-round dialog appearing stops that timer
 * and records and hides the tip at once.
 */
using System.Collections;
using UnityEngine;
public class FTUE_WinSlots : MonoBehaviour
{
    [SerializeField]
    private float showTime;
    [SerializeField]
    private ReelManager reelManager;

    private FTUE ftue;
    private FTUEManager ftueManager;
    private EndRoundDialogManager dialogManager;
    private bool wasShown;
    private Coroutine showCoroutine;
    private Reel reel;

    private void Awake()
    {
        ftue = GetComponent<FTUE>();
        ftueManager = GetComponentInParent<FTUEManager>();
        dialogManager = Singleton<EndRoundDialogManager>.Instance;
    }

    private void Start()
    {
    }

    private void OnEnable()
    {
        dialogManager.EndRoundDialogShowed += DialogManager_EndRoundDialogShowed;
        // The reel is stored so OnDisable unsubscribes from the same reel models even if CurrReel
        // has changed since.
        reel = reelManager.CurrReel;
        foreach (var reelModel in reel.ReelModels)
        {
            reelModel.SymbolPicked += Reel_SymbolPicked;
        }
    }

    private void OnDisable()
    {
        dialogManager.EndRoundDialogShowed -= DialogManager_EndRoundDialogShowed;
        foreach (var reelModel in reel.ReelModels)
        {
            reelModel.SymbolPicked -= Reel_SymbolPicked;
        }
    }

    private void Reel_SymbolPicked(object sender, ReelEventArgs e)
    {
        // wasShown stays set, so only the first pick starts the timer.
        if (!wasShown)
        {
            wasShown = true;
            showCoroutine = StartCoroutine(WaitAndHide());
        }
    }

    IEnumerator WaitAndHide()
    {
        ftue.Show();
        yield return new WaitForSeconds(showTime);
        ftueManager.HideFTUE(ftue.Key);
        ftue.Hide();
    }

    void DialogManager_EndRoundDialogShowed(object sender, EndRoundDialogEventArgs e)
    {
        if (showCoroutine != null)
        {
            StopCoroutine(showCoroutine);
        }
        ftueManager.HideFTUE(ftue.Key);
        ftue.Hide();
    }
}
