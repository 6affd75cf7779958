/*
 * Displays a string on a digital-style text, with shine images per character. The serialized
 * m_text is the source: Update copies it into Text, whose setter rebuilds the shown string and the
 * shine images only when the value changes. SetIntValue rolls a number toward a target by writing
 * m_text each frame, so the display follows one Update later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DigitalLabel : MonoBehaviour
{
    [SerializeField]
    private string m_text;

    [SerializeField]
    private Text outputTxt;

    [SerializeField]
    private Transform shineEffectsTop;

    [SerializeField]
    private Transform shineEffectsBottom;

    // Empty until Start fills them, and left empty for a missing shine container.
    private Image[] topEffectRenderers = new Image[0];

    private Image[] bottomEffectRenderers = new Image[0];

    private string text;

    private string shownText;

    private Coroutine currCoroutine;

    /// <summary>
    /// Longer text is cut to this many characters before separators are added.
    /// </summary>
    private int maxSignCount = 9;

    public string Text
    {
        get
        {
            return text;
        }
        set
        {
            if (text != value)
            {
                text = value;
                UpdateShownText();
                UpdateShineEffects();
            }
        }
    }

    private void Start()
    {
        if (shineEffectsTop)
        {
            topEffectRenderers = shineEffectsTop.GetComponentsInChildren<Image>();
        }

        if (shineEffectsBottom)
        {
            bottomEffectRenderers = shineEffectsBottom.GetComponentsInChildren<Image>();
        }
    }

    private void Update()
    {
        if (m_text != Text)
        {
            Text = m_text;
        }
    }

    private void UpdateShownText()
    {
        int number = 0;
        var isNumber = int.TryParse(text, out number);

        if (text.Length > maxSignCount)
        {
            shownText = text.Substring(0, maxSignCount);
        }
        else
        {
            shownText = text;
        }

        if (isNumber)
        {
            // Comma positions are counted from the end of the cut text but chosen by the full text
            // length. For example, 1234567 becomes 1,234567 and then 1,234,567.
            if (text.Length > 6)
            {
                var i6 = shownText.Length - 6;
                shownText = shownText.Insert(i6, ",");
            }

            if (text.Length > 3)
            {
                var i3 = shownText.Length - 3;
                shownText = shownText.Insert(i3, ",");
            }

            // Walking backward keeps the unvisited indices valid after each insertion. Index 0 is
            // skipped, so a leading 1 gets no spaces, while 41 becomes 4, three hair spaces, 1.
            for (var i = shownText.Length - 1; i > 0; i--)
            {
                var c = shownText[i];
                if (c == '1')
                {
                    shownText = shownText.Insert(i, "\u200A\u200A\u200A");
                }
            }
        }

        if (outputTxt)
        {
            outputTxt.text = shownText;
        }
    }

    private void UpdateShineEffects()
    {
        for (var i = 0; i < topEffectRenderers.Length; i++)
        {
            var entry = topEffectRenderers[i];
            // Top shines count raw characters. Bottom shines count the shown text with commas but
            // without hair spaces, so 1234567 lights 7 top and 9 bottom.
            entry.enabled = i < text.Length;
        }

        var textWithoutHairSpaces = shownText.Replace("\u200A", string.Empty);
        for (var i = 0; i < bottomEffectRenderers.Length; i++)
        {
            var entry = bottomEffectRenderers[i];
            entry.enabled = i < textWithoutHairSpaces.Length;
        }
    }

    public void SetIntValue(int value, float duration = 0f)
    {
        // Only one roll runs at a time, because a new call stops the previous one.
        if (currCoroutine != null)
        {
            StopCoroutine(currCoroutine);
        }
        currCoroutine = StartCoroutine(SetIntValueCoroutine(value, duration));
    }

    private IEnumerator SetIntValueCoroutine(int value, float duration)
    {
        if (duration > 0f)
        {
            int startValue;
            // Starts from the current number, or from 0 if the text is not an integer.
            int.TryParse(text, out startValue);
            var currTime = 0f;
            var currValue = (float)startValue;
            while (true)
            {
                m_text = Mathf.CeilToInt(currValue) + string.Empty;
                currTime += Time.deltaTime;
                // Lerp stops at the target, and values are rounded up. Rolling 100 to 200 over 0.5
                // s shows 120 on the frame after a 0.1 s step.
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
        // The exact target is always written last, also when duration is zero.
        m_text = value + string.Empty;
    }
}
