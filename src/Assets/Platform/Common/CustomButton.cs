using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Platform.Common
{
    /// <summary>
    /// A button that raises Click when the pointer clicks it.
    /// </summary>
    public class CustomButton : MonoBehaviour, IPointerClickHandler
    {
        public event EventHandler Click = (sender, args) => { };

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Click(this, EventArgs.Empty);
        }
    }
}
