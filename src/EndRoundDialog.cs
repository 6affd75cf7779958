/*
 * An Animator-driven end-of-round popup that counts a coin total up on screen, plays particles and
 * sounds, and reports when it closes. Init stores the total and a close callback, picks the
 * background sprite and activates the object, whose OnEnable resets the shown count to 0.
 * UpdateCoinCountValue then counts up to the total over 3.5 seconds. Clicks are ignored until
 * UnlockSkipDialog has run; the first click after that jumps to the final total and fires the
 * "Interrupt" trigger, and the next one closes the dialog and runs the callback.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(Animator))]
public class EndRoundDialog : MonoBehaviour
{
    

    [SerializeField]
    private RectTransform coinCountParticles;
    [SerializeField]
    private Sprite emptyBackgroundSprite;
    [SerializeField]
    private Sprite slotBackgroundSprite;
    [SerializeField]
    private Image shadowImage;

	private Animator animator;
    private ParticleSystem regularParticles;
    private ParticleSystem hugeParticles;
    private Text coinCountText;
    private ObjectCollideAndSound sound;
    private Action dialogClosed;
    private Coroutine setValueCoroutine;

    [SerializeField]
    private string _________;    
    [SerializeField]
    private ObjectCollideAndSound voiceover;
    [SerializeField]
    private ObjectCollideAndSound particles;
    [SerializeField]
    private SmartAudio startSound;
    [SerializeField]
    private SmartAudio wordSound;

    private int coinCount;
    private float currentValue;
    private bool dialogClicked;
    private bool isAllowedToSkip;

    #region ### Unity methods ###

    /// <summary>
    /// The first ParticleSystem found among the children becomes the regular effect and the second,
    /// if any, the huge one.
    /// </summary>
    private void Awake()
    {
        animator = GetComponent<Animator>();
        var particleSystems = GetComponentsInChildren<ParticleSystem>();
        if (particleSystems.Length > 0)
        {
            regularParticles = particleSystems[0];
        }

        if (particleSystems.Length > 1)
        {
            hugeParticles = particleSystems[1];
        }

        coinCountText = GetComponentInChildren<Text>();
        sound = GetComponent<ObjectCollideAndSound>();
    }

    private void Start()
    {
       
    }

    /// <summary>
    /// Every activation starts from a shown value of 0, with skipping locked and the huge particles
    /// stopped and cleared.
    /// </summary>
    private void OnEnable()
    {
        currentValue = 0;
        dialogClicked = false;
        isAllowedToSkip = false;
        SetIntValue(0);
        StopHugeParticles(true);
    }

    /// <summary>
    /// Clears the close callback, so each showing needs a fresh Init and a callback from one
    /// showing cannot fire on a later one.
    /// </summary>
    private void OnDisable()
    {
        if (setValueCoroutine != null)
        {
            StopCoroutine(setValueCoroutine);
        }

        dialogClosed = null;
    }

    #endregion

    #region ### Animation controls ###

    private void EmitParticles()
    {
        regularParticles.Play();
        sound.PlayAudio(startSound, false);
    }

    private void EmitParticlesNoSound()
    {
        regularParticles.Play();
    }

    private void EmitParticlesHuge()
    {
        EmitParticlesNoSound();
        if (hugeParticles)
        {
            hugeParticles.Play();
        }
        sound.PlayAudio(wordSound, false);

        voiceover.PlayAudio(null, false);
    }

    private void EmitBothParticles()
    {
        StopHugeParticles();
        EmitParticles();
        var size = coinCountParticles.sizeDelta;
        // Matches the particle area's width to the coin text's width; Abs turns a negative
        // sizeDelta, which a stretched RectTransform can have, into a positive width.
        size.x = coinCountText.GetComponent<RectTransform>().sizeDelta.x;
        size.x = Mathf.Abs(size.x);

        coinCountParticles.sizeDelta = size;

        coinCountParticles.gameObject.SetActive(true);
        StartCoroutine(PlayParticlesSound());
    }

    /// <summary>
    /// Plays the particle sound half a second after the particles start.
    /// </summary>
    private IEnumerator PlayParticlesSound()
    {
        yield return new WaitForSeconds(0.5f);
        particles.PlayAudio(null, true);
    }

    private void UpdateCoinCountValue()
    {
        SetIntValue(coinCount, 3.5f);
    }

    private void UnlockSkipDialog()
    {
        isAllowedToSkip = true;
    }

    /// <summary>
    /// Only one count runs at a time: a running one is stopped before the new one starts.
    /// </summary>
    private void SetIntValue(int value, float duration = 0)
    {
        if (setValueCoroutine != null)
        {
            StopCoroutine(setValueCoroutine);
        }

        setValueCoroutine = StartCoroutine(SetIntValueCoroutine(value, duration));
    }

    /// <summary>
    /// Counts from the floor of currentValue to value, showing the ceiling each frame: from 0 to
    /// 1000 over 3.5 seconds, at 0.01 seconds the lerp gives about 2.86 and 3 is shown. The loop
    /// ends once elapsed time reaches duration and always finishes by showing value exactly; a
    /// duration of 0 shows value at once.
    /// </summary>
    private IEnumerator SetIntValueCoroutine(int value, float duration)
    {
        if (duration > 0)
        {
            var startValue = Mathf.FloorToInt(currentValue);
            var currTime = 0f;
            while (true)
            {
                coinCountText.text = Utils.IntToStrWithSeparator(Mathf.CeilToInt(currentValue));
                currTime += Time.deltaTime;
                currentValue = Mathf.Lerp(startValue, value, currTime / duration);

                if (currTime >= duration)
                {
                    break;
                }

                yield return new WaitForEndOfFrame();
            }
        }

        coinCountText.text = Utils.IntToStrWithSeparator(value);
    }

    /// <summary>
    /// The callback runs before deactivation because OnDisable clears it.
    /// </summary>
    private void CloseDialog()
    {
        StopHugeParticles();
        if (dialogClosed != null)
        {
            dialogClosed.Invoke();
        }

        gameObject.SetActive(false);
    }

    #endregion

    #region ### Animation triggered by UI ###

    public void DialogClick()
    {
        if (!isAllowedToSkip)
        {
            return;
        }

        if (!dialogClicked)
        {
            dialogClicked = true;
            SetIntValue(coinCount);
            animator.SetTrigger("Interrupt");
        }
        else
        {
            CloseDialog();
        }
    }

    #endregion

    #region ### Logical controls ###

    public void Init(int coinCount, bool isSlotWinning, Action onClosed)
    {
        this.coinCount = coinCount;
        dialogClosed = onClosed;
        // Activation runs OnEnable, which resets the shown count but leaves coinCount and the
        // callback set just above.
        gameObject.SetActive(true);

        shadowImage.sprite = isSlotWinning ? slotBackgroundSprite : emptyBackgroundSprite;
    }

    #endregion

    /// <summary>
    /// Stops the huge effect; with clear set it also removes particles already emitted.
    /// </summary>
    private void StopHugeParticles(bool clear = false)
    {
        if (hugeParticles)
        {
            hugeParticles.Stop();
            if (clear)
            {
                hugeParticles.Clear();
            }
        }
    }
}
