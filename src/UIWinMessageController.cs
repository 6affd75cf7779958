/*
 * Animates one floating win label. Init starts a coroutine that hides the label and its background
 * and waits the given delay. It then sets the text and tweens both pieces upward, fading them in
 * and out over AnimationTime. It also starts the child ParticleController and plays a sound. The
 * completion and money callbacks are combined into one delegate that fires at most once, from
 * HideAndSave (called when the particles finish) or from OnDestroy. If a pool parent is given,
 * HideAndSave reparents and deactivates the message for reuse; otherwise it is destroyed.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIWinMessageController : MonoBehaviour
{
    [SerializeField] private AnimationCurve moveAnimation;

    /// <summary>
    /// ParticleController reads this as its start delay, so particles begin as the label animation
    /// ends.
    /// </summary>
    public float AnimationTime = 1.25f;
    /// <summary>
    /// ParticleController reads this to set its emission rate. Init clamps it to 0..1.
    /// </summary>
    public float WinImportance = 0.5f;

    private Text valueLbl;
    private Image background;
    private ObjectCollideAndSound sound;

    private int value;

    private Action onShowingCompleted;
    private Vector2 originalPosition;
    private Vector2 bgOriginalPosition;
    private Transform parentForDestroyedObjects;
    private Coroutine destroyCoroutine;

    #region Manage Methods

    private void Awake()
    {
        valueLbl = gameObject.GetComponentInChildren<Text>();
        background = gameObject.GetComponentInChildren<Image>();

        originalPosition = valueLbl.rectTransform.anchoredPosition;
        bgOriginalPosition = background.rectTransform.anchoredPosition;
        sound = GetComponent<ObjectCollideAndSound>();
    }

    void Start()
    {
    }
    
   void OnEnable()
    {
        // Each enable starts a 15-second timer that destroys the object. OnDisable stops it, so a
        // pooled, inactive message survives until it is used again.
        destroyCoroutine = StartCoroutine(DisableAndDestroy());
    }

    void OnDisable() 
    {
        StopCoroutine(destroyCoroutine);
    }

    private void OnDestroy()
    {
        InvokeAndClearEvents();
    }

    private void InvokeAndClearEvents()
    {
        // Nulling after the call keeps the callbacks from firing twice when HideAndSave and
        // OnDestroy both run.
        if (onShowingCompleted != null)
        {
            onShowingCompleted();
            onShowingCompleted = null;
        }
    }

    #endregion

    /// <summary>
    /// Function initializes message. Call it before displaying message
    /// </summary>
    /// <param name="value">Money added to account</param>
    /// <param name="winImportance">Some kind of importance, should be -> [0; 1]</param>
    /// <param name="delay">Delay before start animation</param>
    /// <param name="onCompleted">Callback to invoke after message completed</param>    
    /// <param name="parentForDestroyedObjects">Transform parent for destroyed objects, not required</param>
    public void Init(int value, float winImportance = 0.5f, float delay = 0, System.Action onCompleted = null, System.Action onMoneyTransferred = null, Transform parentForDestroyedObjects = null)
    {
        StartCoroutine(InitCoroutine(value, winImportance, delay, onCompleted, onMoneyTransferred, parentForDestroyedObjects));

    }

    private IEnumerator InitCoroutine(int value, float winImportance = 0.5f, float delay = 0, System.Action onCompleted = null, System.Action onMoneyTransferred = null, Transform parentForDestroyedObjects = null)
    {
        // Hidden during the delay so stale text from a reused message doesn't show.
        Utils.SetAlpha(valueLbl, 0f);
        Utils.SetAlpha(background, 0f);

        yield return new WaitForSeconds(delay);

        ResetTextLbl();
        WinImportance = Mathf.Clamp01(winImportance);
        valueLbl.text = Utils.IntToStrWithSeparator(value);

        onShowingCompleted = onCompleted;
        // Adding to a possibly null delegate is valid in C#, and one call then runs both
        // callbacks.
        onShowingCompleted += onMoneyTransferred;

        if (parentForDestroyedObjects != null)
        {
            this.parentForDestroyedObjects = parentForDestroyedObjects;
        }
        else
        {
            // With no pool, the object is destroyed after AnimationTime, and OnDestroy then
            // invokes the callbacks.
            Destroy(gameObject, AnimationTime);
        }

        float hideTextDelay = 0.25f;
        // The label rises 40 units and the background ends 8 units below the label's target.
        Vector3 moveTo = valueLbl.rectTransform.anchoredPosition + new Vector2(0, 40);
        Vector3 moveToBG = moveTo + new Vector3(0,-8,0);

        LeanTween.move(valueLbl.rectTransform, moveTo, AnimationTime).setEase(moveAnimation);            
        LeanTween.move(background.rectTransform, moveToBG, AnimationTime).setEase(moveAnimation);            

        LeanTween.alphaText(valueLbl.rectTransform, 1f, hideTextDelay).setEase(LeanTweenType.easeOutQuad);
        // Fade-in takes 0.25 s, and fade-out starts at AnimationTime minus 0.25 (1.0 s with 1.25),
        // so alpha reaches 0 as the move ends.
        LeanTween.alphaText(valueLbl.rectTransform, 0f, hideTextDelay).setEase(LeanTweenType.easeInQuad).setDelay(AnimationTime - hideTextDelay);
        
        LeanTween.alpha(background.rectTransform, 1f, hideTextDelay).setEase(LeanTweenType.easeOutQuad);
        LeanTween.alpha(background.rectTransform, 0f, hideTextDelay).setEase(LeanTweenType.easeInQuad).setDelay(AnimationTime - hideTextDelay);

        var particles = GetComponentInChildren<ParticleController>();
        particles.PrepareParticles();

        // The sound plays 0.9 s after the tweens start.
        yield return new WaitForSeconds(0.9f);
        sound.PlayAudio(null, true);
    }

    public void HideAndSave()
    {
        InvokeAndClearEvents();

        // Uses Unity's implicit bool, so both a null and a destroyed transform take the destroy
        // branch.
        if (parentForDestroyedObjects)
        {
            transform.SetParent(parentForDestroyedObjects);
            gameObject.SetActive(false);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void ResetTextLbl()
    {
        valueLbl.text = string.Empty;
        // Restores the positions saved in Awake so a reused message rises from its original place,
        // not from where the last tween left it.
        valueLbl.rectTransform.anchoredPosition = originalPosition;
        background.rectTransform.anchoredPosition = bgOriginalPosition;
    }

    private IEnumerator DisableAndDestroy()
    {
        yield return new WaitForSeconds(15);
        Destroy(gameObject);
    }
}
