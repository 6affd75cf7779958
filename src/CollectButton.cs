/*
 * Runs the collect button. A click, while won money is present, sets the slow-down flags on the
 * user and calls StartMatch. User and bet events keep the glow, particles and interactability in
 * step. The button glows when winnings exist and the balance is below the current bet. A latch
 * blocks repeat clicks until the button has become non-interactable again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
[RequireComponent(typeof(Animator))]
public class CollectButton : MonoBehaviour, IPointerClickHandler {
    private Animator animator;
    private Button button;
    private MatchManager matchManager;
    private User user;
    private ObjectCollideAndSound sound;

    [SerializeField]
    private MetallicParticleController particles;

    /// <summary>
    /// Click latch, cleared on click and set again by ControlInterracting.
    /// </summary>
    [SerializeField]
    private bool IsReallyInterractable = true;

    private void Awake() {
        user = User.Instance;
        matchManager = Location.Instance.MatchManager;
        button = GetComponent<Button>();
        animator = GetComponent<Animator>();
        sound = GetComponent<ObjectCollideAndSound>();
    }

    private void OnEnable() {
        user.MoneyCountChanged += User_MoneyCountChanged;
        user.MoneyWonCountChanged += User_MoneyWonCountChanged;
        matchManager.BetWasSet += MatchManager_BetWasSet;
    }

    private void OnDisable() {
        user.MoneyCountChanged -= User_MoneyCountChanged;
        user.MoneyWonCountChanged -= User_MoneyWonCountChanged;
        matchManager.BetWasSet -= MatchManager_BetWasSet;
    }

    private void User_MoneyCountChanged(object sender, MoneyEventArgs e) {
        // A missing bet counts as 0, so the button never glows then.
        var isBalanceBelowBet = user.MoneyCount < matchManager.BetSize.GetValueOrDefault();
        var isEmitParticles = user.MoneyWonCount > 0;

        // During a slowed count, each balance change with winnings still present bursts three
        // particles and plays a sound. Any other balance change stops the particles.
        if (user.SlowDownMoneyCounter) {
            if (isEmitParticles) {
                particles.EmitParticles(3);
                sound.PlayAudio();
            }
        } else {
            particles.StopEmitParticles();
        }

        animator.SetBool("IsGlowing", isBalanceBelowBet && isEmitParticles);
    }

    private void User_MoneyWonCountChanged(object sender, MoneyEventArgs e) {
        var isBalanceBelowBet = user.MoneyCount < matchManager.BetSize.GetValueOrDefault();
        var isEmitParticles = user.MoneyWonCount > 0;
        // Only a positive won amount makes the button clickable.
        button.interactable = isEmitParticles;

        animator.SetBool("IsGlowing", isBalanceBelowBet && isEmitParticles);
    }

    private void MatchManager_BetWasSet(object sender, System.EventArgs e) {
        var isBalanceBelowBet = user.MoneyCount < matchManager.BetSize.GetValueOrDefault();
        var isEmitParticles = user.MoneyWonCount > 0;
        animator.SetBool("IsGlowing", isBalanceBelowBet && isEmitParticles);
    }

    public void OnPointerClick(PointerEventData eventData) {
        if (button.interactable && IsReallyInterractable) {
            IsReallyInterractable = false;
            StartCoroutine(ControlInterracting());

            user.SlowDownMoneyCounter = true;
            user.SlowDownMoneyWonCounter = true;
            matchManager.StartMatch();
        }
    }

    /// <summary>
    /// Checks every quarter second and re-arms the latch once the button has gone non-interactable,
    /// which happens when the won amount drops to zero. Until then the loop keeps running.
    /// </summary>
    private IEnumerator ControlInterracting() {
        while (true) {
            yield return new WaitForSeconds(0.25f);

            if (!button.interactable && !IsReallyInterractable) {
                IsReallyInterractable = true;
                break;
            }
        }
    }
}
