using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The game keeps static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game afresh for a test, as a new process would.</summary>
public static class Host
{
    /// <summary>A new app install: empty data folder, engine and game statics as at start.</summary>
    public static void Fresh()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        Restart();
    }

    /// <summary>
    /// Builds a scene the way the engine loads one (Awake and OnEnable wait until build returns),
    /// then runs the frame of the load and the first frame (Start, Update).
    /// </summary>
    public static void Load(string sceneName, Action build)
    {
        Player.Register(sceneName, build);
        SceneManager.LoadScene(sceneName);
        Player.Frame();
        Player.Frame();
    }

    /// <summary>Runs frames of the given length for the given time.</summary>
    public static void Run(float seconds, float deltaTime = 1f / 60f)
    {
        for (float t = 0; t < seconds; t += deltaTime)
            Player.Frame(deltaTime);
    }

    /// <summary>
    /// The engine logs an exception a script throws and goes on; tests fail on it unless they
    /// called ExpectExceptions, which collects them in Exceptions instead.
    /// </summary>
    public static readonly List<string> Exceptions = new List<string>();
    static bool collect;

    public static void ExpectExceptions()
    {
        collect = true;
    }

    static void OnLog(string message, string stackTrace, LogType type)
    {
        if (type != LogType.Exception)
            return;
        if (!collect)
            throw new Xunit.Sdk.XunitException("A script threw: " + message + "\n" + stackTrace);
        Exceptions.Add(message);
    }

    /// <summary>The app started again over the same data folder: the game's statics go back to
    /// the values they held before the first test ran.</summary>
    public static void Restart()
    {
        Player.Restart();
        if (initial == null)
        {
            initial = new Dictionary<FieldInfo, object>();
            foreach (var type in typeof(PlayerPrefsEncypted).Assembly.GetTypes())
            {
                if (type.ContainsGenericParameters)
                    continue;
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly)
                        initial[f] = Copy(f.GetValue(null));
            }
        }
        foreach (var pair in initial)
            pair.Key.SetValue(null, Copy(pair.Value));
        Exceptions.Clear();
        collect = false;
        Application.logMessageReceived += OnLog;
    }

    static Dictionary<FieldInfo, object> initial;

    static object Copy(object value)
    {
        if (value is IList && !(value is Array))
            return Activator.CreateInstance(value.GetType(), value);
        if (value is IDictionary)
        {
            var copy = (IDictionary)Activator.CreateInstance(value.GetType());
            foreach (DictionaryEntry e in (IDictionary)value)
                copy.Add(e.Key, e.Value);
            return copy;
        }
        return value;
    }
}
