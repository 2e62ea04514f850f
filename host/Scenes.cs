// The host's scenes: names the code loads, and the AudioManager a real start makes before its first scene.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>L_n is the campaign level scene "Scenes/Levels/AREA_1/L_n"; other names stand as they are.</summary>
    public static string Resolve(string scene)
    {
        return scene.StartsWith("L_") ? "Scenes/Levels/AREA_1/" + scene : scene;
    }

    public static void AudioManager()
    {
        GameObject go = Build.Obj("AudioManager");
        var manager = go.AddComponent<AudioManager>();
        manager.musicSource = go.AddComponent<AudioSource>();
        manager.soundSource1 = go.AddComponent<AudioSource>();
        manager.soundSource2 = go.AddComponent<AudioSource>();
        manager.soundSource3 = go.AddComponent<AudioSource>();
        manager.soundSource4 = go.AddComponent<AudioSource>();
        manager.soundSource5 = go.AddComponent<AudioSource>();
    }
}
