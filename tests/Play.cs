/*
 * Test helpers that prepare the environment, load a level, issue typed commands and read back
 * active UI objects by name. Level resets shared static state before loading, so each test starts
 * from the same conditions.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Loads a level through the start's scene code and drives it with the start's typed commands.
static class Play
{
    public static readonly string Web = Path.Combine(Root(), "stubs", "web");

    /// <summary>
    /// Walks up from the test binary folder until it finds the folder holding Game.slnx.
    /// </summary>
    static string Root()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Game.slnx"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }

    public static void Level(int level, bool online = true)
    {
        // Offline runs clear WWW_ROOT entirely rather than pointing it elsewhere.
        Environment.SetEnvironmentVariable("WWW_ROOT", online ? Web : null);
        // Reflection nulls these private AdLoader statics so ad IDs from an earlier test cannot
        // carry over.
        foreach (string name in new[] { "moreAppsAppId", "iconAdAppId" })
            typeof(AdLoader).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Time.timeScale = 1;
        Host.Log.Clear();
        Program.Load(level);
    }

    public static void Run(params string[] lines)
    {
        foreach (string line in lines) Program.Do(line);
    }

    /// <summary>
    /// Returns the first active object with that name, or null; Text then throws on a missing
    /// object.
    /// </summary>
    public static GameObject Find(string name) { return Host.objects.Find(go => go.name == name && go.activeInHierarchy); }

    public static string Text(string name) { return Find(name).GetComponent<Text>().text; }
}
