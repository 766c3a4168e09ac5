/*
 * Builds the scene graph in code under one root named Scene: the main and UI cameras, the NGUI
 * panels with their buttons, labels and sprites, the managers whose fields point at those objects,
 * the monster panels, water, one object per LevelId and the Game object. Load resets the Player,
 * keeps the root inactive while objects are added and fields assigned, and activates it only at
 * the end, so scripts woken by that activation already see their references. CreateLevel picks
 * each level's script, obstacles and bubble mix, and small helpers make every child at a local
 * position under a given parent.
 */
using System;
using Assets.Scripts;
using Assets.Scripts.Enums;
using Assets.Scripts.MonoBehaviour;
using UnityEngine;

/// <summary>
/// The scene, built in code: every object that the scripts' public fields name, wired as the
/// editor would. It is built inactive and then woken at once, as Unity loads a scene.
/// </summary>
public static class Scene
{
    public static void Load()
    {
        // Reset runs before any object of this scene is made.
        Player.Reset();
        var root = new GameObject("Scene");
        // Everything created under the inactive root is inactive in the hierarchy, so no script on
        // it wakes until the root is switched on at the end of Load.
        root.SetActive(false);

        // The name MainCamera matters: CameraHelper.Current looks the camera up by that name, and
        // the tap command converts through it; z -10 puts it in front of the z 0 plane where
        // objects are placed.
        Create("MainCamera", root.transform, 0, 0).AddComponent<Camera>().transform.localPosition = new Vector3(0, 0, -10);
        var ui = Create("UI", root.transform, 0, 0).transform;
        var uiCamera = Create("Camera", ui, 0, 0).AddComponent<Camera>();
        // orthographicSize is half the visible height, so the UI camera shows
        // Settings.ManualNguiHeight units from top to bottom.
        uiCamera.orthographicSize = Settings.ManualNguiHeight / 2;
        uiCamera.transform.localPosition = new Vector3(0, 0, -10);
        Create("TaskScheduler", root.transform, 0, 0).AddComponent<TaskScheduler>();

        var panelManager = Create("PanelManager", ui, 0, 0).AddComponent<PanelManager>();
        // Starts as fully transparent black; Show reports this alpha as darkness.
        panelManager.Darkness = Sprite(ui, "Darkness", 1, new Color(0, 0, 0, 0)).gameObject;
        // The chained assignments make each local variable and its PanelManager field refer to the
        // same TweenPanel; all panels sit at the UI origin except the credits and monster panels.
        var splash = panelManager.SplashPanel = Panel(ui, "SplashPanel", PanelTweenPosition.Top, 0, 0);
        var start = panelManager.StartPanel = Panel(ui, "StartPanel", PanelTweenPosition.Left, 0, 0);
        var settings = panelManager.SettingsPanel = Panel(ui, "SettingsPanel", PanelTweenPosition.Left, 0, 0);
        var levels = panelManager.LevelPanel = Panel(ui, "LevelPanel", PanelTweenPosition.Right, 0, 0);
        var game = panelManager.GamePanel = Panel(ui, "GamePanel", PanelTweenPosition.Top, 0, 0);
        var pause = panelManager.PausePanel = Panel(ui, "PausePanel", PanelTweenPosition.Bottom, 0, 0);
        var score = panelManager.ScorePanel = Panel(ui, "ScorePanel", PanelTweenPosition.Bottom, 0, 0);
        var confirm = panelManager.ConfirmPanel = Panel(ui, "ConfirmPanel", PanelTweenPosition.Top, 0, 0);
        // Unlike the menu panels, the credits panel sits 400 units below the origin.
        panelManager.CreditsPanel = Panel(ui, "CreditsPanel", PanelTweenPosition.Right, 0, -400);
        Label(panelManager.CreditsPanel.transform, "Credits", "%credits%");

        // Built with ButtonObject rather than Button, so these carry a PanelNavigationButton and
        // no GameButton is added here.
        ButtonObject(start.transform, "PlayButton", "%play%").AddComponent<PanelNavigationButton>().IngamePanel = IngamePanel.Levels;
        ButtonObject(start.transform, "SettingsButton", "%settings%").AddComponent<PanelNavigationButton>().IngamePanel = IngamePanel.Settings;

        // The Timer lives on the root but its sprite hangs under GamePanel, 400 wide.
        var timer = Create("Timer", root.transform, 0, 0).AddComponent<Timer>();
        timer.TweenRepeat = timer.gameObject.AddComponent<TweenRepeat>();
        timer.TimerSprite = Sprite(game.transform, "TimerSprite", 400, Color.green);
        // Sprite names the sprite after its object, so the name is overwritten here to "Timer".
        timer.TimerSprite.spriteName = "Timer";

        var interfaceManager = Create("InterfaceManager", ui, 0, 0).AddComponent<InterfaceManager>();
        interfaceManager.SplashText = Label(splash.transform, "SplashText", "%loading%");
        interfaceManager.ProgressBar = Sprite(splash.transform, "ProgressBar", 400, Color.white).gameObject;
        interfaceManager.MenuBackgound = Sprite(start.transform, "MenuBackground", 1, Color.white).gameObject;
        interfaceManager.LevelButtonBack = Button(levels.transform, "LevelButtonBack", "%back%");
        interfaceManager.ScoreButton = Button(game.transform, "ScoreButton", "%pause%");
        interfaceManager.ScoreLabel = Label(game.transform, "ScoreLabel", "0");
        interfaceManager.TargetLabel = Label(game.transform, "TargetLabel", string.Empty);
        // A bare transform directly under the UI; Show lists every UILabel beneath it as a pop-up.
        interfaceManager.ActionScoreAnchor = Create("ActionScoreAnchor", ui, 0, 0).transform;
        interfaceManager.ContinueButton = Button(pause.transform, "ContinueButton", "%continue%");
        interfaceManager.RestartButton = Button(pause.transform, "RestartButton", "%retry%");
        interfaceManager.AbortButton = Button(pause.transform, "AbortButton", "%abort%");
        interfaceManager.ShowScoresButton = Button(pause.transform, "ShowScoresButton", "%scores%");
        ButtonObject(pause.transform, "PauseSettingsButton", "%settings%").AddComponent<PanelNavigationButton>().IngamePanel = IngamePanel.Settings;
        Label(score.transform, "ScoreCaption", "%score%");
        interfaceManager.ScoreText = Label(score.transform, "ScoreText", string.Empty);
        Label(score.transform, "BestCaption", "%best%");
        interfaceManager.BestScoreText = Label(score.transform, "BestScoreText", string.Empty);
        // Three 48-wide star sprites under the score panel that no field here points at.
        foreach (var star in new[] { "Star1", "Star2", "Star3" })
            Sprite(score.transform, star, 48, Color.white);
        interfaceManager.MenuButton = Button(score.transform, "MenuButton", "%menu%");
        interfaceManager.ReplayButton = Button(score.transform, "ReplayButton", "%replay%");
        interfaceManager.ExitScoresButton = Button(score.transform, "ExitScoresButton", "%back%");
        interfaceManager.RateButton = Button(score.transform, "RateButton", "%rate%");
        interfaceManager.ConfirmMessage = Label(confirm.transform, "ConfirmMessage", string.Empty);
        interfaceManager.YesButton = Button(confirm.transform, "YesButton", "%yes%");
        interfaceManager.NoButton = Button(confirm.transform, "NoButton", "%no%");

        var settingsManager = Create("SettingsManager", ui, 0, 0).AddComponent<SettingsManager>();
        // These buttons start with empty label text.
        settingsManager.PerformanceButton = Button(settings.transform, "PerformanceButton", string.Empty);
        settingsManager.BrightnessButton = Button(settings.transform, "BrightnessButton", string.Empty);
        settingsManager.VolumeEffectsButton = Button(settings.transform, "VolumeEffectsButton", string.Empty);
        // The icon child is named Icon but its spriteName is overwritten, so Describe prints it as
        // "Icon Effects x1".
        Sprite(settingsManager.VolumeEffectsButton.transform, "Icon", 1, Color.white).spriteName = "Effects";
        settingsManager.VolumeMusicButton = Button(settings.transform, "VolumeMusicButton", string.Empty);
        Sprite(settingsManager.VolumeMusicButton.transform, "Icon", 1, Color.white).spriteName = "Music";
        settingsManager.ResetButton = Button(settings.transform, "ResetButton", "%resetscores%");
        // Among the settings buttons, only ResetButton gets a UIButton, so only it can be reported
        // as disabled; the others, having none, always count as enabled.
        settingsManager.ResetButton.gameObject.AddComponent<UIButton>();
        settingsManager.ExitSettingsButton = Button(settings.transform, "ExitSettingsButton", "%back%");

        var monstersManager = Create("MonstersManager", ui, 0, 0).AddComponent<MonstersManager>();
        // Four monster panels sit off-centre, 240 units left and right and 400 up and down, one
        // per side.
        monstersManager.Panels = new[]
        {
            Panel(ui, "LeftMonsters", PanelTweenPosition.Left, -240, 0),
            Panel(ui, "RightMonsters", PanelTweenPosition.Right, 240, 0),
            Panel(ui, "TopMonsters", PanelTweenPosition.Top, 0, 400),
            Panel(ui, "BottomMonsters", PanelTweenPosition.Bottom, 0, -400)
        };
        // Each monster panel gets one empty label named Monsters.
        foreach (var panel in monstersManager.Panels)
            Label(panel.transform, "Monsters", string.Empty);

        // Depth 2 and density 3 are the only water settings given here.
        var water = Create("Water", root.transform, 0, 0).AddComponent<WaterSimulator>();
        water.WaterDepth = 2;
        water.WaterDensity = 3;
        // x 4 is half of the 8 x scale the Frame gets below, i.e. its middle if the frame starts
        // at x 0.
        water.WaterCube = Create("WaterCube", water.transform, 4, 0).transform;

        var levelsRoot = Create("Levels", root.transform, 0, 0).transform;
        // Enum.GetValues returns the values sorted by their underlying number, so levels are
        // created and parented in that order.
        foreach (LevelId id in Enum.GetValues(typeof(LevelId)))
            CreateLevel(levelsRoot, ui, id);

        var gameScript = Create("Game", root.transform, 0, 0).AddComponent<Game>();
        gameScript.FrameTransform = Create("Frame", gameScript.transform, 0, 0).transform;
        // The frame is scaled 8 by 16; obstacles in CreateLevel are placed between x 0 and 8, most
        // of them on x 4.
        gameScript.FrameTransform.localScale = new Vector3(8, 16, 1);
        gameScript.BubblesTransform = Create("Bubbles", gameScript.transform, 0, 0).transform;

        // Activating the root wakes every object built above at once.
        root.SetActive(true);
    }

    /// <summary>
    /// Levels unlock in LevelId's order. A round has 24 bubbles; the first star takes 10 points.
    /// </summary>
    static void CreateLevel(Transform parent, Transform ui, LevelId id)
    {
        // The first switch picks the level script and its own objects; the second adds timeouts,
        // obstacles and bubble mixes by id whatever script was chosen.
        LevelBase level;
        switch (id)
        {
            case LevelId.Narrow:
                var narrow = Create("NarrowLevel", parent, 0, 0).AddComponent<Narrow>();
                // Spheres of radius 2 at x 0 and 8 leave a 4-unit gap between their surfaces, from
                // x 2 to x 6.
                narrow.LeftSphere = Obstacle(narrow.transform, "LeftSphere", 0, 8, 2);
                narrow.RightSphere = Obstacle(narrow.transform, "RightSphere", 8, 8, 2);
                // Each sphere carries both the SphereCollider from Obstacle and a
                // SphereHardcoreCollider of the same radius 2.
                narrow.LeftSphere.AddComponent<SphereHardcoreCollider>().Radius = 2;
                narrow.RightSphere.AddComponent<SphereHardcoreCollider>().Radius = 2;
                level = narrow;
                break;
            case LevelId.Jaws:
                var jaws = Create("JawsLevel", parent, 0, 0).AddComponent<Jaws>();
                // The parts start at their creation points, -1 and 9; at the end positions 2.5 and
                // 5.5 the two radius-1.5 spheres meet edge to edge at x 4 (2.5 + 1.5 = 5.5 - 1.5 =
                // 4).
                jaws.LeftPart = Obstacle(jaws.transform, "LeftPart", -1, 8, 1.5f);
                jaws.RightPart = Obstacle(jaws.transform, "RightPart", 9, 8, 1.5f);
                jaws.LeftPartStartPosition = new Vector3(-1, 8);
                jaws.LeftEndStartPosition = new Vector3(2.5f, 8);
                jaws.RightPartStartPosition = new Vector3(9, 8);
                jaws.RightPartEndPosition = new Vector3(5.5f, 8);
                jaws.Timeout = 30;
                // Four abilities with one Time among them; no bubble types or distribution are set
                // for this level here.
                jaws.Abilities = new[] { BubbleAbility.None, BubbleAbility.None, BubbleAbility.None, BubbleAbility.Time };
                level = jaws;
                break;
            case LevelId.HealthMana:
                var healthMana = Create("HealthManaLevel", parent, 0, 0).AddComponent<HealthMana>();
                // The health and mana panels hang under the UI rather than under the level, 120
                // units either side of centre at y 440.
                healthMana.HealthPanel = Panel(ui, "HealthPanel", PanelTweenPosition.Top, -120, 440);
                healthMana.ManaPanel = Panel(ui, "ManaPanel", PanelTweenPosition.Top, 120, 440);
                healthMana.HealthSprite = Sprite(healthMana.HealthPanel.transform, "HealthSprite", 256, Color.red);
                healthMana.ManaSprite = Sprite(healthMana.ManaPanel.transform, "ManaSprite", 256, new Color(0, 0, 1, 1));
                level = healthMana;
                break;
            case LevelId.Magneto:
            case LevelId.Magnets:
                // Both ids share the Magneto script; the object name comes from the id, e.g.
                // "MagnetsLevel".
                level = Create(id + "Level", parent, 0, 0).AddComponent<Magneto>();
                break;
            default:
                // Every id not listed above, Timer and the obstacle levels included, gets the
                // Default script.
                level = Create(id + "Level", parent, 0, 0).AddComponent<Default>();
                break;
        }

        level.Id = id;
        // Progress is the id's underlying integer.
        level.Progress = (int)id;
        // All levels share the same three score thresholds: 10, 20 and 30.
        level.TargetScore1 = 10;
        level.TargetScore2 = 20;
        level.TargetScore3 = 30;
        // The chained assignment sets both counts to 24.
        level.BubblesInGame = level.BubblesPerformanceLimit = 24;

        switch (id)
        {
            case LevelId.Timer:
                level.Timeout = 20;
                break;
            case LevelId.Mixer:
            case LevelId.Blender:
            case LevelId.Hypno:
                // Mixer, Blender and Hypno share one obstacle at (4, 6) with radius 0.5, turning
                // at speed 90.
                Obstacle(level.transform, "Mixer", 4, 6, 0.5f).AddComponent<Mixer>().Speed = 90;
                break;
            case LevelId.Swing:
                var swing = Obstacle(level.transform, "Swing", 4, 5, 0.5f).AddComponent<Swing>();
                swing.Speed = 30;
                swing.Angle = 25;
                break;
            case LevelId.Saw:
                // The saw sits at (4, 0) with radius 0.75; no RazorObject field is set.
                Obstacle(level.transform, "Saw", 4, 0, 0.75f).AddComponent<RazorObject>();
                break;
            case LevelId.Monkey:
                // The switch stands at (4, 17), with Shell and Halo sprites 1 and 2 wide.
                var lightSwitch = Create("LightSwitch", level.transform, 4, 17).AddComponent<LightSwitch>();
                lightSwitch.Shell = Sprite(lightSwitch.transform, "Shell", 1, Color.white).gameObject;
                lightSwitch.Halo = Sprite(lightSwitch.transform, "Halo", 2, Color.white).gameObject;
                break;
            case LevelId.Bomberman:
                // The three arrays are parallel: index i pairs a bubble type with an ability and a
                // share; each distribution in this switch sums to 100, e.g. 22 × 4 + 12.
                Bubbles(level, new[] { BubbleType.Strawberry, BubbleType.Apple, BubbleType.Blueberry, BubbleType.Lemon, BubbleType.Orange },
                    new[] { BubbleAbility.None, BubbleAbility.None, BubbleAbility.None, BubbleAbility.None, BubbleAbility.Bomb }, new[] { 22, 22, 22, 22, 12 });
                break;
            case LevelId.CrystalRush:
                Bubbles(level, new[] { BubbleType.Strawberry, BubbleType.Apple, BubbleType.Blueberry, BubbleType.Lemon, BubbleType.Grape },
                    new[] { BubbleAbility.None, BubbleAbility.None, BubbleAbility.None, BubbleAbility.Emerald, BubbleAbility.Ametist }, new[] { 25, 25, 25, 15, 10 });
                break;
            case LevelId.Hard:
                Bubbles(level, new[] { BubbleType.Strawberry, BubbleType.Apple, BubbleType.Blueberry, BubbleType.Lemon, BubbleType.Orange, BubbleType.Grape, BubbleType.Shit },
                    new[] { BubbleAbility.None, BubbleAbility.None, BubbleAbility.None, BubbleAbility.None, BubbleAbility.None, BubbleAbility.None, BubbleAbility.Stone }, new[] { 15, 15, 15, 15, 15, 15, 10 });
                var piston = Obstacle(level.transform, "Piston", 4, 0, 0.75f).AddComponent<Piston>();
                piston.Speed = 3;
                piston.To = 6;
                break;
            case LevelId.SkullCrusher:
                // The same type appears twice here with different abilities, Skull and Bomb, each
                // with its own share.
                Bubbles(level, new[] { BubbleType.Strawberry, BubbleType.Apple, BubbleType.Blueberry, BubbleType.Shit, BubbleType.Shit },
                    new[] { BubbleAbility.None, BubbleAbility.None, BubbleAbility.None, BubbleAbility.Skull, BubbleAbility.Bomb }, new[] { 25, 25, 25, 15, 10 });
                break;
            case LevelId.Sapper:
                Bubbles(level, new[] { BubbleType.Strawberry, BubbleType.Apple, BubbleType.Blueberry, BubbleType.Lemon, BubbleType.Shit },
                    new[] { BubbleAbility.None, BubbleAbility.None, BubbleAbility.None, BubbleAbility.None, BubbleAbility.Skull }, new[] { 22, 22, 22, 22, 12 });
                break;
            case LevelId.Citrus:
            case LevelId.Juice:
                // Citrus and Juice share one mix, 34 + 33 + 33 = 100.
                Bubbles(level, new[] { BubbleType.Lemon, BubbleType.Orange, BubbleType.Grape },
                    new[] { BubbleAbility.None, BubbleAbility.None, BubbleAbility.None }, new[] { 34, 33, 33 });
                break;
        }
    }

    static void Bubbles(LevelBase level, BubbleType[] bubbles, BubbleAbility[] abilities, int[] distribution)
    {
        // The arrays are stored as given with no length check; every call here passes three arrays
        // of equal length (5, 5, 7, 5, 5 or 3).
        level.Bubbles = bubbles;
        level.Abilities = abilities;
        level.BubbleDistribution = distribution;
    }

    static GameObject Create(string name, Transform parent, float x, float y)
    {
        var gameObject = new GameObject(name);
        // localPosition is set after parenting, so x and y are relative to the parent; z is always
        // 0.
        gameObject.transform.parent = parent;
        gameObject.transform.localPosition = new Vector3(x, y, 0);
        return gameObject;
    }

    static GameObject Obstacle(Transform level, string name, float x, float y, float radius)
    {
        var obstacle = Create(name, level, x, y);
        // The GameObject is returned rather than the collider so callers can add a script to it.
        obstacle.AddComponent<SphereCollider>().radius = radius;
        return obstacle;
    }

    static TweenPanel Panel(Transform ui, string name, PanelTweenPosition side, float x, float y)
    {
        var panel = Create(name, ui, x, y).AddComponent<TweenPanel>();
        panel.PanelTweenPosition = side;
        return panel;
    }

    static UILabel Label(Transform parent, string name, string text)
    {
        var label = Create(name, parent, 0, 0).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    static UISprite Sprite(Transform parent, string name, float width, Color color)
    {
        var sprite = Create(name, parent, 0, 0).AddComponent<UISprite>();
        // The sprite is named after its object; callers that need another spriteName overwrite it.
        sprite.spriteName = name;
        sprite.color = color;
        // width sets only the x scale; height is always 16, e.g. width 400 gives scale (400, 16,
        // 1), which Describe prints as x scale 400.
        sprite.transform.localScale = new Vector3(width, 16, 1);
        return sprite;
    }

    static GameObject ButtonObject(Transform panel, string name, string text)
    {
        var button = Create(name, panel, 0, 0);
        // Every button gets a white Background sprite and a Label child; Describe leaves the
        // Background out of its summary.
        Sprite(button.transform, "Background", 1, Color.white);
        Label(button.transform, "Label", text);
        return button;
    }

    static GameButton Button(Transform panel, string name, string text)
    {
        // Adding GameButton is what lets the press command find the button by its object name.
        return ButtonObject(panel, name, text).AddComponent<GameButton>();
    }
}
