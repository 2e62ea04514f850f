// The host: does Unity's part for the game's scripts (scenes, prefabs, frame loop, input).
using System;

Console.WriteLine("usage: dotnet run --project host -- <scene> [step ...]");
