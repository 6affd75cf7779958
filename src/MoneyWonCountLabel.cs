/*
 * Shows the user's won amount as separated digits and animates each change. After a collect, the
 * count rolls over three seconds with a fast glow. Other changes wait until the end of the frame
 * and roll over half a second, unless the user is holding the counter back. A manual change event
 * later rolls to the last received value with a slow glow.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MoneyWonCountLabel : MonoBehaviour
{
    private Text textLbl;

    private User user;

    private Coroutine currCoroutine;

    /// <summary>
    /// Latest count from MoneyWonCountChanged, kept for the delayed and manual paths.
    /// </summary>
    private int newMoneyWonCountValue;

    private Animator animator;

    private void Awake()
    {
        user = User.Instance;
        textLbl = GetComponent<Text>();
        textLbl.text = Utils.IntToStrWithSeparator(user.MoneyWonCount);
        animator = GetComponentInParent<Animator>();
    }

    private void OnEnable()
    {
        user.MoneyWonCountChanged += User_MoneyWonCountChanged;
        user.MoneyWonCountChangedManually += User_MoneyWonCountChangedManually;
    }

    private void OnDisable()
    {
        user.MoneyWonCountChanged -= User_MoneyWonCountChanged;
        user.MoneyWonCountChangedManually -= User_MoneyWonCountChangedManually;
    }

    private void User_MoneyWonCountChanged(object sender, MoneyEventArgs e)
    {
        newMoneyWonCountValue = e.Count;

        if (user.SlowDownMoneyWonCounter)
        {
            SetIntValue(newMoneyWonCountValue, 3f);
            animator.SetBool("Glow Fast", true);
            // The glow is switched off by its own coroutine, which SetIntValue does not stop. Each
            // slowed change therefore ends its glow three seconds after it began.
            StartCoroutine(RunFunctionWithDelayCoroutine(3f, () =>
            {
                animator.SetBool("Glow Fast", false);
            }));
        }
        else
        {
            StartCoroutine(ContinueLabelUpdateProcedure());
        }
    }

    /// <summary>
    /// This waits a frame so DelayMoneyWonCounter set in the same frame takes effect.
    /// </summary>
    private IEnumerator ContinueLabelUpdateProcedure()
    {
        yield return new WaitForEndOfFrame();

        if (!user.DelayMoneyWonCounter)
        {
            SetIntValue(newMoneyWonCountValue, 0.5f);
        }
    }

    private void User_MoneyWonCountChangedManually(object sender, EventArgs e)
    {
        // Shows the value held back by DelayMoneyWonCounter, or the latest value again.
        SetIntValue(newMoneyWonCountValue, 0.25f);
        animator.SetTrigger("Glow Slow");
    }

    private void SetIntValue(int value, float duration = 0f, float delay = 0f)
    {
        if (currCoroutine != null)
        {
            StopCoroutine(currCoroutine);
        }

        currCoroutine = StartCoroutine(SetIntValueCoroutine(value, duration, delay));
    }

    private IEnumerator SetIntValueCoroutine(int value, float duration, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (duration > 0f)
        {
            // The shown text is parsed back as the start value. Commas are removed first and
            // unparseable text starts from 0, so 1,500 rolls from 1500.
            var startValueStr = textLbl.text.Replace(",", string.Empty);
            int startValue;
            int.TryParse(startValueStr, out startValue);
            var currTime = 0f;
            var currValue = (float)startValue;
            while (true)
            {
                textLbl.text = Utils.IntToStrWithSeparator(Mathf.CeilToInt(currValue));
                currTime += Time.deltaTime;
                currValue = Mathf.Lerp(startValue, value, currTime / duration);
                if (currTime >= duration)
                {
                    break;
                }
                else
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }
        // Ends on the exact target, formatted the same way as the frames before.
        textLbl.text = Utils.IntToStrWithSeparator(value);
    }

    private IEnumerator RunFunctionWithDelayCoroutine(float delay, Action action)
    {
        yield return new WaitForSeconds(delay);

        if (action != null)
        {
            action();
        }
    }
}
