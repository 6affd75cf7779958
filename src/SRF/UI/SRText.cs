/*
 * A UI Text that, after the base marks the layout dirty, raises LayoutDirty with itself as the
 * argument so listeners can react.
 */
#region

using System;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace SRF.UI
{
    [AddComponentMenu("SRF/UI/SRText")]
    public class SRText : Text
    {
        public event Action<SRText> LayoutDirty;

        public override void SetLayoutDirty()
        {
            base.SetLayoutDirty();

            if (LayoutDirty != null)
            {
                LayoutDirty(this);
            }
        }
    }
}
