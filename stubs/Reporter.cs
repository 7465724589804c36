/*
 * Stand-in for the in-game log viewer: it keeps what Debug.Log, LogWarning, LogError and
 * LogException wrote while it was enabled, and OnGUIDraw draws those lines through GUI.Label.
 */
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
    public readonly List<string> logs = new List<string>();

    void OnEnable()
    {
        Application.logMessageReceived += Keep;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= Keep;
    }

    void Keep(string condition, string stackTrace, LogType type)
    {
        logs.Add(type + ": " + condition);
    }

    public void OnGUIDraw()
    {
        for (int i = 0; i < logs.Count; i++)
            GUI.Label(new Rect(0, i * 20, Screen.width, 20), logs[i]);
    }
}
