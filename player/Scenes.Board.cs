/*
 * Builds the Game scene's board under the given board object and its UI under the given UI
 * transform, wiring component fields by name through Set. AddBoard runs the build in a fixed
 * order: the generator before the drop button that needs it, the button and intro before the level
 * manager that receives them, and the first layout before the hints that point at it. Layout
 * builds one full set of board parts, placed by Part and made triggers by Trigger. Sound and
 * Sounds give every field its own SmartAudio.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The board of the Game scene: levels of layouts (pegs, bumper, bar, gates, side holes, spring,
    /// propeller, mover, triangle, star, level hole), the coin generator and its pool, lights, music,
    /// and in the game's UI the drop button, bets, counters, level intro and first-time hints.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Everything created here hangs under board or under BoardUI, a new child of ui; BoardUI
        /// is also the object EndlessBoard receives as uiGameObject.
        /// </summary>
        static partial void AddBoard(GameObject board, Transform ui)
        {
            var boardUI = UI("BoardUI", ui);
            var endless = board.AddComponent<EndlessBoard>();
            Set(endless, "uiGameObject", boardUI);
            Set(endless, "startMatchSound", Sound("board_start"));
            board.AddComponent<GyroController>();
            var music = Obj("Music", board.transform, typeof(AudioSource), typeof(ObjectCollideAndSound), typeof(InGameBackgroundMusic));
            music.GetComponent<AudioSource>().clip = new AudioClip("game_music", 60f);
            music.GetComponent<AudioSource>().loop = true;

            // The generator sits 4.5 units above the board's origin; its pool object, CoinPool, is
            // a sibling under the board rather than a child of the generator.
            var generator = Part("BallGenerator", board.transform, 0, 4.5f, typeof(BallGenerator)).GetComponent<BallGenerator>();
            Set(generator, "coinPrefab", CoinPrefab());
            Set(generator, "destroyedCoinsHolder", Obj("CoinPool", board.transform).transform);
            // In dev mode a tap on the board drops a coin where it is tapped.
            Set(board.AddComponent<DebugCoinThrow>(), "m_ballGenerator", generator);

            // The lights start before the levels' intro pauses the match, which pauses them.
            Lights(board.transform);
            var drop = DropButton(boardUI.transform, generator);
            var levels = Obj("Levels", board.transform).AddComponent<LevelAndLayoutManager>();
            // The intro starts inactive under BoardUI and holds the title and content labels given
            // to the manager, plus its own music and fade sounds.
            var intro = Inactive(UI("LevelIntro", boardUI.transform, typeof(Image), typeof(Animator)));
            Set(levels, "bigButton", drop);
            Set(levels, "levelSwitch", intro.transform);
            Set(levels, "levelSwitchTitleText", Label("Title", intro.transform));
            Set(levels, "levelSwitchContentText", Label("Content", intro.transform));
            var introMusic = Obj("IntroMusic", intro.transform, typeof(ObjectCollideAndSound), typeof(LLBackgroundMusic));
            Set(introMusic.GetComponent<ObjectCollideAndSound>(), "m_audio", Sound("level_music"));
            var fades = Obj("IntroSounds", intro.transform, typeof(ObjectCollideAndSound)).AddComponent<LLFadeInOutSounds>();
            Set(fades, "fadeInSound", Sound("level_fade_in"));
            Set(fades, "fadeOutSound", Sound("level_fade_out"));

            // Level 1 gets a clearable first layout and a second, level-up layout; level 2 gets a
            // single level-up layout. The first layout is kept for the hints.
            var level1 = Level(levels.transform, "level_1", "LEVEL 1", "Clear the pegs to move on");
            var first = Layout(level1, "layout_1", true);
            Layout(level1, "layout_2", false);
            Layout(Level(levels.transform, "level_2", "LEVEL 2", "Light up every peg"), "layout_1", false);

            BetPanel(boardUI.transform);
            Counters(boardUI.transform);
            // Must follow the levels, since the hints take the level manager and search the first
            // layout for its peg manager.
            Hints(boardUI.transform, levels, first);
        }

        private static SmartAudio Sound(string name) { return new SmartAudio { clip = Clip(name) }; }

        /// <summary>
        /// Numbers from 1: Sounds("drop_press", 3) gives drop_press_1, drop_press_2 and
        /// drop_press_3.
        /// </summary>
        private static SmartAudio[] Sounds(string name, int count)
        {
            return Enumerable.Range(1, count).Select(i => Sound(name + "_" + i)).ToArray();
        }

        /// <summary>An object at a local position on the board.</summary>
        private static GameObject Part(string name, Transform parent, float x, float y, params Type[] components)
        {
            var go = Obj(name, parent, components);
            // The position is local to parent, so layout parts are placed relative to their
            // layout, and z is always 0.
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        /// <summary>A part whose collider uses the named physics material (see Scenes.Material).</summary>
        private static GameObject Part(string name, string material, Transform parent, float x, float y, params Type[] components)
        {
            var go = Part(name, parent, x, y, components);
            // The components must include a Collider2D; the material goes on the first one
            // GetComponent finds on this object, not on its children.
            go.GetComponent<Collider2D>().sharedMaterial = Material(material);
            return go;
        }

        private static T Trigger<T>(GameObject go) where T : Collider2D
        {
            // The same rule holds: the object needs a collider of type T, and only that one
            // becomes a trigger, while children's colliders stay solid.
            var collider = go.GetComponent<T>();
            collider.isTrigger = true;
            return collider;
        }

        /// <summary>The coin asset: body, collider and sprite; BallGenerator adds the Coin on each drop.</summary>
        private static GameObject CoinPrefab()
        {
            var coin = EngineHost.Prefab("Coin");
            coin.AddComponent<Rigidbody2D>();
            // The coin's body and its collider of radius 0.2 come from here, and its sprite
            // child's controller has gyroscopeRotation on.
            coin.AddComponent<CircleCollider2D>().radius = 0.2f;
            Set(Obj("Sprite", coin.transform, typeof(SpriteRenderer)).AddComponent<BallSpriteController>(), "gyroscopeRotation", true);
            return coin;
        }

        private static BigButton DropButton(Transform parent, BallGenerator generator)
        {
            // Created with no click action; the BigButton added below gets the knob, the
            // generator, three press sounds and two fresh SmartDebugParam objects.
            var go = Button("DropButton", parent, null, "DROP").gameObject;
            go.AddComponent<Animator>();
            go.AddComponent<ObjectCollideAndSound>();
            var button = go.AddComponent<BigButton>();
            Set(button, "m_bigButton", UI("Knob", go.transform, typeof(Animator)).transform);
            Set(button, "m_ballGenerator", generator);
            Set(button, "pressButtonSounds", Sounds("drop_press", 3));
            Set(button, "inactivePressButtonSound", Sound("drop_inactive"));
            Set(button, "m_maxCoinCountSR", new SmartDebugParam());
            Set(button, "m_maxCoinTimeSR", new SmartDebugParam());
            return button;
        }

        private static void BetPanel(Transform parent)
        {
            var go = UI("BetPanel", parent, typeof(Animator), typeof(ObjectCollideAndSound));
            // The panel exists before the buttons so their lambdas can capture it: minus calls
            // SetBet(false), plus calls SetBet(true).
            var panel = go.AddComponent<BetPanel>();
            Button("BetDown", go.transform, () => panel.SetBet(false), "-");
            Button("BetUp", go.transform, () => panel.SetBet(true), "+");
            Set(panel, "betSizeText", Label("BetSize", go.transform));
            Set(panel, "clickSounds", Sounds("bet_click", 4));
        }

        /// <summary>The balance and won counters and the coin-drop overlays.</summary>
        private static void Counters(Transform parent)
        {
            var balance = UI("Balance", parent, typeof(DigitalLabel));
            Set(balance.GetComponent<DigitalLabel>(), "outputTxt", Label("Value", balance.transform));
            Set(balance.GetComponent<DigitalLabel>(), "shineEffectsTop", UI("ShineTop", balance.transform).transform);
            Set(balance.GetComponent<DigitalLabel>(), "shineEffectsBottom", UI("ShineBottom", balance.transform).transform);
            balance.AddComponent<MoneyCountLabel>();
            var won = UI("Won", parent, typeof(Animator));
            Label("Value", won.transform).gameObject.AddComponent<MoneyWonCountLabel>();
            UI("CoinDropArea", parent, typeof(Image), typeof(CoinDropAreaImageOverlay));
            // The coins-left text has IsActivnessDependsOnCoinCount set to true; the drop-area
            // overlay beside it gets no fields here.
            Label("CoinsLeft", parent).gameObject.AddComponent<CoinDropAreaTextOverlay>().IsActivnessDependsOnCoinCount = true;
        }

        private static Transform Level(Transform parent, string name, string title, string text)
        {
            // Title and content are kept on the Level; returning its transform lets Layout parent
            // layouts under it.
            var level = Obj(name, parent).AddComponent<Level>();
            level.TitleText = title;
            level.ContentText = text;
            return level.transform;
        }

        /// <summary>
        /// A layout: clearable pegs (one or two hits each, and a solid one) or pegs that level up,
        /// and one of each other board part.
        /// </summary>
        private static Transform Layout(Transform level, string name, bool clearable)
        {
            var layout = Obj(name, level).transform;
            var pegs = Obj("Pegs", layout, clearable ? typeof(PegClearableGroupManager) : typeof(PegGroupManager));
            // The manager is the only MonoBehaviour type passed to Obj here, so Last picks it
            // without naming which of the two classes it is, and Set works on either.
            var manager = pegs.GetComponents<MonoBehaviour>().Last();
            // Builds twelve entries: states -1 to 4 from Range(-1, 6), each once as a hit and once
            // as a win. Hits use peg_hit_ plus the state, such as peg_hit_-1, while wins use
            // peg_win for every state.
            Set(manager, "sounds", Enumerable.Range(-1, 6).SelectMany(s => new[] { false, true }.Select(win => new PegSmartAudio
            {
                name = "peg " + s, state = s, isWinSound = win, smartAudio = Sound(win ? "peg_win" : "peg_hit_" + s)
            })).ToArray());
            Set(manager, "colors", new[] { Color.grey, Color.white, Color.yellow, Color.red, Color.magenta });
            Set(manager, "originalMaterial", new Material(Shader.Find("Standard")));
            if (clearable)
            {
                Set(manager, "pegFlySound", Sound("peg_fly"));
                Set(manager, "pegImpactSound", Sound("peg_impact"));
            }
            // Clearable layouts get four pegs, one-hit, two-hit, one-hit and solid; the others get
            // three solid pegs.
            var types = clearable ? new[] { PegType.OneHit, PegType.TwoHits, PegType.OneHit, PegType.Solid } : new[] { PegType.Solid, PegType.Solid, PegType.Solid };
            for (var i = 0; i < types.Length; i++)
            {
                // x steps by 1 from -1.5 and y alternates between 2.5 and 2.0, so four pegs sit at
                // (-1.5, 2.5), (-0.5, 2), (0.5, 2.5) and (1.5, 2).
                var peg = Part("Peg" + (i + 1), "peg", pegs.transform, -1.5f + i, 2.5f - (i % 2) * 0.5f, typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(Peg));
                // Kinematic, so the pegs are not moved by gravity or by coins striking them.
                peg.GetComponent<Rigidbody2D>().isKinematic = true;
                peg.GetComponent<Peg>().m_type = types[i];
                Obj("Body", peg.transform, typeof(MeshRenderer));
            }

            var bumper = Part("Bumper", "bumperround", layout, 1.5f, 1f, typeof(CircleCollider2D), typeof(Bumper)).GetComponent<Bumper>();
            bumper.Id = 1;
            Set(bumper, "m_bumpAudio", Sound("bumper_bump"));
            Set(bumper, "m_popupAudio", Sound("bumper_popup"));
            Set(bumper, "m_winAudio", Sound("bumper_win"));
            for (var i = 1; i <= 6; i++) Obj("white_" + i, bumper.transform, typeof(SpriteRenderer));
            Obj("BumperTop", bumper.transform, typeof(Animator));

            var bar = Part("VerticalBar", "verticalbar", layout, -1.5f, 0.5f, typeof(BoxCollider2D), typeof(VerticalBar)).GetComponent<VerticalBar>();
            bar.Id = 1;
            Obj("bar_bumper_middle", bar.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            for (var i = 1; i <= 5; i++) Obj("white_dot" + i, bar.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().enabled = false;
            Set(bar, "m_bumpAudios", Sounds("bar_bump", 3));
            Set(bar, "m_winAudio", Sound("bar_win"));
            Set(bar, "m_winMaterial", new Material(Shader.Find("Standard")) { color = Color.yellow });

            var gates = Part("Gates", "gates", layout, 0, 3.5f, typeof(BoxCollider2D), typeof(Animator), typeof(Gates));
            // The gates' own collider is a trigger; the GateWall child's box is left solid, and it
            // is the one listed in boardColliders.
            Trigger<BoxCollider2D>(gates);
            // Closed is the start state. The open trigger plays Opening for 0.3 s, calling
            // AnimationOpeningProcess with 0 at its start and 1 at its end, and then rests in the
            // looping Opened state; close plays Closing the same way back to Closed.
            gates.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController("Gates")
                .State("Closed", isDefault: true)
                .State("Opening", trigger: "open", length: 0.3f, next: "Opened").Event(0f, "AnimationOpeningProcess", 0f).Event(0.3f, "AnimationOpeningProcess", 1f)
                .State("Opened", loop: true)
                .State("Closing", trigger: "close", length: 0.3f, next: "Closed").Event(0f, "AnimationClosingProcess", 0f).Event(0.3f, "AnimationClosingProcess", 1f);
            Set(gates.GetComponent<Gates>(), "boardColliders", new Collider2D[] { Obj("GateWall", gates.transform, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>() });
            Set(gates.GetComponent<Gates>(), "openGateSound", Sound("gate_open"));

            var left = SideHole(layout, "SideHoleLeft", 1, true);
            var right = SideHole(layout, "SideHoleRight", 2, false);
            // The holes point at each other, so both must exist before either link is set.
            left.correspondHole = right;
            right.correspondHole = left;

            // The spring's own box is a trigger at (-2, -3); its SpringBody child has a separate,
            // non-trigger box.
            var spring = Part("Spring", layout, -2f, -3f, typeof(BoxCollider2D), typeof(Animator), typeof(ObjectTriggerAndAnimate), typeof(Spring));
            Trigger<BoxCollider2D>(spring);
            // The Play trigger runs Push for 0.4 s, fires AnimationEnd at its end and returns to
            // Idle.
            spring.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController("Spring")
                .State("Idle", isDefault: true)
                .State("Push", trigger: "Play", length: 0.4f, next: "Idle").Event(0.4f, "AnimationEnd");
            Obj("SpringBody", spring.transform, typeof(BoxCollider2D));
            Set(spring.GetComponent<Spring>(), "m_bumpAudio", Sound("spring_bump"));
            Set(spring.GetComponent<Spring>(), "m_pushDirection", new Vector2(1f, 4f));
            spring.GetComponent<Spring>().PhysicsName = "bottomspring_push";
            spring.GetComponent<Spring>().IsLeft = true;

            var propeller = Part("Propeller", "propellers", layout, 0, -1f, typeof(BoxCollider2D), typeof(ObjectRotate), typeof(Propeller));
            propeller.GetComponent<ObjectRotate>().RotateSpeed = 180f;
            Set(propeller.GetComponent<Propeller>(), "m_bumpAudio", Sound("propeller_bump"));
            Part("Mover", layout, 0, -2f, typeof(BoxCollider2D), typeof(ObjectMove));
            Set(Part("Triangle", "triangle", layout, 2f, -1.5f, typeof(PolygonCollider2D), typeof(Triangle)).GetComponent<Triangle>(), "m_bumpAudio", Sound("triangle_bump"));
            Set(Part("Star", "star", layout, -0.5f, 1.5f, typeof(CircleCollider2D), typeof(Star)).GetComponent<Star>(), "m_bumpAudio", Sound("star_bump"));
            Trigger<BoxCollider2D>(Part("LevelHole", layout, 0, -4.5f, typeof(BoxCollider2D), typeof(LevelHole)));
            return layout;
        }

        private static SideHole SideHole(Transform layout, string name, int id, bool isLeft)
        {
            var go = Part(name, layout, isLeft ? -2.5f : 2.5f, 0, typeof(CircleCollider2D), typeof(SideHole));
            Trigger<CircleCollider2D>(go);
            var hole = go.GetComponent<SideHole>();
            hole.Id = id;
            hole.IsLeft = isLeft;
            hole.PhysicsName = "topgate_push";
            // The impulse points toward the middle: (3, 5) from the left hole at x = -2.5 and (-3,
            // 5) from the right one at 2.5. Both holes use the same PhysicsName.
            hole.impulseDirection = new Vector2(isLeft ? 3f : -3f, 5f);
            hole.consumeSound = Sound("hole_consume");
            hole.shootSound = Sound("hole_shoot");
            return hole;
        }

        /// <summary>Lamp groups named as in the server's lighting animation: the frame and the star (the reels' slots are added with the reels).</summary>
        private static void Lights(Transform board)
        {
            Obj("LampManager", board, typeof(LampManager));
            var lights = Obj("Lights", board, typeof(BoardLightControl));
            Lamps(lights.transform, "frame", 6);
            Lamps(lights.transform, "star", 4);
        }

        /// <summary>A lamp group under the board's lights, its lamps numbered from 1; groups of one name tell their id in the object's name.</summary>
        private static void Lamps(Transform lights, string name, int lamps, int id = 0)
        {
            // Id 0 leaves the number out, so frame gives frameLamps, while Lamps(lights, "slot",
            // 3, 2) would give slotLamps2.
            var lampGroup = Obj(name + "Lamps" + (id != 0 ? id.ToString() : ""), lights).AddComponent<LampGroup>();
            lampGroup.groupName = name;
            lampGroup.groupID = id;
            // Lamps are created and numbered from 1 in child order, which is the order
            // Commands.Screen reads them in.
            for (var i = 1; i <= lamps; i++) Obj("Lamp" + i, lampGroup.transform, typeof(SpriteRenderer)).AddComponent<Lamp>().Id = i.ToString();
        }

        /// <summary>The first-time hints of the first layout: drop coins, then clear pegs.</summary>
        private static void Hints(Transform parent, LevelAndLayoutManager levels, Transform layout)
        {
            var hints = UI("Hints", parent).AddComponent<FTUEManager>();
            Set(hints, "m_levelManager", levels);
            // Both hints belong to the layout passed in, which is level 1's clearable first
            // layout, and the clear-pegs hint takes the drop-coins hint as DependentOn.
            var dropCoins = Hint(hints.transform, "DropCoinsHint", "drop_coins", "Tap DROP{0}to drop a coin", layout);
            dropCoins.gameObject.AddComponent<FTUE_DropCoins>();
            var clearPegs = Hint(hints.transform, "ClearPegsHint", "clear_pegs", "Hit the pegs{0}to clear them", layout).gameObject.AddComponent<FTUE_ClearPegs>();
            Set(clearPegs, "DependentOn", dropCoins);
            // Searches the layout, inactive children included; only a clearable layout has a
            // manager of this type for it to find.
            Set(clearPegs, "pegGroup", layout.GetComponentInChildren<PegClearableGroupManager>(true));
        }

        private static FTUE Hint(Transform parent, string name, string key, string caption, Transform layout)
        {
            var go = Inactive(UI(name, parent, typeof(Animator)));
            HintAnimation(go, Label("Text", go.transform));
            var hint = go.AddComponent<FTUE>();
            hint.Key = key;
            hint.RelatedLevel = layout;
            Set(hint, "caption", caption);
            return hint;
        }

        /// <summary>A hint's animation: its text hidden until FTUE shows it, and hidden again when it hides it.</summary>
        private static void HintAnimation(GameObject go, Text text)
        {
            // Each state's callback at time 0 sets the captured Text, so the label follows the
            // state from the moment the state is entered.
            go.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController(go.name)
                .State("Hidden", isDefault: true).Call(0f, g => text.enabled = false)
                .State("Shown", trigger: "Show").Call(0f, g => text.enabled = true)
                .State("Hide", trigger: "Hide").Call(0f, g => text.enabled = false);
        }
    }
}
