// The host: does Unity's part for the game's scripts: registers prefabs and scenes, loads the start scene, plays frames and feeds input.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Fixed time step handed to every Engine.Frame call, so Frames(50) advances 50 × 0.02 = 1
    /// second of game time.
    /// </summary>
    public const float Step = 0.02f;
    /// <summary>
    /// Guards the registration block in Start, so a second Start in the same process skips
    /// registering prefabs and scenes again.
    /// </summary>
    static bool registered;

    /// <summary>Registers the prefabs and scene builders (once), makes the AudioManager, loads the start scene and plays its first frame.</summary>
    public static void Start(string scene)
    {
        Engine.Reset();
        if (!registered)
        {
            Prefabs.RegisterRace();
            Prefabs.RegisterUi();
            Prefabs.RegisterArcade();
            Scenes.RegisterRace();
            Scenes.RegisterMenus();
            registered = true;
        }
        // Clears the static instance left by any earlier Start before a new AudioManager is built
        // inside Engine.Build.
        AudioManager.instance = null;
        Engine.Build(() => Scenes.AudioManager());
        Engine.LoadScene(Scenes.Resolve(scene));
        // One frame is played so the start scene has run once before any step or Print reads it.
        Frames(1);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame(Step);
    }

    /// <summary>Runs one step: frames=N, click=Name, tap=x,y, tap=Name, press=x,y, move=x,y, release, tilt=x, type=Name:text, focus=0|1.</summary>
    public static void Run(string step)
    {
        // Splits at the first '=' only, so the value may hold further '=' signs; a bare step such
        // as "release" gets the value "".
        string[] parts = step.Split('=', 2);
        string value = parts.Length > 1 ? parts[1] : "";
        switch (parts[0])
        {
            // Returns early, skipping the extra frame the other steps get, so "frames=3" plays
            // exactly three frames.
            case "frames": Frames(int.Parse(value)); return;
            case "click": Find(value).GetComponent<Button>().onClick.Invoke(); break;
            // The mouse is held for one frame at the point, then released; with the trailing frame
            // a tap spans two frames, the second with the mouse up.
            case "tap":
                Input.mousePosition = Point(value);
                Input.mouseHeld = true;
                Frames(1);
                Input.mouseHeld = false;
                break;
            // Press, move and release only change mouse state and rely on the trailing frame, so a
            // drag is "press=..", any number of "move=..", then "release".
            case "press": Input.mousePosition = Point(value); Input.mouseHeld = true; break;
            case "move": Input.mousePosition = Point(value); break;
            case "release": Input.mouseHeld = false; break;
            case "tilt": Input.acceleration = new Vector3(Number(value), 0f, 0f); break;
            case "type":
                // Splits at the first ':' so the text may contain colons; the value needs a ':'
                // for edit[1] to exist.
                string[] edit = value.Split(':', 2);
                InputField field = Find(edit[0]).GetComponent<InputField>();
                // Focus, then the NameChange hook if the field has one, one focused frame, then
                // the new text, unfocus and onEndEdit with that text.
                field.isFocused = true;
                field.GetComponent<NameChange>()?.onFocus();
                Frames(1);
                field.text = edit[1];
                field.isFocused = false;
                field.onEndEdit.Invoke(edit[1]);
                break;
            // Only "1" sends true; any other value sends false.
            case "focus": Engine.Broadcast("OnApplicationFocus", value == "1"); break;
            // Program catches this ArgumentException and stops running the remaining steps.
            default: throw new ArgumentException("unknown step: " + step);
        }
        Frames(1);
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static GameObject Find(string name)
    {
        // GameObject.Find sees only active objects; a null result becomes an ArgumentException.
        return GameObject.Find(name) ?? throw new ArgumentException("no active object named " + name);
    }

    /// <summary>A screen point "x,y", or the screen point where Camera.main sees the named object.</summary>
    static Vector3 Point(string value)
    {
        string[] xy = value.Split(',');
        // Only the first part is tested; if it parses, the second must parse too, else Number
        // throws; otherwise the whole value is treated as an object name.
        if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
            return new Vector3(x, Number(xy[1]), 0f);
        Vector3 p = Find(value).transform.position - Camera.main.transform.position;
        float aspect = (float)Screen.width / Screen.height;
        // Maps camera-relative world units to pixels for a view 10 units high and 10 × aspect
        // wide, centred on the camera: at 800×600, p = (0, 2.5) gives x = 0.5 × 800 = 400, y =
        // (0.25 + 0.5) × 600 = 450.
        return new Vector3((p.x / (10f * aspect) + 0.5f) * Screen.width, (p.y / 10f + 0.5f) * Screen.height, 0f);
    }

    /// <summary>The active scene, every active Text, and the saved player.</summary>
    public static void Print()
    {
        Console.WriteLine("scene: " + Engine.activeScene);
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>()) Console.WriteLine(t.gameObject.name + ": " + t.text);
        PlayerData p = GameManager.playerData;
        // Without saved player data only the scene and the texts are printed.
        if (p == null) return;
        Console.WriteLine("player: " + p.playerName + ", coins " + p.numCoins + ", character " + p.playerCharacter
            + ", unlocked [" + string.Join(",", p.unlockedCharacters) + "], highscore " + p.highscore);
        Console.WriteLine("settings: tilt " + p.tiltControls + ", music muted " + p.musicMuted + ", sound muted " + p.soundMuted
            + ", vibrate " + p.vibrate + ", notifications " + p.showNotifications + ", public results " + p.publicResults);
        foreach (LevelProgress l in p.levels)
            Console.WriteLine("level " + l.levelID + ": result " + l.result + ", stars " + l.numStars + ", best position " + l.bestPosition);
    }
}
