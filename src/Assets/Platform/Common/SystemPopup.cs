/*
 * Builds a message box at runtime as a tree of GameObjects under the platform's root object. Alert
 * and Dialog both go through Create, which makes the root, adds the Title and Message texts and
 * attaches this component. They then add one or two named buttons. Each button's click handler
 * destroys the whole popup before it calls that button's action. Nothing here sets layout, size or
 * colours; it only builds the objects and fills in their texts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Platform.Common
{
    /// <summary>
    /// A message box under the platform canvas: a title, a message and one or two buttons. A press
    /// closes it and then runs the button's action; nothing runs until the user presses.
    /// </summary>
    public class SystemPopup : MonoBehaviour
    {
        public static SystemPopup Alert(string title, string message, string buttonText, Action onPress)
        {
            var popup = Create(title, message);
            popup.AddButton("ButtonOk", buttonText, onPress);
            return popup;
        }

        public static SystemPopup Dialog(string title, string message, string yesText, string noText, Action onYes, Action onNo)
        {
            var popup = Create(title, message);
            // Either button removes the whole popup, and the other button goes with it.
            popup.AddButton("ButtonYes", yesText, onYes);
            popup.AddButton("ButtonNo", noText, onNo);
            return popup;
        }

        private static SystemPopup Create(string title, string message)
        {
            var root = new GameObject("SystemPopup", typeof(RectTransform));
            // Passing false keeps the new object's local values instead of its world position, so
            // it sits in the parent canvas's own space.
            root.transform.SetParent(PlatformMain.Instance.transform, false);
            // Being the last sibling makes it draw over the objects already under the same parent.
            root.transform.SetAsLastSibling();
            AddText(root.transform, "Title", title);
            AddText(root.transform, "Message", message);
            // The component is attached only after the texts exist, and the popup is returned
            // through it so that AddButton can reach the root through its transform and
            // gameObject.
            return root.AddComponent<SystemPopup>();
        }

        private static Text AddText(Transform parent, string name, string value)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            var text = go.AddComponent<Text>();
            text.text = value;
            return text;
        }

        private void AddButton(string name, string label, Action onPress)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(transform, false);
            go.AddComponent<Image>();
            AddText(go.transform, "Text", label);
            go.AddComponent<Button>().onClick.AddListener(() =>
            {
                // Unity defers Destroy to the end of the frame, so the rest of this handler still
                // runs; a popup opened from onPress is added while this one is still present, and
                // a null action simply closes the box.
                Destroy(gameObject);
                if (onPress != null)
                {
                    onPress();
                }
            });
        }
    }
}
