// Stand-in for the Unity engine (time, logging, random, assets, coroutine yields, scenes), written from the game's callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => Host.deltaTime;
        public static float time => (float)Host.now;
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Write(message, "");
        public static void LogWarning(object message) => Host.Write(message, "[Warning] ");
        public static void LogError(object message) => Host.Write(message, "[Error] ");
    }

    public static class Application
    {
        /// <summary>
        /// This stub only logs the URL, unlike Unity's Application.OpenURL, which opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public static class PlayerPrefs
    {
        public static int GetInt(string key) => Host.prefs.TryGetValue(key, out int v) ? v : 0;
    }

    public static class Random
    {
        // Max exclusive; an empty range gives min.
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : Host.random.Next(minInclusive, maxExclusive);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)Host.random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Resources
    {
        /// <summary>
        /// With nothing registered under the path, this stub returns a cached placeholder of the
        /// requested type, unlike Unity's Resources.Load, which returns null for a missing
        /// resource.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            return Host.LoadAsset(path, typeof(T), false) as T;
        }

        public static Object Load(string path, Type systemTypeInstance) => Host.LoadAsset(path, systemTypeInstance, false);

        // Untyped: what was registered, else a blank GameObject (the only untyped caller instantiates a prefab).
        public static Object Load(string path) => Host.LoadAsset(path, typeof(GameObject), true);
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal int waitFrame;
        internal double resumeTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Host.LoadScene(sceneName);
    }
}
