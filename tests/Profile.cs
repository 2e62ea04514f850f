using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Every test starts the game as a fresh start would, on a save folder of its own.</summary>
static class Profile
{
    [ModuleInitializer]
    internal static void PointServiceHere()
    {
        Environment.SetEnvironmentVariable("GAME_SERVICE_URL", "http://127.0.0.1:9/");
    }

    public static string Fresh()
    {
        Engine.Reset();
        Application.persistentDataPath = Directory.CreateTempSubdirectory("game-test").FullName;
        GameManager.inited = false;
        GameManager.playerData = null;
        return Application.persistentDataPath;
    }
}
