/*
 * Drives the main drop button. A click asks the ball generator for a new ball at the current bet,
 * but only when a coin may be dropped and the balance covers the bet. Each CoinDropped event from
 * the match manager stamps the time into a list of occupied slots. Update keeps the button
 * disabled while that list holds maxCoinCount stamps newer than maxCoinTime seconds, or while
 * SetRealInterractability has turned it off. Press and release animations and click sounds follow
 * the same state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BigButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    [SerializeField]
    private Transform m_bigButton;

    [SerializeField]
    private BallGenerator m_ballGenerator;

    [SerializeField]
    private SmartAudio[] pressButtonSounds;

    [SerializeField]
    private SmartAudio inactivePressButtonSound;

    private Animator buttonAnimator;

    private Animator animator;

    private Text[] texts;

    private Button button;

    private MatchManager matchManager;

    private User user;

    /// <summary>
    /// Default limits, replaced at runtime by the callbacks that the two debug params receive in
    /// OnEnable.
    /// </summary>
    private int maxCoinCount = 6;

    private float maxCoinTime = 3f;

    [SerializeField]
    private SmartDebugParam m_maxCoinCountSR;

    [SerializeField]
    private SmartDebugParam m_maxCoinTimeSR;

    /// <summary>
    /// Holds the Time.time of each recent coin drop. Update prunes stamps older than maxCoinTime,
    /// so with the defaults six drops within three seconds disable the button until the oldest
    /// stamp ages out.
    /// </summary>
    private List<float> occupiedCoinSlots;

    private bool isAvailableSlots;

    private ObjectCollideAndSound sound;

    private bool isReallyInterractable = true;

    private void Awake()
    {
        matchManager = Location.Instance.MatchManager;
        user = User.Instance;
        occupiedCoinSlots = new List<float>();
        sound = GetComponent<ObjectCollideAndSound>();
    }

    private void Start()
    {
        if (m_bigButton)
        {
            buttonAnimator = m_bigButton.GetComponentInChildren<Animator>();
        }
        
        animator = GetComponent<Animator>();
        texts = GetComponentsInChildren<Text>();
        button = GetComponent<Button>();
        SetTextsValue("DROP");
        animator.SetBool("IsBet", false);
    }

    private void OnEnable()
    {
        matchManager.CoinDropped += MatchManager_CoinDropped;

        // The callback rounds the incoming value to the nearest whole count. Cleanup in OnDisable
        // releases both params again.
        m_maxCoinCountSR.Initialize((float x) =>
        {
            maxCoinCount = Mathf.RoundToInt(x);
        });

        m_maxCoinTimeSR.Initialize((float x) =>
        {
            maxCoinTime = x;
        });
    }

    private void OnDisable()
    {
        matchManager.CoinDropped -= MatchManager_CoinDropped;

        m_maxCoinCountSR.Cleanup();
        m_maxCoinTimeSR.Cleanup();
    }

    private void Update()
    {
        // The button accepts input only while fewer than maxCoinCount drops are stamped and the
        // external flag allows it.
        button.interactable = (occupiedCoinSlots.Count < maxCoinCount) && isReallyInterractable;
        occupiedCoinSlots.RemoveAll(i => i < Time.time - maxCoinTime);
    }

    private void Match_Ended(object sender, EventArgs e)
    {
        button.interactable = true;
        animator.SetBool("IsBet", true);
        SetTextsValue("BET");
    }

    private void Match_Started(object sender, EventArgs e)
    {
        animator.SetBool("IsBet", false);
        SetTextsValue("DROP");
    }

    private void MatchManager_CoinDropped(object sender, CoinDropEventArgs e)
    {
        // A coin drop resumes a stopped match.
        if (matchManager.IsStopped)
        {
            matchManager.UnstopCurrentMatch();
        }

        var match = matchManager.CurrentMatch;
        // Only matches with a coin allowance change interactability here. The button goes inactive
        // once no coins are left.
        if (match.CoinCountLeft.HasValue)
        {
            button.interactable = match.CoinCountLeft.HasValue && match.CoinCountLeft.Value > 0;
        }

        occupiedCoinSlots.Add(Time.time);
    }

    private void SetTextsValue(string value)
    {
        foreach (var t in texts)
        {
            t.text = value; 
        }
    }

    /// <summary>
    /// External gate, combined with the slot limit in Update.
    /// </summary>
    public void SetRealInterractability(bool isInterractable)
    {
        isReallyInterractable = isInterractable;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // A disabled button plays no press animation. The click handler gives it the inactive
        // sound instead.
        if (!button.interactable)
        {
            return;
        }

        if (buttonAnimator)
        {
            if (matchManager.IsMatchNeedsToBeStarted || matchManager.IsCoinCanBeDropped)
            {
                buttonAnimator.SetTrigger("Press");
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (buttonAnimator)
        {
            if (matchManager.IsMatchNeedsToBeStarted || matchManager.IsCoinCanBeDropped)
            {
                buttonAnimator.SetTrigger("Release");
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!button.interactable)
        {
            if (sound != null)
            {
                sound.PlayAudio(inactivePressButtonSound);
            }

            return;
        }

        // A ball is spawned only when the match accepts coins, a bet is set and the balance covers
        // it. Slots are counted from CoinDropped events, not from clicks.
        if (matchManager.IsCoinCanBeDropped && matchManager.BetSize.HasValue)
        {
            if (matchManager.BetSize.HasValue)
            {
                if (user.MoneyCount >= matchManager.BetSize.Value)
                {
                    if (sound != null && pressButtonSounds.Length > 0)
                    {
                        // The sound is picked by how many slots are occupied, capped at the last
                        // entry. With four sounds, two recent drops play index 2 and ten play
                        // index 3.
                        var i = Mathf.Clamp(occupiedCoinSlots.Count, 0, pressButtonSounds.Length - 1);
                        sound.PlayAudio(pressButtonSounds[i]);
                    }

                    m_ballGenerator.GenerateNew(matchManager.BetSize.Value);
                }
            }
        }
    }
}
