/*
 * Shows and hides a captioned popup by firing Show or Hide triggers on every child Animator.
 * Hiding raises FTUEShown after 0.2 seconds and deactivates the object after a further 0.8
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class FTUE : MonoBehaviour {
    public string Key;
    
    [SerializeField]
    private string caption;
    
    public Transform RelatedLevel;

    private Text text;
    private Animator[] animators;

    public event EventHandler FTUEShown;

    private void Awake() {
        text = GetComponentInChildren<Text>();
        animators = GetComponentsInChildren<Animator>();
    }
    
    private void Start() {
        // The caption is a format string, so {0} in it becomes a line break.
        text.text = string.Format(caption, '\n');
    }

    public void Enable() {
        gameObject.SetActive(true);
    }

    public void Show() {
        foreach (Animator animator in animators) {
            animator.SetTrigger("Show");
        }
    }

    public void Hide() {
        foreach (Animator animator in animators) {
            animator.SetTrigger("Hide");
        }

        StartCoroutine(DisableGO());
    }

    private IEnumerator DisableGO() {
        yield return new WaitForSeconds(0.2f);

        // Listeners hear FTUEShown while the hide animation is still playing.
        if (FTUEShown != null)
            FTUEShown(this, EventArgs.Empty);

        yield return new WaitForSeconds(0.8f);

        gameObject.SetActive(false);
    }
}
