/*
 * Animates named groups of UI images as blinking win lines with LeanTween. ShowLine fades every
 * image down, then fades the named line in to half alpha, ping-pongs it between half and full
 * alpha for the configured blink count and fades it out; HideLine runs only the fade down.
 * currAnimation holds the blink tween and showAndHideAnimation holds the fades, so new calls
 * cancel both, and BeginWork and EndWork resume or pause both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PelviRen.WebApi.Models;
using PelviRen.WebApi.Models.Features;

[Serializable]
public class WinLine
{
    public string type;
    public Image[] images;
}

public class WinLineManager : MonoBehaviour, IBoardDynamicElement
{
#pragma warning disable 0649
    [SerializeField]
    WinLine[] WinLines;
#pragma warning restore 0649

    int currLine;
    Image[] allImages;

    LTDescr currAnimation;
    LTDescr showAndHideAnimation;

    GameConfig gameConfig;

    /// <summary>
    /// Length in seconds of each fade; two of them are taken out of ShowLine's duration.
    /// </summary>
    float fadeInOutTime = 0.1f;

    void Awake()
    {
        gameConfig = Singleton<GameConfig>.Instance;
        
        allImages = GetComponentsInChildren<Image>();
        foreach (var image in allImages) {
            // All images start transparent.
            Utils.SetAlpha(image, 0f);
        }
    }

    public void ShowLine(string name, float duration)
    {
        if (currAnimation != null) {
            LeanTween.cancel(currAnimation.uniqueId);
        }

        if (showAndHideAnimation != null) {
            LeanTween.cancel(showAndHideAnimation.uniqueId);
        }

        showAndHideAnimation = LeanTween.value(gameObject, v => OnUpdateHide(v), 1f, 0f, fadeInOutTime);
        showAndHideAnimation.setOnComplete(() => ShowWinningLineWithAnimation(name, duration));
    }

    public void HideLine()
    {
        if (currAnimation != null) {
            LeanTween.cancel(currAnimation.uniqueId);
        }

        if (showAndHideAnimation != null) {
            LeanTween.cancel(showAndHideAnimation.uniqueId);
        }

        showAndHideAnimation = LeanTween.value(gameObject, v => OnUpdateHide(v), 1f, 0f, fadeInOutTime);
    }

    /// <summary>
    /// Only lowers alpha, so images already dimmer than the tween value are never brightened.
    /// </summary>
    void OnUpdateHide(float value)
    {
        foreach (var image in allImages) {
            if (Utils.GetAlpha(image) > value) {
                Utils.SetAlpha(image, value);
            }
        }
    }

    void OnUpdateShow(float value)
    {
        foreach (var image in WinLines[currLine].images) {
            Utils.SetAlpha(image, value);
        }
    }

    void ShowWinningLineWithAnimation(string name, float duration)
    {
        Features features = gameConfig.Features;
        double? blinkCount = features.GetProperty<double?>("slot", "win_line_blinking_count");
        // The blink count comes from the slot feature settings, defaults to 4 when the value is
        // null and is rounded to an integer.
        int blinkCountRounded = Mathf.RoundToInt((float)blinkCount.GetValueOrDefault(4));
        // First lamp growth + last lamp fade out + blinking are included in duration.
        float blinkDurationTotal = duration - 2 * fadeInOutTime;
        // With duration 1 and 4 blinks, 0.8 s remain and each half blink lasts 0.8 / 8 = 0.1 s.
        float blinkDuration = blinkDurationTotal / (blinkCountRounded * 2);

        // An unknown name yields -1 and no line is shown, although the fade down has already run.
        currLine = Array.FindIndex<WinLine>(WinLines, i => i.type == name);
        if (currLine >= 0) {
            // The line eases in to alpha 0.5, the value the blink tween then starts from.
            showAndHideAnimation = LeanTween.value(gameObject, v => OnUpdateShow(v), 0f, 0.5f, fadeInOutTime);
            showAndHideAnimation.setEase(LeanTweenType.easeInBack);
            showAndHideAnimation.setOnComplete(() =>
            {
                currAnimation = LeanTween.value(gameObject, v => OnUpdateShow(v), 0.5f, 1f, blinkDuration);
                currAnimation.setLoopPingPong(blinkCountRounded);
                currAnimation.setOnComplete(() => 
                {
                    // The final fade runs OnUpdateHide over all images, from 0.5 down to 0.
                    showAndHideAnimation = LeanTween.value(gameObject, v => OnUpdateHide(v), 0.5f, 0, fadeInOutTime);
                });
            });
        }
    }

    public void BeginWork()
    {
        if (!gameObject.activeInHierarchy) return;
        if (currAnimation != null) {
            currAnimation.resume();
        }
        if (showAndHideAnimation != null) {
            showAndHideAnimation.resume();
        }
    }

    public void EndWork()
    {
        if (!gameObject.activeInHierarchy) return;

        if (currAnimation != null) {
            currAnimation.pause();
        }

        if (showAndHideAnimation != null) {
            showAndHideAnimation.pause();
        }
    }

    public bool IsActive {
        get {
            return false;
        }
    }
}
