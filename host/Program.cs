// The host's start: dotnet run --project host -- <scene> [step ...] [--service] [--editor] [--record=SPEED[:character]]
using System;
using System.Linq;
using UnityEngine;

// With no arguments, only the usage line is printed and nothing is started.
if (args.Length == 0)
{
    Console.WriteLine("usage: dotnet run --project host -- <scene> [step ...] [--service] [--editor] [--record=SPEED[:character]]");
    return;
}
GameService service = null;
if (args.Contains("--service"))
{
    service = new GameService();
    // The service is started before Host.Start so its URL is already in the environment when the
    // game code runs.
    Environment.SetEnvironmentVariable("GAME_SERVICE_URL", service.Start());
}
Application.isEditor = args.Contains("--editor");
// "--record=X:2" leaves "X:2"; without the flag this is null. It must be set before Host.Start,
// since race scenes read it when built.
Scenes.RecordAI = args.FirstOrDefault(a => a.StartsWith("--record="))?.Substring("--record=".Length);
Host.Start(args[0]);
try
{
    // Steps are the arguments after the scene that don't start with "--". The first
    // ArgumentException ends them, but Print still runs.
    foreach (string step in args.Skip(1).Where(a => !a.StartsWith("--"))) Host.Run(step);
}
catch (ArgumentException e)
{
    Console.WriteLine("step not run: " + e.Message);
}
Host.Print();
service?.Stop();
