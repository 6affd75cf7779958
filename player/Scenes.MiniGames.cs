/*
 * Builds the mini game parts: a win/lose popup packed into a prefab that the platform keeps, and
 * the Catch The Light screen with the button that opens it. Objects come from the UI, Label, Obj
 * and Inactive helpers, and their fields are filled through Set by name, so each string given to
 * Set must match a field of the component it targets. Lamp and PrizeBar each build one element of
 * a row, and AddMiniGameParts calls each of them ten times.
 */
using System.Linq;
using Assets.Platform;
using Assets.Platform.Common;
using Assets.Platform.MiniGames.CatchTheLight.Scripts;
using Assets.Platform.MiniGames.WinLosePopup.Scripts;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>The mini game: its win/lose popup under the platform, the Catch The Light screen in the game.</summary>
    public static partial class Scenes
    {
        /// <summary>
        /// The popup is built under a new prefab root rather than in the scene. The root gets a
        /// RectTransform before its UI children are added, and the finished prefab is handed to the
        /// platform as prefabMiniGamesWinLose only at the end.
        /// </summary>
        static partial void AddMiniGames(PlatformMain platform)
        {
            var prefab = EngineHost.Prefab("MiniGamesWinLoseHolder");
            prefab.AddComponent<RectTransform>();
            var holder = prefab.AddComponent<MiniGamesWinLoseHolder>();
            var popupObject = Inactive(UI("MiniGamesWinLosePopup", prefab.transform, typeof(MiniGamesWinLosePopup), typeof(PopupGenericAnimation)));
            var popup = popupObject.GetComponent<MiniGamesWinLosePopup>();
            // WinBg is a child of the popup object. It is created inactive and handed to the popup
            // as winBg further down.
            var winBg = Inactive(UI("WinBg", popupObject.transform, typeof(Image)));
            Set(popup, "headerText", Label("Header", popupObject.transform));
            Set(popup, "headerText2", Label("Header2", popupObject.transform));
            // Only the prize text starts hidden. Inactive takes its GameObject here, so prizeText
            // receives the GameObject and not the label.
            Set(popup, "prizeText", Inactive(Label("Prize", popupObject.transform).gameObject));
            Set(popup, "bodyText", Label("Body", popupObject.transform));
            // The button's caption is a child label named Text, which is never handed to the
            // popup.
            var button = UI("WinLoseButton", popupObject.transform, typeof(Image), typeof(MiniGamesWinLoseCustomButton));
            Label("Text", button.transform);
            Set(popup, "button", button.GetComponent<MiniGamesWinLoseCustomButton>());
            Set(popup, "winBg", winBg);
            Set(holder, "miniGamesWinLosePopup", popup);
            Set(platform, "prefabMiniGamesWinLose", prefab);
        }

        static partial void AddMiniGameParts(Transform ui)
        {
            // The screen starts inactive. MiniGameButton, created beside it under ui, captures
            // screen in its lambda and activates it on click.
            var screen = Inactive(UI("CatchTheLight", ui, typeof(Image)));
            Button("MiniGameButton", ui, () => screen.SetActive(true), "CATCH THE LIGHT");

            var lamps = UI("Lamps", screen.transform).AddComponent<LampsStreak>();
            // Builds ten lamps, Lamp0 to Lamp9, in index order, which is the order LampsStreak
            // receives them in pointers.
            Set(lamps, "pointers", Enumerable.Range(0, 10).Select(i => Lamp("Lamp" + i, lamps.transform)).ToArray());
            Set(lamps, "idleLight", UI("IdleLight", lamps.transform, typeof(Image)));

            var prizes = UI("Prizes", screen.transform).AddComponent<PrizesStreak>();
            // Builds ten prize bars, PrizeBar0 to PrizeBar9, in the same index order as the lamps.
            Set(prizes, "prizes", Enumerable.Range(0, 10).Select(i => PrizeBar("PrizeBar" + i, prizes.transform)).ToArray());

            // The stop button has a TextWithGlow on the same object, and its glow and label are
            // two separate Text children.
            var stop = UI("StopButton", screen.transform, typeof(Image), typeof(StopCustomButton));
            var stopLabel = stop.AddComponent<TextWithGlow>();
            Set(stopLabel, "glow", Label("Glow", stop.transform));
            Set(stopLabel, "label", Label("Label", stop.transform));

            // CatchTheLightMain is added last, after the lamps, prizes and stop button exist, so
            // every reference handed to it points at a finished object.
            var main = screen.AddComponent<CatchTheLightMain>();
            Set(main, "lampsStreak", lamps);
            Set(main, "prizesStreak", prizes);
            Set(main, "stopButton", stop.GetComponent<StopCustomButton>());
            Set(main, "stopButtonLabel", stopLabel);
            // RoundsText is a fixed caption, and only the Rounds label next to it goes to
            // CatchTheLightMain.
            Label("RoundsText", screen.transform, "ROUNDS");
            Set(main, "roundsLabel", Label("Rounds", screen.transform));
            Set(main, "totalPrizeTextLabel", Label("TotalPrizeText", screen.transform));
            Set(main, "totalPrizeLabel", Label("TotalPrize", screen.transform));
        }

        /// <summary>
        /// A lamp has a LampLight, a Light image and two particle systems, Glow1 and Glow2, which
        /// are made with Obj and not UI.
        /// </summary>
        private static LampLight Lamp(string name, Transform parent)
        {
            var lamp = UI(name, parent).AddComponent<LampLight>();
            Set(lamp, "lightImage", UI("Light", lamp.transform, typeof(Image)));
            Set(lamp, "glow1", Obj("Glow1", lamp.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
            Set(lamp, "glow2", Obj("Glow2", lamp.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
            return lamp;
        }

        private static PrizeBarView PrizeBar(string name, Transform parent)
        {
            // A prize bar has an Image with a PrizeBarView, an outlined Amount label, Highlight
            // and Glow images that start inactive, and two particle systems, Sparks and Hit.
            var bar = UI(name, parent, typeof(Image)).AddComponent<PrizeBarView>();
            var label = Label("Amount", bar.transform);
            label.gameObject.AddComponent<Outline>();
            Set(bar, "label", label);
            Set(bar, "highlight", Inactive(UI("Highlight", bar.transform, typeof(Image))));
            Set(bar, "glow", Inactive(UI("Glow", bar.transform, typeof(Image))));
            Set(bar, "sparks", Obj("Sparks", bar.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
            Set(bar, "hit", Obj("Hit", bar.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
            return bar;
        }
    }
}
