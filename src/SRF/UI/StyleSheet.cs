/*
 * An asset that maps style keys to styles through two parallel lists, where the key at each index
 * names the style at the same index. A lookup that misses falls back through the Parent chain.
 */
#region

using System;
using System.Collections.Generic;
using UnityEngine;

#endregion

namespace SRF.UI
{
    [Serializable]
    public class StyleSheet : ScriptableObject
    {
        [SerializeField]
        public StyleSheet Parent;

        [SerializeField]
        private List<string> _keys = new List<string>();

        [SerializeField]
        private List<Style> _styles = new List<Style>();

        public Style GetStyle(string key, bool searchParent = true)
        {
            // IndexOf returns the first match, so if a key is listed twice, the later style is
            // never returned.
            int index = _keys.IndexOf(key);

            if (index < 0)
            {
                // Fallthough to the style sheet parent
                if (searchParent && Parent != null)
                {
                    // The recursive call always searches further ancestors, so the result is null
                    // only when no sheet in the chain has the key.
                    return Parent.GetStyle(key);
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return _styles[index];
            }
        }
    }
}
