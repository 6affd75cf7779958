/*
 * Serializable set of one sprite and four state colors, all colors white by default. Copy returns
 * a new instance with the same values; the sprite reference is shared, not duplicated.
 */
#region

using System;
using UnityEngine;

#endregion

namespace SRF.UI
{
    [Serializable]
    public class Style
    {
        public Sprite Image;

        public Color ActiveColor = Color.white;

        public Color DisabledColor = Color.white;

        public Color HoverColor = Color.white;

        public Color NormalColor = Color.white;

        public Style Copy()
        {
            var s = new Style();
            s.CopyFrom(this);
            return s;
        }

        public void CopyFrom(Style style)
        {
            Image = style.Image;
            NormalColor = style.NormalColor;
            HoverColor = style.HoverColor;
            ActiveColor = style.ActiveColor;
            DisabledColor = style.DisabledColor;
        }
    }
}
