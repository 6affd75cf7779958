/*
 * Renders a slot reel model as a ring of symbol objects and mirrors the model's events onto
 * animators and a Motor. Adding a symbol clones a template at the spawner, records its angle and
 * turns the spawner one segment on. Each frame, the reel's z rotation is matched against each
 * symbol's angular window to tell the model which symbol is current. Pick, win, pause and rotate
 * events drive the reel Animator, the picked symbol's own Animator and where the Motor points, and
 * model subscriptions follow the enabled state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class VegasReelViewer : MonoBehaviour
{
    #region Public serialized fields

#pragma warning disable 0649
    [SerializeField]
    VegasReelModel reelModel;
    public string ___________;

    [SerializeField]
    Transform center;

    [SerializeField]
    Transform spawnerCenter;

    [SerializeField]
    Transform spawnerSymbol;

    [SerializeField]
    RuntimeAnimatorController symbolAnimatorController;
#pragma warning restore 0649
    #endregion

    Motor motor;

    /// <summary>
    /// Angular step in degrees between neighbouring symbols: the spawner turns by it after each
    /// addition, and half of it bounds each symbol's selection window.
    /// </summary>
    float segmentSize = 52.5f;

    List<Symbol> symbols;

    RectTransform centerRectTrfm;

    float halfSegmentSize;

    /// <summary>
    /// Set from SymbolSelected and handed to the Motor when rotation ends or the reel pauses; it is
    /// null when no symbol has the selected type.
    /// </summary>
    Symbol currSelectedSymbol;

    Animator animator;

    /// <summary>
    /// Animator of the most recently picked symbol, which receives the FadeIn, FadeOut and Selected
    /// triggers.
    /// </summary>
    Animator symbolAnimator;

    /// <summary>
    /// Lets the timer-driven FadeOut fire only once per pick; it is cleared on pick and on
    /// put-back.
    /// </summary>
    bool isFadeOutPlayed;

    #region Monobehaviour callbacks

    void Awake()
    {
        animator = GetComponent<Animator>();
        centerRectTrfm = center.GetComponent<RectTransform>();

        motor = GetComponentInChildren<Motor>();
        symbols = new List<Symbol>();
        halfSegmentSize = segmentSize / 2;
        // Destroys any Symbol children already under the reel, so that only symbols created from
        // model events remain.
        CleanUpSymbols();
    }

    void OnEnable()
    {
        reelModel.SymbolAdded += ReelModel_OnSymbolAdded;
        reelModel.SymbolRemoved += ReelModel_OnSymbolRemoved;
        reelModel.SymbolPicked += ReelModel_SymbolPicked;
        reelModel.SymbolPutBack += ReelModel_SymbolPutBack;
        reelModel.SymbolSelected += ReelModel_SymbolSelected;
        reelModel.ReelConfigured += ReelModel_ReelConfigured;
        reelModel.SelectedSymbolStartWin += ReelModel_SelectedSymbolStartWin;
        reelModel.SelectedSymbolEndWin += ReelModel_SelectedSymbolEndWin;
        reelModel.ReelRotateStarted += ReelModel_ReelRotateStarted;
        reelModel.ReelRotateEnded += ReelModel_ReelRotateEnded;
        reelModel.PauseReel += ReelModel_PauseReel;
        reelModel.ResumeReel += ReelModel_ResumeReel;
    }

    void OnDisable()
    {
        reelModel.SymbolAdded -= ReelModel_OnSymbolAdded;
        reelModel.SymbolRemoved -= ReelModel_OnSymbolRemoved;
        reelModel.SymbolPicked -= ReelModel_SymbolPicked;
        reelModel.SymbolPutBack -= ReelModel_SymbolPutBack;
        reelModel.SymbolSelected -= ReelModel_SymbolSelected;
        reelModel.ReelConfigured -= ReelModel_ReelConfigured;
        reelModel.SelectedSymbolStartWin -= ReelModel_SelectedSymbolStartWin;
        reelModel.SelectedSymbolEndWin -= ReelModel_SelectedSymbolEndWin;
        reelModel.ReelRotateStarted -= ReelModel_ReelRotateStarted;
        reelModel.ReelRotateEnded -= ReelModel_ReelRotateEnded;
        reelModel.PauseReel -= ReelModel_PauseReel;
        reelModel.ResumeReel -= ReelModel_ResumeReel;
    }

    #endregion

    void Update()
    {
        // Finds the first symbol whose window contains the reel's z angle; with CentreAngle 105
        // the window runs from 78.75 to 131.25, so an angle of 100 selects it and the loop stops.
        foreach (var symbol in symbols) {
            float reelRotationDegree = centerRectTrfm.rotation.eulerAngles.z;
            float minSymbolDegree = symbol.CentreAngle - halfSegmentSize;
            float maxSymbolDegree = symbol.CentreAngle + halfSegmentSize;
            bool isSymbolSelected = Utils.isAngleInRange(reelRotationDegree, minSymbolDegree, maxSymbolDegree);
            if (isSymbolSelected) {
                reelModel.UpdateCurrentSymbol(symbol.SymbolType);
                break;
            }
        }

        // Once the model timer drops to 0.5 or below, the picked symbol fades out a single time.
        if (reelModel.CurrTimer <= 0.5f && symbolAnimator && !isFadeOutPlayed) {
            isFadeOutPlayed = true;
            symbolAnimator.SetTrigger("FadeOut");
        }
    }

    #region Event handlers

    void ReelModel_OnSymbolRemoved(object sender, ReelEventArgs e)
    {
        // Only the first symbol of that type is removed and destroyed; an unknown type is ignored.
        var symbol = symbols.FirstOrDefault(i => i.SymbolType == e.symbol);
        if (symbol != null) {
            symbols.Remove(symbol);
            Destroy(symbol.gameObject);
        }
    }

    void ReelModel_OnSymbolAdded(object sender, ReelEventArgs e)
    {
        var clone = Instantiate(spawnerSymbol);
        clone.name = "Symbol";
        clone.SetParent(center);
        clone.SetAsLastSibling();
        clone.localScale = Vector3.one;
        // Position and rotation are converted into the center's local space, so the clone keeps
        // the template's world placement after reparenting.
        clone.localPosition = center.InverseTransformPoint(spawnerSymbol.position);
        clone.localRotation = Quaternion.Inverse(center.rotation) * spawnerSymbol.rotation;

        var rect = clone.GetComponent<RectTransform>();
        // The angle is the negated local z rotation, normalised by Utils.GetPositiveAngle, and it
        // is the value Update compares with the reel's rotation.
        var centreAngle = Utils.GetPositiveAngle(-rect.localRotation.eulerAngles.z);
        var symbol = clone.gameObject.AddComponent<Symbol>();
        symbol.Init(st => reelModel.GetReelManager().GetSprite(st), e.symbol, centreAngle);
        symbol.UpdateImage();

        spawnerCenter.Rotate(Vector3.forward, segmentSize, Space.Self);
        symbols.Add(symbol);
    }

    void ReelModel_SymbolPicked(object sender, ReelEventArgs e)
    {
        var symbolTypes = symbols.Select(i => i.SymbolType).ToList();
        // Search from the second symbol on; fall back to the first match.
        var secondSymbolIndex = symbolTypes.IndexOf(e.symbol, 1);
        // Stays null when no symbol has the picked type, and the Motor still receives it.
        Symbol chosenSymbol = null;
        if (secondSymbolIndex >= 0) {
            chosenSymbol = symbols[secondSymbolIndex];
        }
        else {
            chosenSymbol = symbols.FirstOrDefault(i => i.SymbolType == e.symbol);
        }
        motor.SelectSymbol(chosenSymbol);

        isFadeOutPlayed = false;
        animator.SetTrigger("Highlight");
        // Clearing any pending Normal and Win triggers keeps a stale one from overriding
        // Highlight.
        animator.ResetTrigger("Normal");
        animator.ResetTrigger("Win");

        if (chosenSymbol != null) {
            symbolAnimator = chosenSymbol.GetComponent<Animator>();
            // A newly added Animator gets no FadeIn trigger, while an existing one fades in with
            // its stale triggers cleared; both paths then assign the controller and re-enable it,
            // undoing a pause that disabled it.
            if (symbolAnimator == null) {
                symbolAnimator = chosenSymbol.gameObject.AddComponent<Animator>();
            }
            else {
                symbolAnimator.SetTrigger("FadeIn");
                symbolAnimator.ResetTrigger("FadeOut");
                symbolAnimator.ResetTrigger("Selected");
                symbolAnimator.ResetTrigger("Warn");
            }
            symbolAnimator.runtimeAnimatorController = symbolAnimatorController;
            symbolAnimator.enabled = true;
        }
    }

    void ReelModel_SymbolPutBack(object sender, ReelEventArgs e)
    {
        animator.SetTrigger("Normal");
        isFadeOutPlayed = false;
    }

    void ReelModel_SymbolSelected(object sender, ReelEventArgs e)
    {
        currSelectedSymbol = symbols.FirstOrDefault(i => i.SymbolType == e.symbol);
    }

    void ReelModel_ReelConfigured(object sender, System.EventArgs e)
    {
        motor.RotationSpeed = reelModel.MotorRotationSpeed;
        var currSymbols = symbols.ToArray();
        // With at least two symbols, the Motor starts out pointing at the second one; otherwise it
        // is left as it is.
        if (currSymbols.Length > 1) {
            motor.SelectSymbol(currSymbols[1]);
        }
    }

    void ReelModel_SelectedSymbolStartWin(object sender, WinEventArgs e)
    {
        animator.SetTrigger("Win");
        if (symbolAnimator) {
            symbolAnimator.SetTrigger("Selected");
        }
    }

    void ReelModel_SelectedSymbolEndWin(object sender, WinEventArgs e)
    {
        animator.SetTrigger("Highlight");
    }

    void ReelModel_ReelRotateEnded(object sender, System.EventArgs e)
    {
        // The Motor is reset when rotation starts and pointed back at the selected symbol when
        // rotation ends.
        motor.SelectSymbol(currSelectedSymbol);
    }

    void ReelModel_ReelRotateStarted(object sender, System.EventArgs e)
    {
        motor.Reset();
    }

    #endregion

    void CleanUpSymbols()
    {
        var symbols = GetComponentsInChildren<Symbol>();
        for (int i = symbols.Length - 1; i >= 0; i--) {
            Destroy(symbols[i].gameObject);
        }
    }

    void ReelModel_ResumeReel(object sender, System.EventArgs e)
    {
        if (symbolAnimator) {
            symbolAnimator.enabled = true;
        }

        // The Motor restarts only while the model is still rotating; otherwise it keeps pointing
        // where the pause left it.
        if (reelModel.IsRotating)
            motor.Reset();
    }

    void ReelModel_PauseReel(object sender, System.EventArgs e)
    {
        if (symbolAnimator) {
            symbolAnimator.enabled = false;
        }

        // Pausing freezes the picked symbol's animation and points the Motor at the selected
        // symbol.
        motor.SelectSymbol(currSelectedSymbol);
    }
}
