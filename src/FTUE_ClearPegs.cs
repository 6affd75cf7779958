/*
 * Shows a peg-clearing tip and hides it once three pegs have been cleared, but not before it has
 * been visible for minShowTime seconds. If DependentOn is active in the hierarchy at Start,
 * showing waits for that FTUE's FTUEShown event instead. An end-of-round dialog appearing while
 * the tip is showing hides it at once; hiding records the key with FTUEManager before hiding the
 * tip.
 */
using System;
using System.Collections;
using UnityEngine;
public class FTUE_ClearPegs : MonoBehaviour
{
    [SerializeField]
    private FTUE DependentOn;
    [SerializeField]
    private PegClearableGroupManager pegGroup;
    private FTUE ftue;
    private FTUEManager ftueManager;
    private EndRoundDialogManager dialogManager;
    private bool isShowing;
    private int clearedPegsCount;
    private float minShowTime = 3;
    private float startTime;
    private Coroutine waitAndHide;

    private void Awake()
    {
        ftue = GetComponent<FTUE>();
        ftueManager = GetComponentInParent<FTUEManager>();
        dialogManager = Singleton<EndRoundDialogManager>.Instance;
    }

    private void Start()
    {
        if (DependentOn == null || !DependentOn.gameObject.activeInHierarchy)
        {
            startTime = Time.time;
            isShowing = true;
            ftue.Show();
        }
    }

    private void OnEnable()
    {
        pegGroup.PegCleared += PegGroup_PegCleared;
        dialogManager.EndRoundDialogShowed += DialogManager_EndRoundDialogShowed;
        if (DependentOn != null)
        {
            DependentOn.FTUEShown += DependentOn_FTUEShown;
        }
    }

    private void OnDisable()
    {
        pegGroup.PegCleared -= PegGroup_PegCleared;
        dialogManager.EndRoundDialogShowed -= DialogManager_EndRoundDialogShowed;
        if (DependentOn != null)
        {
            DependentOn.FTUEShown -= DependentOn_FTUEShown;
        }
    }

    void DependentOn_FTUEShown(object sender, EventArgs e)
    {
        if (!isShowing)
        {
            startTime = Time.time;
            ftue.Show();
            isShowing = true;
        }
    }

    void PegGroup_PegCleared(object sender, EventArgs e)
    {
        if (isShowing)
        {
            clearedPegsCount++;
            if (clearedPegsCount == 3)
            {
                // Remaining visible time: shown 1.2 seconds ago gives 3 - 1.2 = 1.8 seconds of
                // delay; shown 5 seconds ago gives -2, which Clamp raises to 0.
                var delay = minShowTime - (Time.time - startTime);
                delay = Mathf.Clamp(delay, 0, delay);
                if (waitAndHide == null)
                {
                    waitAndHide = StartCoroutine(HideWithDelay(delay));
                }
            }
        }
    }

    void DialogManager_EndRoundDialogShowed(object sender, EndRoundDialogEventArgs e)
    {
        if (isShowing)
        {
            // A pending delayed hide is stopped so the tip is hidden immediately instead of a
            // second time later.
            if (waitAndHide != null)
            {
                StopCoroutine(waitAndHide);
            }
            StartCoroutine(HideWithDelay(0.0f));
        }
    }

    IEnumerator HideWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        ftueManager.HideFTUE(ftue.Key);
        ftue.Hide();
    }
}
