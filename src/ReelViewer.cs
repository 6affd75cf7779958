/*
 * Draws one reel's symbols on a rotating wheel and drives its animators and sounds from the events
 * a ReelModel raises. Each added symbol is cloned from a spawner transform under the center, and
 * the spawner then turns one segment so symbols sit 48 degrees apart in order of addition. Every
 * frame while the motor rotates, the center's z angle is matched against each symbol's segment and
 * the hit is reported back to the model. Pick, put-back, warn, win, time and pause events set
 * triggers on the reel, symbol and timer animators. On a small win for this winning reel, a copy
 * of the picked symbol flies to the win message.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class ReelViewer : MonoBehaviour
{
    [SerializeField]
    private ReelModel reelModel;
    public string ___________;
    [SerializeField]
    private Transform center;
    [SerializeField]
    private Transform spawnerCenter;
    [SerializeField]
    private Transform spawnerSymbol;
    [SerializeField]
    private Animator timerAnimator;
    [SerializeField]
    private RuntimeAnimatorController symbolAnimatorController;
    public string ____________;
    [SerializeField]
    private SmartAudio bucketActivateSound;
    [SerializeField]
    private SmartAudio bucketReactivateSound;

    /// <summary>
    /// Found among the children in Awake; the pick, configure, put-back, pause and resume handlers
    /// tell it which symbol to show or reset it.
    /// </summary>
    private Motor motor;
    ObjectCollideAndSound sound;
    /// <summary>
    /// Kept in the order symbols were added, which matches their order around the wheel; the pick
    /// and configure handlers depend on these indices.
    /// </summary>
    private List<Symbol> symbols;
    /// <summary>
    /// Angular width in degrees of one symbol slot; with halfSegmentSize a symbol centred at 96
    /// covers 72 to 120, so a center angle of 100 selects it.
    /// </summary>
    private float segmentSize = 48f;
    private RectTransform centerRectTrfm;
    private float halfSegmentSize;
    /// <summary>
    /// Set by SymbolSelected and handed back to the motor when the reel pauses; stays null until
    /// the first selection event.
    /// </summary>
    private Symbol currSelectedSymbol;
    private Animator animator;
    /// <summary>
    /// Animator of the symbol last picked; Update, the warn, win and pause handlers act on it, and
    /// the small-win flight clones its game object.
    /// </summary>
    private Animator symbolAnimator;
    /// <summary>
    /// Lets Update fire FadeOut once per pick; it is cleared on pick, on put back, and at the end
    /// of a warn while time remains.
    /// </summary>
    private bool isFadeOutPlayed;
    private Location location;

    private void Awake()
    {
        location = Singleton<Location>.Instance;
        animator = GetComponent<Animator>(); //required component is root game object
        centerRectTrfm = center.GetComponent<RectTransform>();
        motor = GetComponentInChildren<Motor>();
        symbols = new List<Symbol>();
        sound = GetComponent<ObjectCollideAndSound>();
        halfSegmentSize = segmentSize / 2f;

        // Destroys Symbol objects already in the hierarchy so that only symbols created from model
        // events exist; the list itself starts empty.
        CleanUpSymbols();
    }

    private void OnEnable()
    {
        reelModel.SymbolAdded += ReelModel_OnSymbolAdded;
        reelModel.SymbolRemoved += ReelModel_OnSymbolRemoved;
        reelModel.SymbolPicked += ReelModel_SymbolPicked;
        reelModel.SymbolPutBack += ReelModel_SymbolPutBack;
        reelModel.SymbolSelected += ReelModel_SymbolSelected;
        reelModel.ReelConfigured += ReelModel_ReelConfigured;
        reelModel.SelectedSymbolStartWarn += ReelModel_SelectedSymbolStartWarn;
        reelModel.SelectedSymbolEndWarn += ReelModel_SelectedSymbolEndWarn;
        reelModel.SelectedSymbolStartWin += ReelModel_SelectedSymbolStartWin;
        reelModel.SelectedSymbolEndWin += ReelModel_SelectedSymbolEndWin;
        reelModel.SelectedSymbolTimeAdded += ReelModel_SelectedSymbolTimeAdded;
        reelModel.PauseReel += ReelModel_PauseReel;
        reelModel.ResumeReel += ReelModel_ResumeReel;
        location.WinEventHappened += Location_WinEventHappened;
    }

    /// <summary>
    /// Mirrors OnEnable one for one, so a disabled viewer receives no events from the model or the
    /// location.
    /// </summary>
    private void OnDisable()
    {
        reelModel.SymbolAdded -= ReelModel_OnSymbolAdded;
        reelModel.SymbolRemoved -= ReelModel_OnSymbolRemoved;
        reelModel.SymbolPicked -= ReelModel_SymbolPicked;
        reelModel.SymbolPutBack -= ReelModel_SymbolPutBack;
        reelModel.SymbolSelected -= ReelModel_SymbolSelected;
        reelModel.ReelConfigured -= ReelModel_ReelConfigured;
        reelModel.SelectedSymbolStartWarn -= ReelModel_SelectedSymbolStartWarn;
        reelModel.SelectedSymbolEndWarn -= ReelModel_SelectedSymbolEndWarn;
        reelModel.SelectedSymbolStartWin -= ReelModel_SelectedSymbolStartWin;
        reelModel.SelectedSymbolEndWin -= ReelModel_SelectedSymbolEndWin;
        reelModel.SelectedSymbolTimeAdded -= ReelModel_SelectedSymbolTimeAdded;
        reelModel.PauseReel -= ReelModel_PauseReel;
        reelModel.ResumeReel -= ReelModel_ResumeReel;
        location.WinEventHappened -= Location_WinEventHappened;
    }

    private void Update()
    {
        // Checking current symbols
        if (motor.IsActiveAndRotates)
        {
            foreach (Symbol s in symbols)
            {
                float angleCurr = centerRectTrfm.rotation.eulerAngles.z;
                float angleMin = s.CentreAngle - halfSegmentSize;
                float angleMax = s.CentreAngle + halfSegmentSize;

                // The loop stops at the first symbol whose segment holds the center angle, so at
                // most one symbol is reported per frame.
                if (Utils.isAngleInRange(angleCurr, angleMin, angleMax))
                {
                    reelModel.UpdateCurrentSymbol(s.SymbolType);
                    break;
                }
            }
        }
        
        // Once the model's display timer falls to 0.5 seconds or less the picked symbol fades out;
        // the flag keeps the trigger from being set again on later frames.
        if(reelModel.CurrDisplayTimer <= 0.5f && symbolAnimator && !isFadeOutPlayed)
        {
            isFadeOutPlayed = true;
            symbolAnimator.SetTrigger("FadeOut");
        }
    }

    private void ReelModel_OnSymbolRemoved(object sender, ReelEventArgs e)
    {
        // Only the first symbol of the given type is removed; if none matches, nothing changes.
        Symbol symToRemove = symbols.FirstOrDefault(i => i.SymbolType == e.symbol);
        if(symToRemove != null)
        {
            symbols.Remove(symToRemove);
            Destroy(symToRemove.gameObject);
        }
    }

    private void ReelModel_OnSymbolAdded(object sender, ReelEventArgs e)
    {
        Transform symTrfm = Instantiate(spawnerSymbol);
        symTrfm.name = "Symbol";

        symTrfm.SetParent(center);
        symTrfm.SetAsLastSibling();
        symTrfm.localScale = Vector3.one;
        // Places the clone at the spawner's world position and rotation, expressed in the center's
        // local space, so it sits on the wheel where the spawner points.
        symTrfm.localPosition = center.InverseTransformPoint(spawnerSymbol.position);

        symTrfm.localRotation = Quaternion.Inverse(center.rotation) * spawnerSymbol.rotation;
        RectTransform rectTrfm = symTrfm.GetComponent<RectTransform>();

        //negative in order to override Utils.GetPositiveAngle
        float currSymAngle = Utils.GetPositiveAngle(-rectTrfm.localRotation.eulerAngles.z);

        Symbol symbol = symTrfm.gameObject.AddComponent<Symbol>();
        symbol.Init((st) => reelModel.GetReelManager().GetSprite(st), e.symbol, currSymAngle);
        symbol.UpdateImage();

        // Turning the spawner after each add is what spaces the symbols; the next one lands one
        // segment further round.
        spawnerCenter.Rotate(Vector3.forward, segmentSize, Space.Self);
        symbols.Add(symbol);
    }

    private void ReelModel_SymbolPicked(object sender, ReelEventArgs e)
    {
        List<SymbolType> symbolTypes = symbols.Select(i => i.SymbolType).ToList();
        // The search starts at index 1, so a type found both at slot 0 and later resolves to the
        // later slot; with types A, B, A, picking A gives index 2. Otherwise the first match, or
        // null, is used.
        int indexOfSymbolType = symbolTypes.IndexOf(e.symbol, 1);
        Symbol symbolToSelect = null;
        if (indexOfSymbolType >= 0)
        {
            symbolToSelect = symbols[indexOfSymbolType];
        }
        else
        {
            symbolToSelect = symbols.FirstOrDefault(i => i.SymbolType == e.symbol);
        }

        motor.SelectSymbol(symbolToSelect);
        isFadeOutPlayed = false;
        // The stale Normal and Win triggers are cleared so a queued one cannot override the
        // highlight.
        animator.SetTrigger("Highlight");
        animator.ResetTrigger("Normal");
        animator.ResetTrigger("Win");
        if (symbolToSelect != null)
        {
            symbolAnimator = symbolToSelect.GetComponent<Animator>();
            // A symbol without an Animator gets one added; only an existing one has FadeIn set and
            // old triggers cleared. Both then receive the shared controller and are enabled.
            if (symbolAnimator == null)
            {
                symbolAnimator = symbolToSelect.gameObject.AddComponent<Animator>();
            }
            else
            {
                symbolAnimator.SetTrigger("FadeIn");
                symbolAnimator.ResetTrigger("FadeOut"); //don't touch it. Symbol's animator has "Has Exit Time" flag
                symbolAnimator.ResetTrigger("Selected");
                symbolAnimator.ResetTrigger("Warn");
            }
            symbolAnimator.runtimeAnimatorController = symbolAnimatorController;
            symbolAnimator.enabled = true;
        }

        // CollapseTime is set to 1 divided by the time left minus 0.2; with 2.2 seconds left it is
        // 0.5. The check skips the division when 0.2 seconds or less remain.
        if (timerAnimator && reelModel.CurrDisplayTimer > 0.2f)
        {
            timerAnimator.SetTrigger("Expand");
            timerAnimator.SetFloat("CollapseTime", 1f / (reelModel.CurrDisplayTimer - 0.2f));
        }

        sound.PlayAudio(bucketActivateSound);
    }

    private void ReelModel_SymbolPutBack(object sender, ReelEventArgs e)
    {
        // Returns the motor and the reel animator to their normal state and re-arms the fade-out
        // for the next pick.
        motor.Reset();
        animator.SetTrigger("Normal");
        isFadeOutPlayed = false;
        
        if (timerAnimator)
        {
            timerAnimator.ResetTrigger("Expand");
            timerAnimator.SetTrigger("Collapse");
        }
    }

    private void ReelModel_SymbolSelected(object sender, ReelEventArgs e)
    {
        currSelectedSymbol = symbols.FirstOrDefault(i => i.SymbolType == e.symbol);
    }

    private void ReelModel_ReelConfigured(object sender, System.EventArgs e)
    {
        motor.RotationSpeed = reelModel.MotorRotationSpeed;
        // With at least two symbols the motor selects the one at index 1; with zero or one it
        // keeps its current selection.
        Symbol[] syms = symbols.ToArray();
        if (syms.Length > 1)
        {
            motor.SelectSymbol(syms[1]);
        }
    }

    private void ReelModel_SelectedSymbolStartWin(object sender, WinEventArgs e)
    {
        animator.SetTrigger("Win");

        if (symbolAnimator)
        {
            symbolAnimator.SetTrigger("Selected");
        }

        if (timerAnimator)
        {
            timerAnimator.ResetTrigger("Collapse");
            timerAnimator.SetTrigger("Expand");
            // Unlike the pick and time-added handlers, CollapseTime is set to 0 here rather than
            // derived from the time left.
            timerAnimator.SetFloat("CollapseTime", 0f);
        }
    }

    private void ReelModel_SelectedSymbolEndWin(object sender, WinEventArgs e)
    {
        animator.SetTrigger("Highlight");

        // As on a pick, the collapse speed is set only while more than 0.2 seconds are left.
        if (reelModel.CurrDisplayTimer > 0)
        {
            if (timerAnimator && reelModel.CurrDisplayTimer > 0.2f)
            {
                timerAnimator.SetFloat("CollapseTime", 1f / (reelModel.CurrDisplayTimer - 0.2f));
            }
            if (symbolAnimator)
            {
                symbolAnimator.SetTrigger("Selected");
            }
        }
        else if (timerAnimator)
        {
            // With no time left the timer collapses instead of having its speed recomputed.
            timerAnimator.SetTrigger("Collapse");
            timerAnimator.ResetTrigger("Expand");
        }
    }

    private void ReelModel_SelectedSymbolStartWarn(object sender, System.EventArgs e)
    {
        animator.SetTrigger("Highlight");
        if (symbolAnimator)
        {
            symbolAnimator.SetTrigger("Warn");
        }
    }

    private void ReelModel_SelectedSymbolEndWarn(object sender, System.EventArgs e)
    {
        animator.SetTrigger("Highlight");
        // The fade-out is re-armed and the symbol set back to Selected only while display time
        // remains.
        if (reelModel.CurrDisplayTimer > 0)
        {
            isFadeOutPlayed = false;
            if (symbolAnimator)
            {
                symbolAnimator.SetTrigger("Selected");
            }
        }
    }

    private void ReelModel_SelectedSymbolTimeAdded(object sender, System.EventArgs e)
    {
        // Adding time re-expands the timer and recomputes its speed from the new time left, as on
        // a pick.
        if (timerAnimator && reelModel.CurrDisplayTimer > 0.2f)
        {
            timerAnimator.SetTrigger("Expand");
            timerAnimator.SetFloat("CollapseTime", 1f / (reelModel.CurrDisplayTimer - 0.2f));
        }

        // The reactivate sound is skipped while a mandatory sound is playing.
        if (!sound.IsPlayingMandatorySound)
        {
            sound.PlayAudio(bucketReactivateSound);
        }
    }

    private void CleanUpSymbols()
    {
        // This local array shadows the symbols field, which is left unchanged.
        var symbols = GetComponentsInChildren<Symbol>();
        for (int i = symbols.Length - 1; i >= 0; i--)
        {
            Destroy(symbols[i].gameObject);
        }
    }

    private void ReelModel_ResumeReel(object sender, System.EventArgs e)
    {
        if (timerAnimator)
        {
            timerAnimator.enabled = true;
        }

        if (symbolAnimator)
        {
            symbolAnimator.enabled = true;
        }

        // The motor is reset on resume only if the model is no longer active.
        if (!reelModel.IsActive)
        {
            motor.Reset();
        }
    }

    private void ReelModel_PauseReel(object sender, System.EventArgs e)
    {
        if (timerAnimator)
        {
            timerAnimator.enabled = false;
        }

        if (symbolAnimator)
        {
            symbolAnimator.enabled = false;
        }

        // Freezes the timer and symbol animators and points the motor back at the last selected
        // symbol, which may be null.
        motor.SelectSymbol(currSelectedSymbol);
    }

    private void Location_WinEventHappened(object sender, MatchWinEventArgs e)
    {
        // Only a reel the model reports as winning reacts, and only when the payout and bet map to
        // a small win.
        if (!reelModel.IsWinning) return;
        EndRoundDialogType dialogType = EndlessBoard.GetDialogTypeByWinningAndBet(e.win_coin_count, e.bet);
        if (dialogType != EndRoundDialogType.small_win) return;
        StartCoroutine(ShowSymbolWinAnimation());
    }

    IEnumerator ShowSymbolWinAnimation() //for small win
    {
        yield return new WaitForSeconds(0.25f);
        // If either the ReelManager or its current reel's UIWinMessage is missing, a warning is
        // logged and no animation runs.
        ReelManager reelManager = reelModel.GetComponentInParent<ReelManager>();
        if (!reelManager)
        {
            Debug.LogWarning("Can't find 'ReelManager'. ReelModel somehow should be parented to it");
            yield break;
        }
        UIWinMessage winMessage = reelManager.CurrReel.GetComponent<UIWinMessage>();
        if (!winMessage)
        {
            Debug.LogWarning("'ReelManager' should contain <UIWinMessage>");
            yield break;
        }
        Transform uiWinMM = UIWinMessageManager.Instance.transform;
        RectTransform uiWinMMRect = uiWinMM.GetComponent<RectTransform>();
        // Viewport coordinates from 0 to 1 become positions centred on the UIWinMessageManager
        // rect: x times width minus half the width, so 0.75 on an 800-wide rect gives 200.
        Vector3 winViewPortPos = Camera.main.WorldToViewportPoint(winMessage.transform.position + (Vector3)winMessage.shift);
        Vector2 endPoint = new Vector2(winViewPortPos.x * uiWinMMRect.sizeDelta.x - uiWinMMRect.sizeDelta.x * 0.5f,
            winViewPortPos.y * uiWinMMRect.sizeDelta.y - uiWinMMRect.sizeDelta.y * 0.5f);
        Vector3 currPos = Camera.main.WorldToViewportPoint(transform.position);
        Vector2 startPoint = new Vector2(currPos.x * uiWinMMRect.sizeDelta.x - uiWinMMRect.sizeDelta.x * 0.5f,
            currPos.y * uiWinMMRect.sizeDelta.y - uiWinMMRect.sizeDelta.y * 0.5f);
        RectTransform canvasRect2D = uiWinMM.GetComponentInParent<Canvas>().GetComponent<RectTransform>();
        RectTransform canvasRect3D = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
        // Cloning needs symbolAnimator, which is set only by a pick.
        GameObject symbolImage = Instantiate(symbolAnimator.gameObject);
        // The Animator and Symbol components are stripped so the copy is a still image.
        Destroy(symbolImage.GetComponent<Animator>());
        Destroy(symbolImage.GetComponent<Symbol>());
        symbolImage.transform.SetParent(UIWinMessageManager.Instance.goForSystemStuff);
        RectTransform rectSI = symbolImage.GetComponent<RectTransform>();
        rectSI.localScale = Vector3.one;
        rectSI.localRotation = Quaternion.identity;
        rectSI.anchoredPosition = startPoint + new Vector2(1.3f, -5.2f); //magic numbers for positioning correction
        // The copy is scaled by the ratio of the two canvas heights.
        rectSI.sizeDelta *= canvasRect2D.sizeDelta.y / (canvasRect3D.sizeDelta.y + 20f); //magic number for canvas size correction
        float animDuration = 1f;
        // During the first half second the copy rises 10 units. It then moves to 15 units below
        // the win message and fades out over its last 0.15 seconds.
        LTDescr moveAnim = LeanTween.move(rectSI, startPoint + new Vector2(0f, 10f), animDuration / 2f);
        moveAnim.setOnComplete(() =>
        {
            LeanTween.move(rectSI, endPoint + new Vector2(0f, -15f), animDuration / 2f);
            float alphaTime = 0.15f;
            LeanTween.alpha(rectSI, 0f, alphaTime).setDelay(animDuration/2f - alphaTime);
        });
        // The scale grows to 1.45 and back over the full second, and the copy is destroyed when
        // that second ends.
        LeanTween.scale(rectSI, Vector3.one * 1.45f, animDuration / 2f).setLoopPingPong(1);
        Destroy(rectSI.gameObject, animDuration);
    }
}
