#region

using UnityEngine;
using UnityEngine.EventSystems;

#endregion

namespace SRF.UI
{
    [AddComponentMenu("SRF/UI/Unselectable")]
    public sealed class Unselectable : SRMonoBehaviour, ISelectHandler
    {
        private bool _suspectedSelected;

        public void OnSelect(BaseEventData eventData)
        {
            // Unity will call OnSelect (multiple times in <= 4.6.3 it seems) so we can't deselect immediately,
            // as the second OnSelect call would reselect the item.
            _suspectedSelected = true;
        }

        /// <summary>
        /// Deselection waits until the next Update so that repeated OnSelect calls cannot reselect
        /// the item. Selection is cleared only if this object is still the selected one.
        /// </summary>
        private void Update()
        {
            if (!_suspectedSelected)
            {
                return;
            }

            if (EventSystem.current.currentSelectedGameObject == CachedGameObject)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }

            _suspectedSelected = false;
        }
    }
}
