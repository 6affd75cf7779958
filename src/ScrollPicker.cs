using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A wheel of numbers to pick from: one PickItem a value, in a column under the content, which
/// scrolls so the chosen item sits in the middle. Items read their colours and scale from here.
/// </summary>
public class ScrollPicker : MonoBehaviour
{
    /// <summary>
    /// Copied for every item; it needs a Text in it. Without one, items are made in code.
    /// </summary>
    [SerializeField]
    private PickItem m_itemPrefab;

    /// <summary>
    /// The holder that scrolls; a child is made for it when not set.
    /// </summary>
    [SerializeField]
    private RectTransform m_content;

    [SerializeField]
    private float m_itemSpacing = 60f;

    [SerializeField]
    private Color m_activeColor = Color.white;

    [SerializeField]
    private Color m_nonActiveColor = Color.gray;

    [SerializeField]
    private Color m_disableColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);

    [SerializeField]
    private float m_nonActiveScale = 0.75f;

    /// <summary>
    /// Raised when the picked value changes.
    /// </summary>
    public event EventHandler ValueChanged;

    private List<PickItem> items = new List<PickItem>();
    private PickItem chosenItem;

    private RectTransform Content
    {
        get
        {
            if (m_content == null)
            {
                m_content = new GameObject("Content", typeof(RectTransform)).GetComponent<RectTransform>();
                m_content.SetParent(transform, false);
            }
            return m_content;
        }
    }

    /// <summary>
    /// The chosen item's value; 0 with no item.
    /// </summary>
    public int GetValue()
    {
        return chosenItem != null ? chosenItem.value : 0;
    }

    /// <summary>
    /// Chooses the item with that value; without one the choice stays.
    /// </summary>
    public void SetValue(int value)
    {
        PickItem item = items.Find(i => i.value == value);
        if (item != null)
        {
            ChooseItem(item);
        }
    }

    public void ClearItems()
    {
        foreach (PickItem item in items)
        {
            Destroy(item.gameObject);
        }
        items.Clear();
        Choose(null);
    }

    /// <summary>
    /// Adds an item a value below the others; the first item is chosen when none was.
    /// </summary>
    public void AddItems(int[] values)
    {
        foreach (int value in values)
        {
            PickItem item;
            if (m_itemPrefab != null)
            {
                item = Instantiate(m_itemPrefab, Content, false);
            }
            else
            {
                var itemObject = new GameObject("Item", typeof(RectTransform));
                itemObject.transform.SetParent(Content, false);
                itemObject.AddComponent<Text>();
                item = itemObject.AddComponent<PickItem>();
            }
            // Set before the item's Start, which shows it.
            item.value = value;
            item.name = "Item_" + value;
            item.transform.localPosition = new Vector3(0f, -items.Count * m_itemSpacing, 0f);
            item.gameObject.SetActive(true);
            items.Add(item);
        }

        if (chosenItem == null && items.Count > 0)
        {
            ChooseItem(items[0]);
        }
    }

    /// <summary>
    /// Makes the item the active one and scrolls it to the middle; disabled items are not chosen.
    /// </summary>
    public void ChooseItem(PickItem item)
    {
        if (item == null || item.isDisabled || !items.Contains(item))
        {
            return;
        }
        Content.anchoredPosition = new Vector2(0f, items.IndexOf(item) * m_itemSpacing);
        Choose(item);
    }

    private void Choose(PickItem item)
    {
        int oldValue = GetValue();
        chosenItem = item;
        foreach (PickItem i in items)
        {
            i.isActive = i == item;
        }

        if (GetValue() != oldValue && ValueChanged != null)
        {
            ValueChanged(this, EventArgs.Empty);
        }
    }

    public Color GetActiveColor()
    {
        return m_activeColor;
    }

    public Color GetDisableColor()
    {
        return m_disableColor;
    }

    public Color GetNonActiveColor()
    {
        return m_nonActiveColor;
    }

    public float GetNonActiveScale()
    {
        return m_nonActiveScale;
    }
}
