/*
 * Hides the footer button with the hide trigger when a match starts and shows it with the show
 * trigger when the match ends.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class FooterBtnAnimation : MonoBehaviour
{
    private Animator animator;

    private MatchManager matchManager;

    private void Awake()
    {
        // The manager is fetched in Awake so that OnEnable can subscribe right away.
        matchManager = Location.Instance.MatchManager;
        animator = GetComponent<Animator>();
    }

    private void Start()
    {

    }

    private void OnEnable()
    {
        matchManager.MatchStarted += MatchManager_MatchStarted;
        matchManager.MatchEnded += MatchManager_MatchEnded;
    }

    private void OnDisable()
    {
        matchManager.MatchStarted -= MatchManager_MatchStarted;
        matchManager.MatchEnded -= MatchManager_MatchEnded;
    }

    private void MatchManager_MatchEnded(object sender, System.EventArgs e)
    {
        animator.SetTrigger("show");
    }

    private void MatchManager_MatchStarted(object sender, System.EventArgs e)
    {
        animator.SetTrigger("hide");
    }
}
