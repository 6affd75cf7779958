// Stand-in for the Unity engine: the host's UI input. A press plays the touch input module's part (one
// touch at the screen point: enter, pointer down, up, click, exit, delivered like ExecuteEvents does);
// Slide sets a slider as a drag would; ActiveTexts lists the texts the screen shows (UI Text and TextMesh).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        private static bool uiInputHooked;
        private static int pressFrame = -1;
        private static GameObject lastPressed;
        private static float lastPressTime;
        private static int lastClickCount;

        /// <summary>Presses go at its place on the screen (the centre of its rect for UI objects).</summary>
        public static bool Press(GameObject go)
        {
            if (!Reachable(go, "Press")) return false;
            return Press(go, ScreenPointOf(go));
        }

        /// <summary>
        /// A tap on go with the pointer at screenPoint: Input holds one touch (and mouse button 0) at the point
        /// until the next frame has run; go and its parents get pointer enter, the first one upward with a
        /// handler gets pointer down, the pressed one gets pointer up and, when it is the click handler, the click.
        /// </summary>
        public static bool Press(GameObject go, Vector2 screenPoint)
        {
            if (!Reachable(go, "Press")) return false;
            HookUIInput();
            var es = EventSystem.current;
            var data = new PointerEventData(es)
            {
                pointerId = 0, position = screenPoint, pressPosition = screenPoint, button = PointerEventData.InputButton.Left,
                eligibleForClick = true, useDragThreshold = true
            };
            SetTouch(screenPoint, TouchPhase.Began);
            for (var t = go.transform; t != null; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
                data.hovered.Add(t.gameObject);
            }
            data.pointerEnter = go;
            if (es != null && ExecuteEvents.GetEventHandler<ISelectHandler>(go) != es.currentSelectedGameObject) es.SetSelectedGameObject(null, data);

            var pressed = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            if (pressed == null) pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            var now = Time.unscaledTime;
            lastClickCount = pressed != null && pressed == lastPressed && now - lastPressTime < 0.3f ? lastClickCount + 1 : 1;
            lastPressed = pressed;
            lastPressTime = now;
            data.pointerPress = pressed;
            data.rawPointerPress = go;
            data.clickTime = now;
            data.clickCount = lastClickCount;
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
            if (data.pointerDrag != null) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);

            SetTouch(screenPoint, TouchPhase.Ended);
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            if (clickHandler != null && data.pointerPress == clickHandler && data.eligibleForClick)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
            }
            data.eligibleForClick = false;
            data.pointerPress = null;
            data.rawPointerPress = null;
            data.pointerDrag = null;
            foreach (var h in data.hovered) ExecuteEvents.Execute(h, data, ExecuteEvents.pointerExitHandler);
            data.hovered.Clear();
            data.pointerEnter = null;
            return true;
        }

        /// <summary>Sets the Slider on go (or under it) to value, as the user's drag would; onValueChanged is raised when the value changes.</summary>
        public static bool Slide(GameObject go, float value)
        {
            if (!Reachable(go, "Slide")) return false;
            var slider = go.GetComponentsInChildren<Slider>().FirstOrDefault(s => s.isActiveAndEnabled);
            if (slider == null)
            {
                Debug.LogError("Slide: no active Slider on " + PathOf(go));
                return false;
            }
            if (!slider.IsInteractable())
            {
                Debug.LogError("Slide: the Slider on " + PathOf(slider.gameObject) + " is not interactable");
                return false;
            }
            slider.value = value;
            return true;
        }

        /// <summary>Every active and enabled UI Text, and every active TextMesh, as (path, text), in hierarchy order.</summary>
        public static (string path, string text)[] ActiveTexts()
        {
            var list = new List<(string path, string text)>();
            foreach (var root in World.LiveObjects().Where(g => g.transform.parent == null))
            {
                foreach (var g in root.Descendants(false))
                {
                    foreach (var t in g.GetComponents<Text>())
                    {
                        if (t.isActiveAndEnabled) list.Add((PathOf(g), t.text));
                    }
                    foreach (var t in g.GetComponents<TextMesh>()) list.Add((PathOf(g), t.text));
                }
            }
            return list.ToArray();
        }

        /// <summary>Where go shows on the screen: the centre of its rect under a canvas, else its position through the main camera.</summary>
        public static Vector2 ScreenPointOf(GameObject go)
        {
            var canvas = Canvas.ParentCanvas(go.transform);
            var rt = go.transform as RectTransform;
            if (canvas != null && rt != null)
            {
                canvas.rootCanvas.Fit();
                return canvas.WorldToScreen(rt.TransformPoint(rt.rect.center));
            }
            var cam = Camera.main;
            if (cam != null) return cam.WorldToScreenPoint(go.transform.position);
            return new Vector2(Screen.width / 2f, Screen.height / 2f);
        }

        /// <summary>An active object that no CanvasGroup hides from raycasts; else an error is printed.</summary>
        private static bool Reachable(GameObject go, string what)
        {
            string error = null;
            if (go == null) error = "no object";
            else if (!go.activeInHierarchy) error = PathOf(go) + " is not active";
            else if (!CanvasGroup.Allow(go, g => g.blocksRaycasts)) error = PathOf(go) + " does not take the pointer (CanvasGroup.blocksRaycasts is off)";
            if (error != null) Debug.LogError(what + ": " + error);
            return error == null;
        }

        private static void SetTouch(Vector2 p, TouchPhase phase)
        {
            Input.mousePosition = new Vector3(p.x, p.y, 0);
            Input.touches_ = new[] { new Touch { fingerId = 0, position = p, phase = phase, tapCount = lastClickCount } };
            Input.mouseDown = true;
            Input.mouseHeld = phase == TouchPhase.Began;
            Input.mouseUp = phase == TouchPhase.Ended;
            pressFrame = Time.frameCount;
        }

        /// <summary>The touch of a press lasts until the end of the next frame's Update; a reset forgets it.</summary>
        private static void HookUIInput()
        {
            if (uiInputHooked) return;
            uiInputHooked = true;
            World.frameHooks.Add(() => { if (pressFrame >= 0 && Time.frameCount > pressFrame) ClearTouch(); });
            World.resetHooks.Add(() => { ClearTouch(); lastPressed = null; });
        }

        private static void ClearTouch()
        {
            Input.touches_ = new Touch[0];
            Input.mouseDown = Input.mouseHeld = Input.mouseUp = false;
            pressFrame = -1;
        }
    }
}
