// Stand-in for OneP InfinityScrollView (OneP.InfinityScrollView.InfinityScrollView, InfinityBaseItem): a list
// that gives every index its own copy of the item prefab under its content and binds it with Reload.
using System.Collections.Generic;
using UnityEngine;

namespace OneP.InfinityScrollView
{
    public class InfinityScrollView : MonoBehaviour
    {
        /// <summary>The row prefab: it carries an InfinityBaseItem.</summary>
        public GameObject prefab;
        /// <summary>Where the rows go (the view's own transform when unset).</summary>
        public RectTransform content;
        public bool isVertical = true;
        /// <summary>Space between rows, beside the row's own size.</summary>
        public float spacing;
        [SerializeField] private int totalItem;

        public int TotalItem { get { return totalItem; } }

        /// <summary>
        /// Makes the list show that many rows: rows are made from the prefab as needed, rows beyond the count
        /// are hidden, and every row is reloaded. With a row for every index there is no recycling state, so
        /// the flag asks for nothing more than that.
        /// </summary>
        public void Setup(int totalItem, bool isReset)
        {
            this.totalItem = totalItem;
            InternalReload(isReset);
        }

        /// <summary>Calls Reload(view, index) on the row of each index, placing the rows one after another.</summary>
        public void InternalReload(bool isReset)
        {
            var parent = content != null ? (Transform)content : transform;
            var rows = Rows(parent);
            if (rows.Count < totalItem && prefab == null)
            {
                Debug.LogError("InfinityScrollView " + name + ": no item prefab");
                return;
            }
            var size = 0f;
            for (var i = 0; i < totalItem; i++)
            {
                if (i >= rows.Count)
                {
                    var copy = Instantiate(prefab, parent, false);
                    copy.name = prefab.name + " " + i;
                    rows.Add(copy.GetComponent<InfinityBaseItem>());
                }
                var row = rows[i];
                if (row == null) continue;
                if (!row.gameObject.activeSelf) row.gameObject.SetActive(true);
                var rt = row.transform as RectTransform;
                if (rt != null)
                {
                    rt.anchoredPosition = isVertical ? new Vector2(rt.anchoredPosition.x, -size) : new Vector2(size, rt.anchoredPosition.y);
                    size += (isVertical ? rt.rect.height : rt.rect.width) + spacing;
                }
                row.Reload(this, i);
            }
            for (var i = totalItem; i < rows.Count; i++) if (rows[i] != null) rows[i].gameObject.SetActive(false);
        }

        private static List<InfinityBaseItem> Rows(Transform parent)
        {
            var rows = new List<InfinityBaseItem>();
            foreach (Transform child in parent)
            {
                var item = child.GetComponent<InfinityBaseItem>();
                if (item != null) rows.Add(item);
            }
            return rows;
        }
    }

    public class InfinityBaseItem : MonoBehaviour
    {
        [SerializeField] private int index = -1;
        private InfinityScrollView infinity;

        public int Index { get { return index; } }
        public InfinityScrollView Infinity { get { return infinity; } }

        /// <summary>Binds the row to an index of the view; rows override it to show their data.</summary>
        public virtual void Reload(InfinityScrollView _infinity, int _index)
        {
            infinity = _infinity;
            index = _index;
        }
    }
}
