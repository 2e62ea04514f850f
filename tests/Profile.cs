using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Every test starts the game as a fresh start would, on a save folder of its own, with the game service on this machine.</summary>
static class Profile
{
    public static DateTime? now;
    public static readonly GameService Service = new GameService(() => now ?? DateTime.Now);

    [ModuleInitializer]
    internal static void PointServiceHere()
    {
        Environment.SetEnvironmentVariable("GAME_SERVICE_URL", Service.Start());
    }

    public static string Fresh()
    {
        // A request the last test left in DBHandler's queue would answer (and save) into this one.
        var queue = (System.Collections.IList)typeof(DBHandler).GetField("queue", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        for (int i = 0; i < 3000 && queue.Count > 0; i++) Thread.Sleep(10);
        Engine.Reset();
        Application.persistentDataPath = Directory.CreateTempSubdirectory("game-test").FullName;
        GameManager.inited = false;
        GameManager.playerData = null;
        return Application.persistentDataPath;
    }

    /// <summary>Plays frames until condition holds (the game service answers on another thread, one request at a time); false after about 30 s.</summary>
    public static bool Until(Func<bool> condition)
    {
        for (int i = 0; i < 3000 && !condition(); i++)
        {
            Thread.Sleep(10);
            Host.Frames(1);
        }
        return condition();
    }
}
