/*
 * Drives the store's animated bonus panel from a UserBonus. SetBonus stores the bonus and a
 * timestamp; nothing is drawn before Start runs, and Start replays the stored bonus. Every frame
 * Update advances the bonus by the time since its last stamp, redraws only when its ready or
 * wait-mode state changes, and refreshes the countdown text while waiting. Animation events call
 * the Anim_ methods, which set the flags that keep ShowBonus and HideBonus triggers from firing
 * during the opening animation or twice in a row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;
using Assets.Platform.WebApi;
using Assets.Platform.WebApi.DTO;
using Assets.Platform.WebApi.Core;
using Assets.Platform.SimpleSound.Scripts;


public class BonusView : MonoBehaviour
{
    [SerializeField]
    private Text currentBonusText;

    [SerializeField]
    private Text currentBonusValue;

    [SerializeField]
    private Text nextBonusText;

    [SerializeField]
    private Text nextBonusValue;

    [SerializeField]
    private Text nextBonusTimer;

    private SimpleSoundHelper soundHelper;

    private Animator animator;

    private MetallicParticleController particleController;

    private UserBonus currentBonus;

    private float currentBonusTime;

    /// <summary>
    /// True from OnEnable until the opening animation calls Anim_UnlockBonusOpening; while true,
    /// ShowBonusPanel sends no trigger.
    /// </summary>
    private bool isInOpeningSequence = false;

    /// <summary>
    /// Set by the show and hide animation events, so a trigger is only sent when the panel is in
    /// the opposite state.
    /// </summary>
    private bool isBonusShowing = false;

    //Old state for saving between Update calls 
    private bool oldIsReadyToBeShownInStore;

    private bool oldIsInWaitMode;

    /// <summary>
    /// Set in Start; until then SetBonus only stores its argument.
    /// </summary>
    private bool isInited = false;

    void Awake()
    {
        animator = GetComponent<Animator>();
        soundHelper = SimpleSoundHelper.Instance;
        // The particle controller is looked up among the parent's children, so this view needs a
        // parent.
        particleController = transform.parent.GetComponentInChildren<MetallicParticleController>();
    }

    void Start()
    {
        isInited = true;
        SetBonus(currentBonus);
    }

    void OnEnable()
    {
        isInOpeningSequence = true;
        isBonusShowing = false;
        animator.SetBool("IsBonusAvailableOnStart", false);

        // Update does not run while disabled, so the bonus is caught up from the last stamp and
        // redrawn instantly before the animator bool is set.
        if (currentBonus != null)
        {
            currentBonus.UpdateBonusCorrespondToTime(currentBonusTime);
            currentBonusTime = Time.realtimeSinceStartup;
            UpdateUI(true);
            animator.SetBool("IsBonusAvailableOnStart", currentBonus.IsReadyToBeShownInStore());
        }
    }

    public void Anim_UnlockBonusOpening()
    {
        isInOpeningSequence = false;
    }

    public void Anim_BonusShow()
    {
        isBonusShowing = true;
    }

    public void Anim_BonusHide()
    {
        isBonusShowing = false;
    }

    public void Anim_BonusModeSwitched()
    {
        // Restores normal switch speed after an instant switch sped it up tenfold.
        animator.SetFloat("SwitchSpeedMultiplier", 1f);
    }

    public void SetBonus(UserBonus bonus)
    {
        currentBonus = bonus;
        currentBonusTime = Time.realtimeSinceStartup;

        if (!isInited)
        {
            return;
        }

        if (currentBonus != null)
        {
            UpdateUI(isInOpeningSequence);

            // During the opening sequence the panel is not triggered; the animator bool decides
            // what plays when the opening finishes. Afterwards only a bonus ready to be shown
            // opens it.
            if (isInOpeningSequence)
            {
                animator.SetBool("IsBonusAvailableOnStart", currentBonus.IsReadyToBeShownInStore());
            }
            else if (currentBonus.IsReadyToBeShownInStore())
            {
                ShowBonusPanel();
            }

        } else
        {
            HideBonusPanel();
        }
    }

    public void Collect()
    {
        soundHelper.PlayButtonTap();
        particleController.EmitParticles();
    }

    private void UpdateUI(bool switchInstantly = false)
    {
        // A multiplier of 10 makes mode switches near-instant; 1 is normal speed.
        animator.SetFloat("SwitchSpeedMultiplier", switchInstantly ? 10f : 1f);

        //Storing checking old state for presering Unity Mechanim instant update
        oldIsReadyToBeShownInStore = currentBonus.IsReadyToBeShownInStore();
        oldIsInWaitMode = currentBonus.IsInWaitMode();

        if (currentBonus.IsReadyToBeShownInStore())
        {
            ShowBonusPanel();

            // Only the first item's amount is shown, cast to int.
            decimal amount = currentBonus.Items.FirstOrDefault().Amount;

            if (currentBonus.IsInWaitMode())
            {
                // WaitMode is triggered only if the wait layout is not already visible, so
                // repeated redraws do not queue the trigger again.
                if (!nextBonusText.isActiveAndEnabled) {
                    animator.SetTrigger("WaitMode");
                }

                nextBonusText.text = "NEXT BONUS";
                nextBonusValue.text = StoreUtils.IntToStrWithSeparator((int)amount);
				TimeSpan timer = currentBonus.Timer;
                // Shown as hours:minutes:seconds, e.g. 1 h 5 min 9 s becomes "1:05:09".
                nextBonusTimer.text = string.Format("{0}:{1:D2}:{2:D2}", timer.Hours, timer.Minutes, timer.Seconds);

            } else
            {
                if (!currentBonusText.isActiveAndEnabled) {
                    animator.SetTrigger("GiftMode");
                }

                currentBonusText.text = currentBonus.Title;
                currentBonusValue.text = StoreUtils.IntToStrWithSeparator((int)amount);
            }

        } else
        {
            HideBonusPanel();
        }
    }

    private void ShowBonusPanel()
    {
        if (!isInOpeningSequence && !isBonusShowing)
        {
            animator.SetTrigger("ShowBonus");
        }

    }

    private void HideBonusPanel()
    {
        if (isBonusShowing)
        {
            animator.SetTrigger("HideBonus");
        }

    }

    void Update()
    {
        if (currentBonus != null)
        {
            // The previous stamp is passed before restamping, so each call covers the time since
            // the last one.
            currentBonus.UpdateBonusCorrespondToTime(currentBonusTime);
            currentBonusTime = Time.realtimeSinceStartup;

            bool readyToBeShownInStore = currentBonus.IsReadyToBeShownInStore();
            bool isInWaitMode = currentBonus.IsInWaitMode();
            
            if (isInited)
            {
                //Checking old state for preering Unity Mechanim instant update
                if (readyToBeShownInStore != oldIsReadyToBeShownInStore || isInWaitMode != oldIsInWaitMode)
                {
                    UpdateUI();
                }

                //Update UI count down every frame
                if (readyToBeShownInStore && isInWaitMode)
                {                    
                    TimeSpan timer = currentBonus.Timer;
                    nextBonusTimer.text = string.Format("{0}:{1:D2}:{2:D2}", timer.Hours, timer.Minutes, timer.Seconds);
                }
            }

        }
    }

}
