using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Starts the backend stand-in, registers the game's scenes, loads the scene named on the command
/// line (default Login) and runs frames for the given seconds (default 20); the engine prints the
/// game's log as it goes.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "Login";
        float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 20f;
        using (GameServer.Server server = new GameServer.Server())
        {
            server.Start();
            DataStorage.server = server.Url;
            Scenes.Register();
            Host.LoadScene(scene);
            Host.Run(seconds);
        }
    }
}
