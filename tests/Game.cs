using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Test helper: a fresh engine, the game's statics (DataStorage, request flags) back at their
/// initial values, the backend stand-in reseeded and the scenes registered, for each test. The runtime runs a static constructor once, so the initial values
/// are kept from the first use and collections are restored as fresh copies.
/// </summary>
public static class Game
{
    static readonly List<(FieldInfo field, object value)> initial = new List<(FieldInfo, object)>();

    // One backend stand-in for the whole run, reseeded for each test.
    public static readonly GameServer.Server Server = new GameServer.Server();

    static Game()
    {
        foreach (Type type in typeof(DataStorage).Assembly.GetTypes())
        {
            if (type.IsGenericTypeDefinition)
            {
                continue;
            }
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!field.IsLiteral && !field.IsInitOnly)
                {
                    initial.Add((field, Copy(field.GetValue(null))));
                }
            }
        }
        Server.Start();
    }

    static object Copy(object value)
    {
        if (value is Array array)
        {
            return array.Clone();
        }
        if (value is IEnumerable && !(value is string))
        {
            return Activator.CreateInstance(value.GetType(), value);
        }
        return value;
    }

    public static void Reset()
    {
        Host.Reset();
        foreach ((FieldInfo field, object value) in initial)
        {
            field.SetValue(null, Copy(value));
        }
        Server.Reset();
        DataStorage.server = Server.Url;
        Scenes.Register();
    }

    // A request raised now is started by the next frame's Update and answered a frame later;
    // a few frames let chained requests finish too.
    public static void Frames()
    {
        Host.Run(0.1f);
    }

    // The Main scene after its start, and its main UI.
    public static MainSceneUI LoadMain()
    {
        Host.LoadScene("Main");
        Host.Run(0.6f);
        return GameObject.Find("ScriptManager").GetComponent<MainSceneUI>();
    }
}
