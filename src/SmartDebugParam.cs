using System;
using UnityEngine;

/// <summary>
/// A number that can be tuned at runtime (from the debug options) to override a script's own
/// setting. The script hands its setter to Initialize; setting Value passes the value on to it.
/// </summary>
[Serializable]
public class SmartDebugParam
{
    [SerializeField]
    private float m_value;

    /// <summary>
    /// Whether m_value overrides the script's setting from the start; otherwise the script keeps
    /// its own until Value is set.
    /// </summary>
    [SerializeField]
    private bool m_isOverridden;

    private Action<float> onChanged;

    public float Value
    {
        get { return m_value; }
        set
        {
            m_value = value;
            m_isOverridden = true;
            if (onChanged != null)
            {
                onChanged(value);
            }
        }
    }

    /// <summary>
    /// Registers the setter, and applies the value at once when it overrides.
    /// </summary>
    public void Initialize(Action<float> onValueChanged)
    {
        onChanged = onValueChanged;
        if (m_isOverridden && onChanged != null)
        {
            onChanged(m_value);
        }
    }

    /// <summary>
    /// Drops the setter, so later changes reach nothing.
    /// </summary>
    public void Cleanup()
    {
        onChanged = null;
    }
}
