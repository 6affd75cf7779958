/*
 * Formats an integer with a comma every three digits.
 */
using UnityEngine;

public static class StoreUtils {

    public static string IntToStrWithSeparator(int value)
    {
        string valueStr = value + string.Empty;
        // For 1234567, 7 digits give 2 commas, inserted at index 1 and then 5, giving "1,234,567".
        int separatorCount = Mathf.FloorToInt((valueStr.Length - 1) / (float)3);

        for (int i = separatorCount; i > 0; i--)
        {
            valueStr = valueStr.Insert(valueStr.Length - i * 3, ",");
        }

        return valueStr;
    } 
}
