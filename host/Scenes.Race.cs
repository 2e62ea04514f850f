// The race scenes: the ten campaign levels of area 1 and the arcade run, each one LevelManager with its UI, cameras and game area.
using UnityEngine;
using UnityEngine.UI;
using LevelTypes = LevelManager.LevelTypes;

public static partial class Scenes
{
    /// <summary>The inspector values that make a race record its run as an AI recording (editor only), as "SPEED[:character]".</summary>
    public static string RecordAI;

    /// <summary>
    /// Registers ten campaign scenes, L_1..L_10 with level IDs A1..A10, and an ARCADE scene with an
    /// empty level ID.
    /// </summary>
    public static void RegisterRace()
    {
        for (int n = 1; n <= 10; n++)
        {
            // Declared inside the loop body, so each scene lambda captures its own ID.
            string levelID = "A" + n;
            Engine.AddScene("Scenes/Levels/AREA_1/L_" + n, () => Level(LevelTypes.CAMPAIGN, levelID));
        }
        Engine.AddScene("ARCADE", () => Level(LevelTypes.ARCADE, ""));
    }

    /// <summary>A race scene: the LevelManager, its UI, the cameras, the game area, and (campaign) a short track with one booster.</summary>
    public static LevelManager Level(LevelTypes type, string levelID)
    {
        LevelManager manager = Build.Add<LevelManager>("LevelManager");
        manager.levelType = type;
        manager.levelID = levelID;
        // RecordAI is read when a scene is built, not when it is registered, so it applies to
        // every race scene loaded after it was set.
        if (RecordAI != null)
        {
            // "S:3" parses S as an AISpeeds name, case-sensitively, and 3 as aiCharacterID; a
            // value without ':' records with character 1. An unknown name makes Enum.Parse throw.
            string[] record = RecordAI.Split(':');
            manager.isRecordingAI = true;
            manager.currentRecordingAI = System.Enum.Parse<LevelManager.AISpeeds>(record[0]);
            manager.aiCharacterID = record.Length > 1 ? int.Parse(record[1]) : 1;
        }
        // Game rows are spaced one floor size apart.
        manager.gameRowDistance = GAMERULES.ROW_FLOOR_SIZE;
        manager.UI_game = RaceUi();
        // UI is the same object that carries UI_game.
        manager.UI = manager.UI_game.gameObject;
        // Camera1d is a bare object with no Camera or AudioListener, unlike the two built through
        // Cam.
        Build.Obj("Camera1d", null, 0f, 3f, -7.1f);
        // Both cameras sit at x 0, mirrored in z: Camera2d at y 10, z −13.55 and Camera3d at y 6,
        // z +13.55.
        Cam("Camera2d", 10f, -13.55f);
        Cam("Camera3d", 6f, 13.55f);
        // One GameArea object carries both Draggable and GameArea.
        Build.Add<Draggable>("GameArea").gameObject.AddComponent<GameArea>();
        GameObject platforms = Build.Add<Platforms>("Platforms").gameObject;
        // Only campaign levels get the short track; the arcade's Platforms object starts empty.
        if (type == LevelTypes.CAMPAIGN) Track(platforms);
        return manager;
    }

    /// <summary>Four floor platforms, one floor size apart toward -z, and a booster row across the track between two of them.</summary>
    static void Track(GameObject platforms)
    {
        // With size s, the floors are centred at z 0, −s, −2s and −3s with their tops at y 0. The
        // booster row at −1.5s lies on the seam between the second floor (−0.5s to −1.5s) and the
        // third.
        float size = GAMERULES.ROW_FLOOR_SIZE;
        for (int i = 0; i < 4; i++)
        {
            GameObject floor = Build.Box("FloorPlatform" + i, platforms, new Vector3(0f, -0.5f, -size * i), new Vector3(10f, 1f, size));
            floor.AddComponent<GameRowPlatform>();
            floor.AddComponent<FloorPartPlatform>();
        }
        GameObject row = Build.Obj("BoosterRow", platforms, 0f, 0f, -1.5f * size);
        row.AddComponent<GameRowPlatform>();
        // The pad spans the full 10-unit width, is centred at y 0.05 with height 0.2, and so
        // reaches from −0.05 to 0.15, just above the floor's top.
        GameObject pad = Build.Box("Booster", row, new Vector3(0f, 0.05f, 0f), new Vector3(10f, 0.2f, 2f));
        PlatformBooster booster = pad.AddComponent<PlatformBooster>();
        booster.boostPart1 = Build.Text("BoostPart1", pad, ">").gameObject;
        booster.boostPart2 = Build.Text("BoostPart2", pad, ">").gameObject;
    }

    static void Cam(string name, float y, float z)
    {
        GameObject go = Build.Obj(name, null, 0f, y, z);
        // Each camera built here also gets its own AudioListener.
        go.AddComponent<Camera>();
        go.AddComponent<AudioListener>();
    }

    /// <summary>The race UI: UI_game and every button, text, panel and tutorial it shows or hides.</summary>
    static UI_game RaceUi()
    {
        GameObject ui = Build.Obj("UI");
        ui.AddComponent<CanvasGroup>();
        UI_game g = ui.AddComponent<UI_game>();
        // Only the retry button gets a label child; "click=RetryBtn" presses it through Host.
        g.retryBtn = Btn("RetryBtn", ui, "RETRY");
        g.retrySmallBtn = Btn("RetrySmallBtn", ui);
        g.nextLvlBtn = Btn("NextLvlBtn", ui);
        g.closeBtn = Btn("CloseBtn", ui);
        g.highscoresBtn = Btn("HighscoresBtn", ui);
        g.highscoresSmallBtn = Btn("HighscoresSmallBtn", ui);
        g.charactersBtn = Btn("CharactersBtn", ui);
        g.menuBtn = Btn("ui_MenuBtn", ui);
        g.timer = Build.Text("Timer", ui);
        g.timerRecord = Build.Text("TimerRecord", ui);
        g.recordingText = Build.Text("RecordingText", ui, "RECORDING");
        g.comboText = Build.Text("ComboText", ui);
        g.comboText.gameObject.AddComponent<CanvasGroup>();
        g.hintText = Build.Text("HintText", ui, "FINISH IN TOP 3 TO UNLOCK THE NEXT LEVEL");
        // Game-over and finish areas are Text objects but are stored as GameObjects, to be shown
        // or hidden as wholes.
        g.gameOverArea = Build.Text("GameOverArea", ui, "GAME OVER").gameObject;
        g.finishArea = Build.Text("FinishArea", ui, "FINISH").gameObject;
        g.overlay = Build.Add<CanvasGroup>("Overlay", ui).gameObject;
        g.coinReward = Build.Obj("CoinReward", ui);
        Build.Text("CoinRewardText", g.coinReward);
        g.stars = Build.Obj("Stars", ui);
        // LevelStars sits on Stars, while the three star objects sit under its Padding child.
        LevelStars stars = g.stars.AddComponent<LevelStars>();
        GameObject padding = Build.Obj("Padding", g.stars);
        stars.star1 = Star("star1", padding);
        stars.star2 = Star("star2", padding);
        stars.star3 = Star("star3", padding);
        // The ammo bar keeps three CanvasGroups: cg1 on the bar, cg2 on the background panel and
        // cgText on the label. remainingPanel is a separate panel with an Image.
        ProgressBar bar = Build.Add<ProgressBar>("AmmoBar", ui);
        g.ammoBar = bar;
        bar.cg1 = bar.gameObject.AddComponent<CanvasGroup>();
        bar.bgPanel = Panel("AmmoBg", bar.gameObject);
        bar.cg2 = bar.bgPanel.AddComponent<CanvasGroup>();
        bar.remainingPanel = Panel("AmmoRemaining", bar.gameObject);
        bar.remainingPanel.AddComponent<Image>();
        bar.ammoText = Build.Text("AmmoText", bar.gameObject, "AMMO");
        bar.cgText = bar.ammoText.gameObject.AddComponent<CanvasGroup>();
        g.tutorialFire = Build.Add<CanvasGroup>("TutorialFire", ui).gameObject;
        Build.Text("TutorialFireText", g.tutorialFire, "SWIPE UP TO FIRE").gameObject.AddComponent<CanvasGroup>();
        g.tutorialArrow = Build.Obj("TutorialFireArrow", g.tutorialFire);
        // Two tutorial fingers, each 3 units below the UI origin, with Animator, CanvasGroup and
        // TutorialFinger.
        g.tutorialFinger = Finger("TutorialFinger", ui);
        g.tutorialFinger2 = Finger("TutorialFinger2", ui);
        g.tutorialTilt = Build.Add<CanvasGroup>("TutorialTilt", ui).gameObject;
        HelpPhone phone = Build.Add<HelpPhone>("TiltPhone", g.tutorialTilt);
        // HelpPhone animates its PhoneImage child, under the TutorialTilt group.
        phone.phone = Build.Obj("PhoneImage", phone.gameObject);
        return g;
    }

    /// <summary>
    /// Builds the same way as the UI prefabs' Button helper: an Image, plus a label child named
    /// name + "Text" only when a label is given.
    /// </summary>
    static Button Btn(string name, GameObject parent, string label = null)
    {
        Button button = Build.Add<Button>(name, parent);
        button.gameObject.AddComponent<Image>();
        if (label != null) Build.Text(name + "Text", button.gameObject, label);
        return button;
    }

    static GameObject Star(string name, GameObject parent)
    {
        LevelStar star = Build.Add<LevelStar>(name, parent);
        // Each star holds a default and a glow child object.
        star.starDefault = Build.Obj("StarDefault", star.gameObject);
        star.starGlow = Build.Obj("StarGlow", star.gameObject);
        return star.gameObject;
    }

    /// <summary>A UI panel with a RectTransform (its width is set through sizeDelta).</summary>
    static GameObject Panel(string name, GameObject parent)
    {
        GameObject go = Build.Obj(name, parent);
        go.AddComponent<RectTransform>();
        return go;
    }

    static GameObject Finger(string name, GameObject parent)
    {
        // The finger starts 3 units below its parent's origin.
        GameObject go = Build.Obj(name, parent, 0f, -3f);
        go.AddComponent<Animator>();
        go.AddComponent<CanvasGroup>();
        go.AddComponent<TutorialFinger>();
        return go;
    }
}
