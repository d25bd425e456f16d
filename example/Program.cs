using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts the backend stand-in, registers the game's scenes, loads the scene named on the command
/// line (default Login) and runs frames for the given seconds (default 20); the engine prints the
/// game's log as it goes, this prints the scene's objects whenever they change and, at the end,
/// the labels on screen.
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
            Console.WriteLine("Backend stand-in at " + server.Url);
            Scenes.Register();
            Host.LoadScene(scene);
            string shown = string.Empty;
            for (float time = 0f; time < seconds; time += Host.deltaTime)
            {
                Host.Frame();
                string roots = string.Join(", ", Host.SceneObjects.Where(g => g.transform.parent == null).Select(g => g.name));
                if (roots != shown)
                {
                    shown = roots;
                    Console.WriteLine("Scene objects: " + roots);
                }
            }
            foreach (Text label in Host.SceneObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Text>()))
            {
                if (label != null && label.text != string.Empty)
                {
                    Console.WriteLine(label.name + ": " + label.text);
                }
            }
        }
    }
}
