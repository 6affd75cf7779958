/*
 * Builds the in-game settings popup as a prefab for the platform, and adds the game's SETTINGS and
 * TAP buttons, which reach the platform through a PlatformInstance. The popup has a volume slider
 * and an on/off slider. Their events are forwarded through SliderEvents so that parameterless
 * listeners, and pointer down and up, can be wired to them. The close button calls back into the
 * holder at the prefab root.
 */
using Assets.Platform;
using Assets.Platform.Common;
using Assets.Platform.InGameSettings.Scripts.View;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    /// <summary>The settings popup under the platform root, and the game's settings and tap-sound buttons.</summary>
    public static partial class Scenes
    {
        static partial void AddInGameSettings(PlatformMain platform)
        {
            Set(platform, "prefabInGameSetting", InGameSettingsPrefab());
        }

        static partial void AddSettingsButtons(Transform ui)
        {
            // Both buttons share one PlatformInstance, which sits on its own object under ui.
            var platform = UI("PlatformInstance", ui, typeof(PlatformInstance)).GetComponent<PlatformInstance>();
            Button("SettingsButton", ui, () =>
            {
                // The tap sound plays before the settings are shown.
                platform.PlayTapSound();
                platform.RunMethod("ShowInGameSettings");
            }, "SETTINGS");
            Button("TapSoundButton", ui, platform.PlayTapSound, "TAP");
        }

        private static GameObject InGameSettingsPrefab()
        {
            var prefab = EngineHost.Prefab("InGameSettingsHolder");
            prefab.AddComponent<RectTransform>();
            var holder = prefab.AddComponent<InGameSettingsHolder>();
            var go = Inactive(UI("InGameSettingsPopup", prefab.transform, typeof(Image), typeof(InGameSettingsPopup), typeof(PopupGenericAnimation)));
            var popup = go.GetComponent<InGameSettingsPopup>();
            Label("Title", go.transform, "Settings");

            // Volume runs from 0 to 100 in whole steps.
            var volume = SliderObject("VolumeSlider", go.transform, 100);
            var volumeView = volume.gameObject.AddComponent<SoundVolumeSlider>();
            Set(volumeView, "txtValue", Label("Value", volume.transform));
            Set(volumeView, "silentImage", Inactive(UI("SilentImage", volume.transform, typeof(Image))).GetComponent<Image>());
            // Forwarding drops the float, so SoundVolumeSlider.OnValueChanged is hooked up as a
            // parameterless listener.
            SliderEvents.Of(volume).onValueChanged.AddListener(volumeView.OnValueChanged);

            // With a maximum of 1 and whole numbers, this slider only takes the values 0 or 1, and
            // its State label starts at OFF.
            var facebook = SliderObject("FacebookSlider", go.transform, 1);
            var switcher = facebook.gameObject.AddComponent<OnOffSwitcher>();
            Set(switcher, "label", Label("State", facebook.transform, "OFF"));
            var events = SliderEvents.Of(facebook);
            // Both value listeners go on one SliderEvents, the switcher first and then the popup.
            // Pointer down and up also go to the popup.
            events.onValueChanged.AddListener(switcher.OnValueChanged);
            events.onValueChanged.AddListener(popup.OnFBSliderChanged);
            events.onPointerDown.AddListener(popup.OnFBSliderMouseDown);
            events.onPointerUp.AddListener(popup.OnFBSliderMouseUp);

            Set(popup, "soundVolumeSlider", volume);
            Set(popup, "fbSlider", facebook);
            Set(popup, "versionText", Label("Version", go.transform));
            Set(popup, "userIdText", Label("UserId", go.transform));
            Button("CloseButton", go.transform, holder.OnCloseInGameSettingsPopup, "X");
            Set(holder, "inGameSettingsPopup", popup);
            return prefab;
        }

        private static Slider SliderObject(string name, Transform parent, float max)
        {
            var slider = UI(name, parent, typeof(Image), typeof(Slider)).GetComponent<Slider>();
            slider.maxValue = max;
            // Whole numbers make the value snap to integers between the slider's minimum and max.
            slider.wholeNumbers = true;
            return slider;
        }

        /// <summary>
        /// What the scene file wires on a slider: its onValueChanged calls methods without the value, and
        /// an EventTrigger passes pointer down and up on.
        /// </summary>
        public class SliderEvents : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
        {
            public UnityEvent onValueChanged = new UnityEvent();
            public UnityEvent onPointerDown = new UnityEvent();
            public UnityEvent onPointerUp = new UnityEvent();

            public static SliderEvents Of(Slider slider)
            {
                // Of adds a new SliderEvents each time it is called, so a slider passed twice
                // forwards each change twice.
                var events = slider.gameObject.AddComponent<SliderEvents>();
                slider.onValueChanged.AddListener(events.ValueChanged);
                return events;
            }

            public void ValueChanged(float value) { onValueChanged.Invoke(); }
            /// <summary>
            /// Pointer down and up reach this component because it sits on the slider's own object,
            /// which receives those events from the EventSystem.
            /// </summary>
            public void OnPointerDown(PointerEventData eventData) { onPointerDown.Invoke(); }
            public void OnPointerUp(PointerEventData eventData) { onPointerUp.Invoke(); }
        }
    }
}
