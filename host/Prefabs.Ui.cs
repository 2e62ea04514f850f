// The host's UI prefabs: loading screen, highscores screen, the dialogs (award, confirm, profile, setup) and the score lines.
using UnityEngine;
using UnityEngine.UI;

public static partial class Prefabs
{
    public static void RegisterUi()
    {
        Build.Prefab("prefabs/UI/LoadingScreen", () =>
        {
            var screen = Build.Add<LoadingScreen>("LoadingScreen");
            // These object names are what Host's click and tap steps look up with GameObject.Find
            // and what Print writes beside each Text.
            screen.loadingText = Build.Text("loadingText", screen.gameObject, "LOADING");
            return screen.gameObject;
        });
        // The method group HighscoresScreen serves directly as the prefab's Func<GameObject>.
        Build.Prefab("prefabs/UI/HighscoresScreen", HighscoresScreen);
        Build.Prefab("prefabs/UI/AwardBox", () =>
        {
            // The award dialog uses the DialogBox component.
            var box = Build.Add<DialogBox>("AwardBox");
            box.coinsText = Build.Text("awardCoinsText", box.gameObject);
            box.closeBtn = Button("awardCloseBtn", box.gameObject);
            return box.gameObject;
        });
        Build.Prefab("prefabs/UI/ConfirmBox", () =>
        {
            var box = Build.Add<ConfirmBox>("ConfirmBox");
            box.messageText = Build.Text("confirmMessage", box.gameObject);
            box.confirmBtn = Button("confirmBtn", box.gameObject);
            box.cancelBtn = Button("cancelBtn", box.gameObject);
            return box.gameObject;
        });
        Build.Prefab("prefabs/UI/ProfileBox", ProfileBox);
        Build.Prefab("prefabs/UI/SetupBox", () =>
        {
            var box = Build.Add<SetupBox>("SetupBox");
            // The title Text is a fixed label and is stored in no SetupBox field.
            Build.Text("setupTitle", box.gameObject, "TILT OR DRAG");
            box.tiltBtn = Button("setupTiltBtn", box.gameObject);
            box.dragBtn = Button("setupDragBtn", box.gameObject);
            box.tiltingPhone = Build.Add<Image>("tiltingPhone", box.gameObject);
            // HelpPhone animates the same object SetupBox holds as tiltingPhone, and starts out
            // animating.
            var help = box.gameObject.AddComponent<HelpPhone>();
            help.phone = box.tiltingPhone.gameObject;
            help.isAnimating = true;
            return box.gameObject;
        });
        // Each lambda captures the foreach variable period; since C# 5 that variable is fresh on
        // every iteration, so the five prefabs get ScoreLineALL through ScoreLinePB.
        foreach (string period in new[] { "ALL", "MONTH", "WEEK", "DAY", "PB" })
            Build.Prefab("prefabs/ScoreLines/" + period, () =>
            {
                var line = Build.Add<ScoreLine>("ScoreLine" + period);
                line.gameObject.AddComponent<Renderer>();
                line.positionText = Build.Text("scoreLinePosition", line.gameObject);
                return line.gameObject;
            });
    }

    /// <summary>A button (with an Image, and a label Text child when label is given).</summary>
    static Button Button(string name, GameObject parent, string label = null)
    {
        var button = Build.Add<Button>(name, parent);
        button.gameObject.AddComponent<Image>();
        // The label child is named after the button plus "Text", and is made only when a label is
        // given.
        if (label != null) Build.Text(name + "Text", button.gameObject, label);
        return button;
    }

    static GameObject HighscoresScreen()
    {
        var screen = Build.Add<HighscoresScreen>("HighscoresScreen");
        GameObject go = screen.gameObject;
        screen.topText = Build.Text("topText", go);
        screen.exitBtn = Button("highscoresExitBtn", go);
        screen.loadingScreen = Build.Obj("highscoresLoading", go);
        // The loading text is a child of loadingScreen and is stored in no field.
        Build.Text("highscoresLoadingText", screen.loadingScreen, "LOADING");
        screen.timeButtons = Build.Obj("timeButtons", go);
        screen.allBtn = Button("allBtn", screen.timeButtons, "ALL");
        screen.monthBtn = Button("monthBtn", screen.timeButtons, "MONTH");
        screen.weekBtn = Button("weekBtn", screen.timeButtons, "WEEK");
        screen.dayBtn = Button("dayBtn", screen.timeButtons, "DAY");
        // One HighscoresUserItem per leaderboard slot, numbered from 1, with texts "name1",
        // "result1" and so on.
        for (int i = 1; i <= GAMERULES.NUM_HIGHSCORES; i++)
        {
            var item = Build.Add<HighscoresUserItem>("HighscoresUserItem" + i, go);
            item.nameText = Build.Text("name" + i, item.gameObject);
            item.resultText = Build.Text("result" + i, item.gameObject);
        }
        return go;
    }

    static GameObject ProfileBox()
    {
        var box = Build.Add<ProfileBox>("ProfileBox");
        GameObject go = box.gameObject;
        Build.Text("profileTitle", go, "PROFILE");
        // Each button name here differs from the SetupBox and race UI names (tiltBtn versus
        // setupTiltBtn), so a click step finds only the intended button.
        box.exitBtn = Button("profileExitBtn", go);
        box.leaderboardBtn = Button("leaderboardBtn", go);
        box.notificationsBtn = Button("notificationsBtn", go);
        box.vibrationsBtn = Button("vibrationsBtn", go);
        box.tiltBtn = Button("tiltBtn", go);
        box.musicBtn = Button("musicBtn", go);
        box.soundBtn = Button("soundBtn", go);
        box.leaderBox = Checkbox("leaderBox", go);
        box.notificationsBox = Checkbox("notificationsBox", go);
        box.vibrationBox = Checkbox("vibrationBox", go);
        box.tiltBox = Checkbox("tiltBox", go);
        box.musicBox = Checkbox("musicBox", go);
        box.soundBox = Checkbox("soundBox", go);
        // Host's "type=nameField:text" step finds this field, calls its NameChange.onFocus, then
        // sets the text and fires onEndEdit.
        box.nameField = Build.Add<InputField>("nameField", go);
        box.nameField.gameObject.AddComponent<NameChange>();
        return go;
    }

    static Checkbox Checkbox(string name, GameObject parent)
    {
        var box = Build.Add<Checkbox>(name, parent);
        // The check mark is an Image child, stored as its GameObject.
        box.checkMark = Build.Add<Image>("checkMark", box.gameObject).gameObject;
        return box;
    }
}
