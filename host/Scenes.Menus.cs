// The host's menu scenes: level select, character select, the main menu, and the profile and setup dialogs opened over a menu UI.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Registers each menu scene under the name the code loads it by. Each lambda or method builds
    /// that scene's objects from nothing.
    /// </summary>
    public static void RegisterMenus()
    {
        Engine.AddScene("LevelSelect", () =>
        {
            // The camera sits 10 units back on z from the origin, where this scene's UI objects
            // are built.
            Build.Add<Camera>("Main Camera", null, 0f, 0f, -10f);
            GameObject ui = Build.Obj("UI");
            // The manager only gets references here: its buttons and header are separate objects
            // built under UI, not children of the manager.
            var manager = Build.Add<LevelSelectManager>("LevelSelectManager");
            manager.nextButton = Build.Add<Button>("nextBtn", ui);
            manager.prevButton = Build.Add<Button>("prevBtn", ui);
            manager.menuButton = Build.Add<Button>("menuBtn", ui);
            manager.headerText = Build.Text("headerText", ui).gameObject;
            // Ten tiles, for levels 1 to 10; n becomes both the tile's name suffix and its
            // levelText name.
            for (int n = 1; n <= 10; n++) LevelButton(ui, n);
        });
        Engine.AddScene("CharacterSelect", CharacterSelect);
        Engine.AddScene("Menu", MenuUi);
        // Dialog runs before the argument is evaluated, so GameObject.Find("UI") finds the UI_menu
        // object that MenuUi has just made. The Setup scene below works the same way.
        Engine.AddScene("Profile", () => Dialog("prefabs/UI/ProfileBox").GetComponent<ProfileBox>().init(GameObject.Find("UI")));
        Engine.AddScene("Setup", () => Dialog("prefabs/UI/SetupBox").GetComponent<SetupBox>().init(GameObject.Find("UI")));
    }

    /// <summary>A level tile: panel, lock, number, and LevelStars holding Padding/star1..star3; a click runs gotoLevel.</summary>
    static void LevelButton(GameObject parent, int n)
    {
        var button = Build.Add<LevelButton>("LevelButton" + n, parent);
        GameObject go = button.gameObject;
        // The Button sits on the same object as LevelButton, and a click calls gotoLevel directly.
        go.AddComponent<Button>().onClick.AddListener(button.gotoLevel);
        button.panel = Build.Add<Image>("panel", go).gameObject;
        button.lockIcon = Build.Obj("lockIcon", go);
        button.levelText = Build.Text("levelText" + n, go).gameObject;
        button.levelStars = Build.Add<LevelStars>("LevelStars", go);
        GameObject padding = Build.Obj("Padding", button.levelStars.gameObject);
        // The stars are gathered first and then assigned to star1, star2 and star3, so index s
        // matches star number s + 1.
        var stars = new GameObject[3];
        for (int s = 0; s < 3; s++)
        {
            var star = Build.Add<LevelStar>("star" + (s + 1), padding);
            star.starDefault = Build.Obj("starDefault", star.gameObject);
            star.starGlow = Build.Obj("starGlow", star.gameObject);
            stars[s] = star.gameObject;
        }
        button.levelStars.star1 = stars[0];
        button.levelStars.star2 = stars[1];
        button.levelStars.star3 = stars[2];
    }

    /// <summary>Four balls on their floor parts in a row, each with a tappable CharacterSelectButton below it.</summary>
    static void CharacterSelect()
    {
        Build.Add<Camera>("Main Camera", null, 0f, 0f, -10f);
        GameObject ui = Build.Obj("UI");
        var select = Build.Add<CharacterSelect>("CharacterSelect");
        select.coinText = Build.Text("coinText", ui);
        select.exitBtn = Build.Add<Button>("exitBtn", ui);
        select.coinImage = Build.Add<Image>("coinImage", ui).gameObject;
        select.musicNotes = new GameObject[4];
        select.floorParts = new GameObject[4];
        for (int id = 1; id <= 4; id++)
        {
            // For ids 1 to 4 this gives x = -2.1, -0.7, 0.7 and 2.1. The balls are centred on 0
            // and spaced 1.4 apart, which is also each floor part's width, so the parts touch.
            float x = (id - 2.5f) * 1.4f;
            GameObject ball = Prefabs.Character(id);
            ball.name = "CHAR" + id;
            // y 1 puts the ball above its floor part, which is centred at y 0 and 1 unit tall.
            ball.transform.position = new Vector3(x, 1f, 0f);
            // Both arrays are zero-based, so character id is stored at index id - 1.
            select.floorParts[id - 1] = Build.Box("floorPart" + id, null, new Vector3(x, 0f, 0f), new Vector3(1.4f, 1f, 1f));
            select.musicNotes[id - 1] = Build.Text("musicNote" + id, ui, "~").gameObject;
            // The tappable box is centred 2.5 below its floor part, in the same column as its
            // ball.
            GameObject go = Build.Box("CharacterSelectButton" + id, null, new Vector3(x, -2.5f, 0f), new Vector3(1.2f, 1.5f, 1f));
            var button = go.AddComponent<CharacterSelectButton>();
            button.buttonID = id;
            button.selectText = Build.Text("select" + id, go, "SELECT");
            button.coinText = Build.Text("price" + id, go);
            button.coinImage = Build.Add<Image>("priceCoin" + id, go);
            button.button = Build.Add<Button>("selectBtn" + id, go);
            button.extraText = Build.Text("info" + id, go);
        }
    }

    /// <summary>The menu UI with its coin total, the player loaded as at a real start.</summary>
    static void MenuUi()
    {
        // The coinText label is a child of the UI_menu object, which is named UI; that name is
        // what Profile and Setup look up.
        GameManager.init();
        Build.Text("coinText", Build.Add<UI_menu>("UI").gameObject).gameObject.AddComponent<CoinText>();
    }

    /// <summary>A menu UI, and the dialog prefab instantiated over it, as a menu opens it.</summary>
    static GameObject Dialog(string prefab)
    {
        MenuUi();
        // Resources.Load returns a plain Object, so it is cast to GameObject before the caller
        // reads the dialog's component.
        return (GameObject)Object.Instantiate(Resources.Load(prefab));
    }
}
