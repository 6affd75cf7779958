/*
 * Shows a badge while collectable bonuses are available. Start sets the starting visibility from
 * the bonus model, and each change event then either restarts the animation or fades the image
 * out.
 */
using Assets.Platform.WebApi.Core;
using UnityEngine;
using UnityEngine.UI;

public class BonusBadgeViewer : MonoBehaviour {
    private Animator animator;
    private BonusManagerModel bonusManagerModel;
    private Image image;

    private void Awake() {
        bonusManagerModel = Singleton<BonusManagerModel>.Instance;
        image = GetComponent<Image>();
        animator = GetComponent<Animator>();
    }

    private void Start() {
        // Sets the starting look directly, without a fade.
        var isVisible = bonusManagerModel.IsCollectableBonusesAvailable;
        animator.enabled = isVisible;
        image.SetAlpha(isVisible ? 1f : 0f);
    }

    private void OnEnable() {
        bonusManagerModel.CollectableBonusesChanged += Instance_CollectableBonusesChangedEventHandler;
    }

    private void OnDisable() {
        bonusManagerModel.CollectableBonusesChanged -= Instance_CollectableBonusesChangedEventHandler;
    }

    private void Instance_CollectableBonusesChangedEventHandler(object sender, BonusesEventArgs e) {
        animator.enabled = e.IsAvailable;
        if (e.IsAvailable) {
            animator.SetTrigger("Reset");
        } else {
            // A badge being hidden fades to transparent over half a second, with its animator
            // already disabled.
            LeanTween.alpha(image.rectTransform, 0f, 0.5f);
        }
    }
}
