// The scenes, built in code as Unity would load them: only the objects, prefabs and references
// that the scripts look up, with buttons wired as the inspector would wire them. Art is left out.
using System;
using System.Linq;
using Game;
using GUI;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Builds each scene's objects in code, and sets every reference and button listener that the game
/// scripts read.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Six builders are registered here. Counting from 0 in this order, 2 and 3 are BowMode and
    /// GrenadesMode, the indexes the menu's level buttons carry.
    /// </summary>
    public static void Register()
    {
        Engine.AddScene("Splash", Splash);
        Engine.AddScene("MainMenu", MainMenu);
        // Both single-player modes build the same level; bow or grenades depends only on the
        // GameData flags set before the load.
        Engine.AddScene("BowMode", () => Level(false));
        Engine.AddScene("GrenadesMode", () => Level(false));
        Engine.AddScene("MultiplayerBowMode", () => Level(true));
        Engine.AddScene("MultiplayerGrenadesMode", () => Level(true));
    }

    /// <summary>
    /// Creates the managers that outlive the splash scene; Ads and LocalizationManager call
    /// DontDestroyOnLoad and destroy any later duplicate.
    /// </summary>
    static void Splash()
    {
        new GameObject("GameData", typeof(GameData));
        // The AudioSource is given to the constructor, so it already exists when the manager
        // component is added.
        new GameObject("SoundManager", typeof(AudioSource)).AddComponent<SoundManager>().clickSound = new AudioClip("click");
        var music = new GameObject("MusicManager", typeof(AudioSource)).AddComponent<MusicManager>();
        // Two clips in order: menu music first, then game music.
        music.musicClip = new[] { new AudioClip("menu music"), new AudioClip("game music") };
        new GameObject("LocalizationManager", typeof(LocalizationManager));
        new GameObject("GoogleAnalytics", typeof(GoogleAnalyticsV4));
        new GameObject("InAppManager", typeof(InAppManager));
        new GameObject("Ads", typeof(Ads));
        // The Splash component is added last, after every manager exists.
        new GameObject("Splash", typeof(Splash));
    }

    static void MainMenu()
    {
        new GameObject("Camera", typeof(Camera));
        var canvas = Canvas();
        // The panel script sits on the same object as its UIPanel, so GetComponent and
        // GetComponentInParent from the panel both find that UIPanel.
        var single = Panel("SinglePlayerPanel", canvas).gameObject.AddComponent<SinglePlayerPanel>();
        Button("Bow", single.transform, 0, 60, single.BowModeClick);
        Button("Grenades", single.transform, 0, 0, single.GrenadesModeClick);
        // Each sub-panel has a Back button; these share the name "Back" and are told apart only by
        // being on screen.
        Button("Back", single.transform, 0, -60, single.BackClick);
        var multi = Panel("MultiplayerPanel", canvas).gameObject.AddComponent<MultiplayerPanel>();
        Button("Bow", multi.transform, 0, 60, multi.BowModeClick);
        Button("Grenades", multi.transform, 0, 0, multi.GrenadesModeClick);
        Button("Back", multi.transform, 0, -60, multi.BackClick);
        var settings = Panel("SettingsPanel", canvas).gameObject.AddComponent<SettingsPanel>();
        settings.musicTumbler = Tumbler("Music", settings.transform, 60, GUI.Tumbler.TumblerTypes.musicTumbler);
        settings.soundTumbler = Tumbler("Sound", settings.transform, 0, GUI.Tumbler.TumblerTypes.soundTumbler);
        settings.backButton = Button("Back", settings.transform, 0, -60, settings.OnBackClick);
        var style = Panel("StylePanel", canvas).gameObject.AddComponent<StylePanel>();
        // The style buttons go classic, white, colour, the same order as the backgrounds that
        // Backgrounds builds.
        style.buttons = new[]
        {
            Button("Classic", style.transform, 0, 120, style.OnClassicThemeClick),
            Button("White", style.transform, 0, 60, style.OnWhiteThemeClick),
            Button("Colour", style.transform, 0, 0, style.OnColorThemeClick)
        };
        // Each style button gets a child label named after it, such as "Classic text".
        foreach (var b in style.buttons) Text(b.name + " text", b.transform, 0, 0, b.name);
        Button("Back", style.transform, 0, -60, style.OnBackClick);
        // The top menu buttons stand 60 units apart, from y 120 down to -120; each one slides its
        // panel in.
        Button("Single player", canvas, 0, 120, () => single.GetComponent<UIPanel>().Show());
        Button("Multiplayer", canvas, 0, 60, () => multi.GetComponent<UIPanel>().Show());
        Button("Settings", canvas, 0, 0, () => settings.GetComponent<UIPanel>().Show());
        Button("Style", canvas, 0, -60, () => style.GetComponent<UIPanel>().Show());
        Button("No ads", canvas, 0, -120, () => InAppManager.Instance.NoAdsPurchase());
        foreach (int index in new[] { 2, 3 })
        {
            // x = index * 100 - 250 places level 2 at -50 and level 3 at 50. The click is null
            // here and is wired after lvlButton is added, since the listener needs that component.
            var level = Button("Level " + index, canvas, index * 100 - 250, -200, null).gameObject.AddComponent<lvlButton>();
            level.sceneIndex = index;
            level.GetComponent<Button>().onClick.AddListener(level.LoadLevel);
        }
        Text("Title", canvas, 0, 250, "Archery").gameObject.AddComponent<TextColor>();
        // A menu arrow and a target face each other at x -12 and 12; the arrow waits one second
        // before it starts.
        var arrow = Obj("MenuArrow", null, -12, 4, typeof(Rigidbody2D), typeof(Collider2D));
        arrow.AddComponent<MenuArrow>().startWait = 1f;
        Obj("target", null, 12, 4, typeof(Collider2D));
        Backgrounds();
    }

    /// <summary>
    /// Multiplayer differs only in three ways: a score panel, the spawner at x 8 instead of 0, and
    /// a second, live enemy figure.
    /// </summary>
    static void Level(bool multiplayer)
    {
        new GameObject("Camera", typeof(Camera));
        var canvas = Canvas();
        // The joystick sits 500 left of and 250 below the canvas centre.
        Obj("Joystick", canvas, -500, -250, typeof(RectTransform), typeof(Joystick));
        var prefabs = new Prefabs();
        // Single-player levels get no score panel, so LevelManager.scorePanel stays null there.
        ScorePanel score = multiplayer ? ScorePanel(canvas) : null;
        var pausePanel = Obj("PausePanel", canvas, 0, 0, typeof(RectTransform)).AddComponent<UIPanel>();
        pausePanel.effect = false;
        // The result panel and its buttons are children of the pause panel.
        var result = Obj("ResultPanel", pausePanel.transform, 0, 0, typeof(RectTransform)).AddComponent<ResultPanel>();
        result.AccText = Text("Accuracy", result.transform, 0, 60, "");
        result.ResultText = Text("Result", result.transform, 0, 120, "");
        // Next runs the result panel's handler first and then clears the pause.
        result.resumeButton = Button("Next", result.transform, 0, 0, () => { result.onNextClick(); LevelManager.Instance.paused = false; });
        result.restartButton = Button("Retry", result.transform, 0, -60, result.onRestartClick);
        result.menuButton = Button("Menu", result.transform, 0, -120, result.onMenuClick);
        Button("Levels", result.transform, 0, -180, result.onLevelsClick);
        Button("Pause", canvas, 560, 300, () => LevelManager.Instance.paused = true);
        // The click is wired after Restart is added, because the listener needs that component.
        var restart = Button("Restart", canvas, 480, 300, null).gameObject.AddComponent<Restart>();
        restart.GetComponent<Button>().onClick.AddListener(restart.RestartLevel);
        var label = Text("Time", canvas, -60, 320, "Time");
        // The timer is a child of its label, 60 units to the right of it.
        Text("Timer", label.transform, 60, 0, "").gameObject.AddComponent<Timer>();
        var counter = Text("Counter", canvas, 0, 0, "").gameObject.AddComponent<Counter>();
        // Starts inactive; Counter begins its countdown in OnEnable, so nothing counts until it is
        // switched on.
        counter.gameObject.SetActive(false);
        var manager = new GameObject("LevelManager").AddComponent<LevelManager>();
        manager.pausePanel = pausePanel;
        manager.scorePanel = score;
        manager.counter = counter;
        manager.enemyNames = new[] { "Robin", "Will", "Tell" };
        var spawner = Obj("Spawner", null, multiplayer ? 8 : 0, -3).AddComponent<Spawner>();
        spawner.enemyNumText = Text("Wave", canvas, -560, 320, "");
        // Three enemy prefabs with 3, 4 and 5 HP; the player prefab has 5.
        spawner.enemiesPrefabs = new[] { prefabs.Figure("Enemy", 3), prefabs.Figure("Enemy", 4), prefabs.Figure("Enemy", 5) };
        spawner.playerPrefab = prefabs.Figure("Player", 5);
        spawner.heartPrefab = Engine.Prefab(Obj("Heart", null, 0, 0, typeof(Collider2D)));
        // A trigger collider, so the heart reports overlaps and does not block bodies.
        spawner.heartPrefab.GetComponent<Collider2D>().isTrigger = true;
        spawner.heartPrefab.AddComponent<Heart>().hitParticlesPrefab = prefabs.effect;
        // Passing x makes a live figure in the scene rather than a prefab: the player stands at
        // (-8, -3).
        prefabs.Figure("Player", 5, -8, -3);
        if (multiplayer) prefabs.Figure("Enemy", 3, 8, -3);
        // The ground lies at y -9 and is tagged "Border".
        var ground = Obj("ground", null, 0, -9, typeof(Collider2D), typeof(Border));
        ground.tag = "Border";
        Backgrounds();
    }

    /// <summary>
    /// Player fields sit left of centre and enemy fields mirror them on the right; both scores
    /// start at "0".
    /// </summary>
    static ScorePanel ScorePanel(Transform canvas)
    {
        var score = Obj("ScorePanel", canvas, 0, 280, typeof(RectTransform)).AddComponent<ScorePanel>();
        score.playerNameText = Text("Player name", score.transform, -400, 0, "");
        score.enemyNameText = Text("Enemy name", score.transform, 400, 0, "");
        score.playerScoreText = Text("Player score", score.transform, -100, 0, "0");
        score.enemyScoreText = Text("Enemy score", score.transform, 100, 0, "0");
        score.playerHPBar = Obj("Player HP", score.transform, -400, -40, typeof(RectTransform), typeof(Image)).AddComponent<HPBar>();
        score.enemyHPBar = Obj("Enemy HP", score.transform, 400, -40, typeof(RectTransform), typeof(Image)).AddComponent<HPBar>();
        score.playerTimer = Obj("Player reload", score.transform, -400, -70, typeof(RectTransform), typeof(Image)).AddComponent<ReloadingTimer>();
        score.enemyTimer = Obj("Enemy reload", score.transform, 400, -70, typeof(RectTransform), typeof(Image)).AddComponent<ReloadingTimer>();
        return score;
    }

    /// <summary>
    /// One set of shared prefabs per level; every figure built through it reuses the same arrow,
    /// grenade, HP bar, platform and effect.
    /// </summary>
    class Prefabs
    {
        /// <summary>
        /// Field initialisers run before the constructor body, so effect and platform already exist
        /// when the constructor uses them.
        /// </summary>
        internal GameObject effect = Engine.Prefab(new GameObject("Effect"));
        GameObject arrow;
        GameObject grenade;
        GameObject hpBar;
        GameObject platform = Engine.Prefab(Obj("Platform", null, 0, 0, typeof(Collider2D)));

        internal Prefabs()
        {
            var hitText = Obj("HitText", null, 0, 0, typeof(RectTransform), typeof(Text)).AddComponent<Popup>();
            arrow = Obj("Arrow", null, 0, 0, typeof(Rigidbody2D), typeof(Collider2D), typeof(SpriteRenderer), typeof(TrailRenderer), typeof(AudioSource));
            arrow.tag = "Arrow";
            var a = arrow.AddComponent<Arrow>();
            a.bloodParticlesPrefabs = new[] { effect };
            // The popup object is made a prefab here and given to the arrow for its hit text.
            a.hitTextPrefab = Engine.Prefab(hitText.gameObject);
            a.hitSounds = new[] { new AudioClip("arrow hit") };
            grenade = Obj("Grenade", null, 0, 0, typeof(Rigidbody2D), typeof(Collider2D));
            var g = grenade.AddComponent<Grenade>();
            // The chained assignment gives both fields the same effect prefab.
            g.bloodParticlesPrefab = g.explosionPrefab = effect;
            hpBar = Engine.Prefab(Obj("HPBar", null, 0, 0, typeof(RectTransform), typeof(Image), typeof(HPBar)));
            // Arrow and grenade become prefabs only after all their components and fields are set.
            Engine.Prefab(arrow);
            Engine.Prefab(grenade);
        }

        /// <summary>A stick figure; without a place it is a prefab.</summary>
        internal GameObject Figure(string tag, int maxHP, float? x = null, float y = 0)
        {
            // A null x puts the root at 0 and turns the figure into a prefab at the end.
            var root = Obj(tag, null, x ?? 0, y, typeof(AudioSource));
            root.tag = tag;
            var man = root.AddComponent<StickMan>();
            man.maxHP = maxHP;
            man.HPBarPrefab = hpBar;
            man.platformPrefab = platform;
            man.cureEffectPrefab = effect;
            man.deathSounds = new[] { new AudioClip("death") };
            man.cureSound = new AudioClip("cure");
            foreach (var part in new[] { "Head", "Body" })
            {
                // The head sits 1.2 above the body; both parts carry the root's tag, so hits on
                // them read as Player or Enemy.
                var p = Obj(part, root.transform, 0, part == "Head" ? 1.2f : 0, typeof(Collider2D), typeof(Rigidbody2D), typeof(HingeJoint2D));
                p.tag = tag;
                p.AddComponent<StickPart>().bloodParticlesPrefabs = new[] { effect };
            }
            var arm = Obj("Arm", root.transform, 0, 0.6f, typeof(AudioSource));
            var hands = new Transform[2];
            for (int i = 0; i < 2; i++)
            {
                // Both hands start at shoulder height, 0.6, each with a "Hand" child 0.4 further
                // along.
                hands[i] = Obj(i == 0 ? "L_Hand" : "R_Hand", root.transform, 0, 0.6f).transform;
                Obj("Hand", hands[i], 0, 0.4f);
            }
            // The bow's top, centre and bottom anchors are children of the bow, so they move with
            // the arm.
            var bow = Obj("Bow", arm.transform, 0.5f, 0, typeof(LineRenderer)).AddComponent<Bowstring>();
            bow.topBind = Obj("Top", bow.transform, 0, 0.8f).transform;
            bow.CenterBind = Obj("Center", bow.transform, -0.25f, 0).transform;
            bow.BottomBind = Obj("Bottom", bow.transform, 0, -0.8f).transform;
            Obj("ArrowSpawn", arm.transform, 0.5f, 0);
            Obj("GrenadeSpawn", arm.transform, 0.3f, 0);
            var shot = new[] { new AudioClip("bow shot") };
            // The player reloads in 1.5 seconds and enemies in 2; apart from the controller type,
            // the wiring is identical.
            if (tag == "Player")
            {
                var c = arm.AddComponent<PlayerController>();
                c.arrowPrefab = arrow; c.grenadePrefab = grenade; c.L_Hand = hands[0]; c.R_Hand = hands[1];
                c.reloadingTime = 1.5f; c.shotSounds = shot;
            }
            else
            {
                var c = arm.AddComponent<EnemyController>();
                c.arrowPrefab = arrow; c.grenadePrefab = grenade; c.L_Hand = hands[0]; c.R_Hand = hands[1];
                c.reloadingTime = 2f; c.shotSounds = shot;
            }
            return x == null ? Engine.Prefab(root) : root;
        }
    }

    static void Backgrounds()
    {
        var manager = new GameObject("Background").AddComponent<BackgroundManager>();
        // Creates children named "Background classic", "white" and "colour" at indexes 0, 1 and 2,
        // the values BackgroundManager compares with backgroundStyle.
        manager.backgrounds = new[] { "classic", "white", "colour" }
            .Select(n => Obj("Background " + n, manager.transform, 0, 0)).ToArray();
    }

    static Transform Canvas()
    {
        // The canvas sits at the screen centre, so a child's local offset is measured from the
        // middle: on a 1280 by 720 screen the canvas is at (640, 360).
        return Obj("Canvas", null, Screen.width / 2f, Screen.height / 2f, typeof(RectTransform), typeof(Canvas)).transform;
    }

    /// <summary>A sliding panel, off screen until shown.</summary>
    static UIPanel Panel(string name, Transform canvas)
    {
        // Parked at local x 1400, to the right of the canvas centre, until shown.
        var panel = Obj(name, canvas, 1400, 0, typeof(RectTransform)).AddComponent<UIPanel>();
        panel.effectTime = 0.3f;
        return panel;
    }

    static Tumbler Tumbler(string name, Transform panel, float y, GUI.Tumbler.TumblerTypes type)
    {
        var tumbler = Obj(name, panel, 0, y, typeof(RectTransform)).AddComponent<Tumbler>();
        tumbler.tumblerType = type;
        // "On" and "Off" are keys that LocalizationManager translates.
        tumbler.localeStrings = new[] { "On", "Off" };
        tumbler.text = Text(name + " value", tumbler.transform, 0, 0, "");
        Button(name + " <", tumbler.transform, -100, 0, tumbler.OnLeftClick);
        // Each arrow button is a child of its tumbler, 100 units to the left or right of its value
        // text.
        Button(name + " >", tumbler.transform, 100, 0, tumbler.OnRightClick);
        return tumbler;
    }

    static Button Button(string name, Transform parent, float x, float y, Action click)
    {
        var button = Obj(name, parent, x, y, typeof(RectTransform)).AddComponent<Button>();
        // A null click leaves the button with no listener, so the caller can wire one later.
        if (click != null) button.onClick.AddListener(click);
        return button;
    }

    static Text Text(string name, Transform parent, float x, float y, string value)
    {
        var text = Obj(name, parent, x, y, typeof(RectTransform)).AddComponent<Text>();
        text.text = value;
        return text;
    }

    static GameObject Obj(string name, Transform parent, float x, float y, params Type[] types)
    {
        var go = new GameObject(name, types);
        // Parenting comes first, so the position below is an offset from the parent; a null parent
        // leaves the object at the root.
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }
}
