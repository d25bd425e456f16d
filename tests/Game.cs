using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Test helper: a fresh engine and the game's statics (DataStorage, request flags) back at their
/// initial values for each test. The runtime runs a static constructor once, so the initial values
/// are kept from the first use and collections are restored as fresh copies.
/// </summary>
public static class Game
{
    static readonly List<(FieldInfo field, object value)> initial = new List<(FieldInfo, object)>();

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
    }
}
