/*
 * Builds the slot machinery of the board and the game UI: a classic three-reel slot below the
 * board centre, a Vegas slot above it, win messages, end-of-round dialogs, the Collect button, the
 * bet overlay with the footer, and a first-time hint. AddReels makes one symbol sprite for each
 * SymbolType except None and hands the same array to both slots. The order of the steps matters
 * because later steps search for objects made earlier: the hint looks up the ReelManager that
 * AddClassicReels put on the board, and the win messages look for a MoneyWonCountLabel already
 * under ui. Animators get controllers assembled in code from named states, triggers, lengths and
 * timed events.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The slot parts of the Game scene: the reels fed by holes, the Vegas slot, the win popups, the
    /// end-of-round dialogs, Collect, and the bet overlay with the footer.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// The three reel names, in order. The win lines index into this array, and the Vegas slot
        /// puts Vegas in front of each name.
        /// </summary>
        private static readonly string[] ReelNames = { "Reel1", "Reel2", "Reel3" };

        static partial void AddReels(GameObject board, Transform ui)
        {
            // Makes one SymbolTexture for each enum value except None, each with a blank 128x128
            // sprite named after that value.
            var textures = Enum.GetValues(typeof(SymbolType)).Cast<SymbolType>().Where(s => s != SymbolType.None)
                .Select(s => new SymbolTexture { symbolType = s, sprite = SlotSprite(s.ToString()) }).ToArray();
            AddClassicReels(board.transform, textures);
            AddVegasSlot(board.transform, textures);
            AddWinMessages(ui);
            AddEndRoundDialogs(ui);
            AddCollectAndBets(ui);
            // This runs last because it searches the board for the ReelManager made by
            // AddClassicReels and searches ui for the existing FTUE objects.
            AddWinSlotsHint(ui, board.GetComponentInChildren<ReelManager>());
        }

        /// <summary>The first-time hint "win slots", beside the board's hints, shown at the first symbol picked.</summary>
        private static void AddWinSlotsHint(Transform ui, ReelManager reels)
        {
            // Both lookups include inactive objects. If ui has no FTUEManager, or that manager has
            // no FTUE child, the lines that follow throw a NullReferenceException.
            var manager = ui.GetComponentInChildren<FTUEManager>(true);
            // The new hint copies RelatedLevel from the first existing FTUE, so it is tied to the
            // same level as the board's other hints.
            var layout = manager.GetComponentInChildren<FTUE>(true).RelatedLevel;
            var go = Inactive(UI("WinSlotsHint", manager.transform, typeof(Animator)));
            HintAnimation(go, Label("Text", go.transform));
            var hint = go.AddComponent<FTUE>();
            hint.Key = "win_slots";
            hint.RelatedLevel = layout;
            // The caption keeps a {0} placeholder between its two phrases, for whatever text the
            // hint formats into it.
            Set(hint, "caption", "Drop coins in the holes{0}to pick the symbols");
            var winSlots = go.AddComponent<FTUE_WinSlots>();
            // showTime is 5 seconds, and reelManager links the hint to the classic reels built
            // earlier.
            Set(winSlots, "showTime", 5f);
            Set(winSlots, "reelManager", reels);
        }

        private static void AddClassicReels(Transform board, SymbolTexture[] textures)
        {
            // The classic slot has a ReelManager, a Reel at (0, -2, 0) whose win message is
            // shifted one unit up, and a world-space canvas that holds the viewers, sounds and win
            // lines.
            var manager = Obj("ReelManager", board, typeof(ReelManager));
            Set(manager.GetComponent<ReelManager>(), "symbolTexture", textures);
            var reel = Obj("Reel", manager.transform, typeof(Reel), typeof(UIWinMessage));
            reel.transform.position = new Vector3(0, -2, 0);
            reel.GetComponent<UIWinMessage>().shift = new Vector2(0, 1);
            var canvas = SlotCanvas("ReelCanvas", manager.transform);
            var viewers = UI("ReelViewers", canvas, typeof(ReelsViewer));
            Set(reel.GetComponent<Reel>(), "reelViewersTransform", viewers.transform);
            var sounds = viewers.GetComponent<ReelsViewer>();
            Set(sounds, "reel", reel.GetComponent<Reel>());
            // CommonSounds gets no clip, while the warn and bucket win sounds get their own. The
            // match and restart sounds are assigned directly as clips, not as sound objects.
            Set(sounds, "commonSounds", SlotSound(Obj("CommonSounds", viewers.transform), null));
            Set(sounds, "warnSound", SlotSound(Obj("WarnSound", viewers.transform), "reel_warn"));
            Set(sounds, "bucketWinSound", SlotSound(Obj("BucketWinSound", viewers.transform), "bucket_win"));
            Set(sounds, "bucketMatch2Sound", Sound("bucket_match2"));
            Set(sounds, "bucketMatch3Sound", Sound("bucket_match3"));
            Set(sounds, "bucketRestartSound", Sound("bucket_restart"));
            SlotWinLines("WinLines", viewers.transform, ReelNames);
            // A BoardLightControl must already exist on the board; otherwise
            // GetComponentInChildren returns null and .transform throws.
            var lights = board.GetComponentInChildren<BoardLightControl>().transform;
            for (var i = 0; i < 3; i++)
            {
                var model = Obj(ReelNames[i], reel.transform, typeof(ReelModel));
                // The reels sit 2 units apart on x: i = 0, 1, 2 gives -2, 0, 2, centred on the
                // Reel object.
                model.transform.localPosition = new Vector3(2f * (i - 1), 0, 0);
                // Ids run from 1 to 3, matching the ReelHole1 to ReelHole3 names and the value
                // passed to Lamps.
                model.GetComponent<ReelModel>().Id = i + 1;
                var hole = Obj("ReelHole" + (i + 1), model.transform, typeof(BoxCollider2D), typeof(ReelHole));
                // The hole is a trigger collider, so objects entering it pass through and raise
                // trigger events instead of bouncing off.
                hole.GetComponent<BoxCollider2D>().isTrigger = true;
                Lamps(lights, "slots", 3, model.GetComponent<ReelModel>().Id);
                var viewer = ReelViewerObject<ReelViewer>("Viewer" + (i + 1), viewers.transform, i);
                var v = viewer.GetComponent<ReelViewer>();
                Set(v, "reelModel", model.GetComponent<ReelModel>());
                // The viewer's own sound object gets no clip, and its two bucket sounds are set as
                // clips on ReelViewer.
                SlotSound(viewer, null);
                Set(v, "bucketActivateSound", Sound("bucket_activate"));
                Set(v, "bucketReactivateSound", Sound("bucket_reactivate"));
                var timer = UI("Timer", viewer.transform, typeof(Image), typeof(Animator));
                // Idle is the default state. The Expand trigger plays Expand for 0.2 s, then
                // Collapsing, whose speed comes from the CollapseTime parameter, then Idle. The
                // Collapse trigger plays Collapse for 0.2 s and returns to Idle.
                timer.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController("ReelTimer")
                    .State("Idle", isDefault: true).State("Expand", trigger: "Expand", length: 0.2f, next: "Collapsing")
                    .State("Collapsing", speed: "CollapseTime", next: "Idle").State("Collapse", trigger: "Collapse", length: 0.2f, next: "Idle");
                Set(v, "timerAnimator", timer.GetComponent<Animator>());
            }
        }

        private static void AddVegasSlot(Transform board, SymbolTexture[] textures)
        {
            // The Vegas slot sits at (0, 2, 0), above the classic one, with a single coin hole and
            // a coin count shown in a TextMesh.
            var slot = Obj("VegasSlot", board, typeof(VegasReelManager), typeof(UIWinMessage));
            slot.transform.position = new Vector3(0, 2, 0);
            slot.GetComponent<UIWinMessage>().shift = new Vector2(0, 1);
            SlotSound(slot, "vegas_win");
            var manager = slot.GetComponent<VegasReelManager>();
            Set(manager, "symbolTexture", textures);
            Set(manager, "coinCount", Obj("CoinCount", slot.transform, typeof(TextMesh)).GetComponent<TextMesh>());
            var hole = Obj("VegasHole", slot.transform, typeof(BoxCollider2D), typeof(VegasCoinConsumer));
            hole.GetComponent<BoxCollider2D>().isTrigger = true;
            // The hole's own sound object has no clip; its consume sound is set on
            // VegasCoinConsumer instead.
            SlotSound(hole, null);
            Set(hole.GetComponent<VegasCoinConsumer>(), "consumeSound", Sound("vegas_consume"));
            var canvas = SlotCanvas("VegasCanvas", slot.transform);
            // The Vegas reels are named VegasReel1 to VegasReel3, and the win lines are built from
            // these names, so a line type reads, for example, VegasReel1VegasReel2.
            var names = ReelNames.Select(n => "Vegas" + n).ToArray();
            Set(manager, "winLineManager", SlotWinLines("VegasWinLines", canvas, names));
            for (var i = 0; i < 3; i++)
            {
                var model = Obj(names[i], slot.transform, typeof(VegasReelModel));
                model.GetComponent<VegasReelModel>().Id = i + 1;
                // Unlike the classic viewers, the Vegas viewers get no sounds or timer, only their
                // model.
                var viewer = ReelViewerObject<VegasReelViewer>("VegasViewer" + (i + 1), canvas, i);
                Set(viewer.GetComponent<VegasReelViewer>(), "reelModel", model.GetComponent<VegasReelModel>());
            }
        }

        /// <summary>A reel viewer: the dial (Motor) turning the symbols, the spawner on it, and the animators.</summary>
        private static GameObject ReelViewerObject<T>(string name, Transform parent, int index) where T : Component
        {
            // Viewers are placed 200 units apart: index 0, 1, 2 gives x = -200, 0, 200 on the
            // 600-wide slot canvas.
            var viewer = UI(name, parent, typeof(Animator), typeof(T));
            viewer.GetComponent<RectTransform>().anchoredPosition = new Vector2(200f * (index - 1), 0);
            // Normal is the default state. Highlight and Win are reached by their triggers and
            // have no next state set.
            viewer.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController("ReelViewer")
                .State("Normal", trigger: "Normal", isDefault: true).State("Highlight", trigger: "Highlight").State("Win", trigger: "Win");
            var center = UI("Center", viewer.transform, typeof(Motor));
            // The Motor's curve eases in and out from 0 to 1 over a time of 1.
            Set(center.GetComponent<Motor>(), "motorCurve", AnimationCurve.EaseInOut(0, 0, 1, 1));
            var spawnerCenter = UI("SpawnerCenter", center.transform);
            var symbol = UI("SpawnerSymbol", spawnerCenter.transform, typeof(Image));
            // The spawner symbol sits 120 units above SpawnerCenter. SpawnerCenter is a child of
            // Center, so the symbol moves with Center.
            symbol.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 120);
            var v = viewer.GetComponent<T>();
            Set(v, "center", center.transform);
            Set(v, "spawnerCenter", spawnerCenter.transform);
            Set(v, "spawnerSymbol", symbol.transform);
            // Shown is the default state, and FadeIn lasts 0.25 s before returning to Shown.
            // Selected and Warn have no next state, and FadeOut lasts 0.5 s with nothing after it.
            Set(v, "symbolAnimatorController", new RuntimeAnimatorController("Symbol")
                .State("Shown", isDefault: true).State("FadeIn", trigger: "FadeIn", length: 0.25f, next: "Shown")
                .State("Selected", trigger: "Selected").State("Warn", trigger: "Warn").State("FadeOut", trigger: "FadeOut", length: 0.5f));
            return viewer;
        }

        /// <summary>The lamps of the win lines: one line for each pair of reels and one for all three.</summary>
        private static WinLineManager SlotWinLines(string name, Transform parent, string[] reels)
        {
            var lines = UI(name, parent, typeof(WinLineManager));
            // Reel index sets for the four lines: 0-1, 1-2, 0-2 and all three.
            var types = new[] { new[] { 0, 1 }, new[] { 1, 2 }, new[] { 0, 2 }, new[] { 0, 1, 2 } };
            Set(lines.GetComponent<WinLineManager>(), "WinLines", types.Select(t =>
            {
                // The line type joins the reel names. For example, {0, 2} with ReelNames gives
                // Reel1Reel3, an object named LineReel1Reel3, and lamps named Lamp1 and Lamp3.
                var type = string.Concat(t.Select(i => reels[i]));
                var line = UI("Line" + type, lines.transform);
                return new WinLine { type = type, images = t.Select(i => UI("Lamp" + (i + 1), line.transform, typeof(Image)).GetComponent<Image>()).ToArray() };
            }).ToArray());
            return lines.GetComponent<WinLineManager>();
        }

        private static void AddWinMessages(Transform ui)
        {
            var manager = UI("WinMessages", ui, typeof(UIWinMessageManager));
            // The manager is sized to a full 1080x1920 portrait screen.
            manager.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
            Set(manager.GetComponent<UIWinMessageManager>(), "destroyedWinMessages", UI("Pool", manager.transform).transform);
            // The default message is a template that starts inactive and plays win_coins through
            // its sound object.
            var message = Inactive(UI("WinMessage-Default", manager.transform, typeof(UIWinMessageController)));
            SlotSound(message, "win_coins");
            Set(message.GetComponent<UIWinMessageController>(), "moveAnimation", AnimationCurve.EaseInOut(0, 0, 1, 1));
            UI("Background", message.transform, typeof(Image));
            Label("Value", message.transform);
            var particles = UI("Particles", message.transform, typeof(ParticleController)).GetComponent<ParticleController>();
            var won = ui.GetComponentInChildren<MoneyWonCountLabel>(true);
            // The particles fly to a MoneyWonCountLabel under ui if one exists, inactive ones
            // included, and otherwise to the manager. The as cast yields null when that transform
            // is not a RectTransform.
            Set(particles, "moveTo", (won != null ? won.transform : manager.transform) as RectTransform);
            Set(particles, "moveCurve", AnimationCurve.EaseInOut(0, 0, 1, 1));
            // Transparency falls linearly from 1 to 0 while velocity rises from 0 to 1 over the
            // same span.
            Set(particles, "transparencyCurve", AnimationCurve.Linear(0, 1, 1, 0));
            Set(particles, "velocityCurve", AnimationCurve.Linear(0, 0, 1, 1));
        }

        /// <summary>A dialog a type: the coins counted up on the animation's events, skipped and closed by clicks.</summary>
        private static void AddEndRoundDialogs(Transform ui)
        {
            var manager = UI("EndRoundDialogs", ui, typeof(EndRoundDialogManager));
            // Builds two dialogs, small_win and Win. Only Win counts as big, which changes the
            // title, the voiceover and the particle event, and adds HugeParticles.
            foreach (var type in new[] { EndRoundDialogType.small_win, EndRoundDialogType.Win })
            {
                var big = type == EndRoundDialogType.Win;
                var go = Inactive(UI(type.ToString(), manager.transform, typeof(Image), typeof(Animator), typeof(EndRoundDialog)));
                var dialog = go.GetComponent<EndRoundDialog>();
                // A click anywhere on the dialog reaches DialogClick through the Button added
                // here.
                go.AddComponent<Button>().onClick.AddListener(dialog.DialogClick);
                SlotSound(go, null);
                Label("Coins", go.transform);
                Label("Title", go.transform, big ? "BIG WIN!" : "WIN!");
                Set(dialog, "shadowImage", UI("Shadow", go.transform, typeof(Image)).GetComponent<Image>());
                Set(dialog, "emptyBackgroundSprite", SlotSprite("background"));
                Set(dialog, "slotBackgroundSprite", SlotSprite("slot_background"));
                UI("Particles", go.transform, typeof(ParticleSystem));
                if (big) UI("HugeParticles", go.transform, typeof(ParticleSystem));
                // CoinCountParticles starts inactive and is handed over by its RectTransform.
                Set(dialog, "coinCountParticles", Inactive(UI("CoinCountParticles", go.transform, typeof(ParticleSystem))).GetComponent<RectTransform>());
                Set(dialog, "voiceover", SlotSound(Obj("Voiceover", go.transform), big ? "voice_big_win" : "voice_win"));
                Set(dialog, "particles", SlotSound(Obj("ParticlesSound", go.transform), "coins_fly"));
                Set(dialog, "startSound", Sound("dialog_start"));
                Set(dialog, "wordSound", Sound("dialog_word"));
                // Show is the default state and lasts 4.5 s. It fires a particle event at 0,
                // UpdateCoinCountValue at 0.5 and UnlockSkipDialog at 1, then Shown runs for 6 s
                // with EmitBothParticles at 0 and CloseDialog at 6. The Interrupt trigger enters
                // Interrupted, which has the same 6 s timeline, so an interrupted dialog closes 6
                // s after the interrupt.
                go.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController(type + "Dialog")
                    .State("Show", isDefault: true, length: 4.5f, next: "Shown")
                    .Event(0f, big ? "EmitParticlesHuge" : "EmitParticles").Event(0.5f, "UpdateCoinCountValue").Event(1f, "UnlockSkipDialog")
                    .State("Shown", length: 6f).Event(0f, "EmitBothParticles").Event(6f, "CloseDialog")
                    .State("Interrupted", trigger: "Interrupt", length: 6f).Event(0f, "EmitBothParticles").Event(6f, "CloseDialog");
            }
        }

        private static void AddCollectAndBets(Transform ui)
        {
            var collect = UI("CollectWinnings", ui, typeof(Image), typeof(Button), typeof(Animator), typeof(CollectButton));
            // Collect starts out non-interactable.
            collect.GetComponent<Button>().interactable = false;
            Label("Text", collect.transform, "COLLECT");
            SlotSound(collect, "collect");
            // The button is Idle while the IsGlowing bool is false and Glowing while it is true.
            collect.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController("CollectWinnings")
                .State("Idle", isDefault: true, whenFalse: "IsGlowing").State("Glowing", whenTrue: "IsGlowing");
            var sparks = UI("Sparks", collect.transform, typeof(MetallicParticleController));
            UI("Sparkle", sparks.transform, typeof(ParticleSystem));
            Set(collect.GetComponent<CollectButton>(), "particles", sparks.GetComponent<MetallicParticleController>());

            // The bet overlay starts inactive. Its Popup and Hide states are reached by the
            // lowercase triggers popup and hide.
            var overlay = Inactive(UI("BetOverlay", ui, typeof(Image), typeof(Animator), typeof(BetOverlayDialog)));
            overlay.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController("BetOverlay")
                .State("Popup", trigger: "popup", length: 0.3f).State("Hide", trigger: "hide", length: 0.1f);
            var dialog = overlay.GetComponent<BetOverlayDialog>();
            var coins = UI("CoinCountPicker", overlay.transform, typeof(ScrollPicker)).GetComponent<ScrollPicker>();
            var values = UI("CoinValuePicker", overlay.transform, typeof(ScrollPicker)).GetComponent<ScrollPicker>();
            // Confirm and BetMax each get their own Total label and a reference to the overlay
            // dialog. Confirm and the dialog share the same two pickers.
            var confirm = UI("ConfirmButton", overlay.transform, typeof(Image), typeof(ConfirmButton)).GetComponent<ConfirmButton>();
            Set(confirm, "m_coinCountPicker", coins);
            Set(confirm, "m_betSizePicker", values);
            Set(confirm, "m_betText", Label("Total", confirm.transform));
            Set(confirm, "m_dialog", dialog);
            var max = UI("BetMaxButton", overlay.transform, typeof(Image), typeof(BetMaxButton)).GetComponent<BetMaxButton>();
            Set(max, "m_betText", Label("Total", max.transform));
            Set(max, "m_dialog", dialog);
            Set(dialog, "m_coinCountPicker", coins);
            Set(dialog, "m_betSizePicker", values);
            Set(dialog, "betMaxBtn", max);
            // One opener serves the BET button and both footer buttons, and all it does is
            // activate the overlay.
            Action open = () => overlay.SetActive(true);
            Button("BetButton", ui, () => open(), "BET");

            var footer = UI("Footer", ui, typeof(CanvasGroup), typeof(Animator), typeof(FooterBtnAnimation));
            var group = footer.GetComponent<CanvasGroup>();
            // Each footer state sets the CanvasGroup when it starts. Shown makes the footer opaque
            // and clickable, and Hidden makes it transparent and lets raycasts through, so its
            // buttons cannot be clicked while hidden.
            footer.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController("Footer")
                .State("Shown", trigger: "show", isDefault: true).Call(0f, g => { group.alpha = 1; group.blocksRaycasts = true; })
                .State("Hidden", trigger: "hide").Call(0f, g => { group.alpha = 0; group.blocksRaycasts = false; });
            foreach (var isBet in new[] { false, true })
            {
                // Creates CoinCountButton (IsBet false, Value 5) and CoinValueButton (IsBet true,
                // Value 1), both with an empty caption.
                var button = Button(isBet ? "CoinValueButton" : "CoinCountButton", footer.transform, () => open(), "");
                var footerButton = button.gameObject.AddComponent<FooterButton>();
                footerButton.IsBet = isBet;
                footerButton.Value = isBet ? 1 : 5;
            }
            Label("Text", UI("TotalBetLabel", footer.transform, typeof(TotalBetLabel)).transform);
        }

        private static Transform SlotCanvas(string name, Transform parent)
        {
            // A world-space canvas of 600x300 scaled by 0.01, so it covers 6x3 world units around
            // its parent.
            var canvas = UI(name, parent, typeof(Canvas));
            canvas.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
            canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 300);
            canvas.transform.localScale = Vector3.one * 0.01f;
            return canvas.transform;
        }

        private static ObjectCollideAndSound SlotSound(GameObject go, string clip)
        {
            var sound = go.AddComponent<ObjectCollideAndSound>();
            // A null clip leaves m_audio unset, for objects whose sounds are assigned elsewhere.
            if (clip != null) Set(sound, "m_audio", Sound(clip));
            return sound;
        }

        private static Sprite SlotSprite(string name)
        {
            // Each sprite is a blank 128x128 texture with its pivot at the centre, so only the
            // name tells the sprites apart.
            var sprite = Sprite.Create(new Texture2D(128, 128), new Rect(0, 0, 128, 128), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }
    }
}
