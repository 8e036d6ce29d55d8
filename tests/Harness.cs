using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

// Boots the game in-process through the player, as `dotnet run --project stubs/Player` does.
public static class Harness
{
    static readonly string[] Settings = { "PLAYER_ADS_NOFILL", "PLAYER_CONSENT_STATUS", "PLAYER_CONSENT_EEA", "PLAYER_CONSENT_CHOICE", "PLAYER_INSTALLED_PACKAGES", "PLAYER_MUSIC_PLAYING", "PLAYER_WWW_DIR", "PLAYER_SCREEN", "PLAYER_APP_VERSION" };

    public static string DataDir;

    // Sets the player's settings to the given ones; the others are cleared.
    static void Apply(Dictionary<string, string> settings)
    {
        foreach (string name in Settings)
        {
            Environment.SetEnvironmentVariable(name, settings != null && settings.ContainsKey(name) ? settings[name] : null);
        }
    }

    // Starts the game on a data folder (a new one unless given) with the given settings, and waits for the title.
    public static string Start(string dataDir = null, Dictionary<string, string> settings = null)
    {
        Apply(settings);
        DataDir = dataDir ?? Directory.CreateTempSubdirectory().FullName;
        Environment.SetEnvironmentVariable("PLAYER_DATA_DIR", DataDir);
        Manager_File.Path = DataDir;
        return Player.Boot() + Player.Run("wait 4");
    }

    // Starts the game and taps through the title to the main menu.
    public static string ToMainMenu(string dataDir = null, Dictionary<string, string> settings = null)
    {
        return Start(dataDir, settings) + Player.Run("tap 360 640") + Player.Run("wait 3");
    }

    // Starts the player on the start class's example scene of that name, with no settings.
    public static string Scene(string name)
    {
        Apply(null);
        return Player.Run("scene " + name) + Player.Run("wait 0.1");
    }

    // The first on-screen object of the player's `find` of name, "rect X,Y WxH center CX,CY" or "point CX,CY", from the
    // size on: group 1 the size (rects only), groups 2 and 3 the centre. No success when none is drawn on screen.
    public static Match Find(string name)
    {
        return Regex.Match(Player.Run("find " + name), @"(?:(\d+x\d+) center|point) (-?\d+),(-?\d+)(?!.*\(off screen\))");
    }

    // The screen centre of name, as the player's `find` gives it.
    public static Vector2 Where(string name)
    {
        Match m = Find(name);
        return new Vector2(float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture));
    }

    public static string Run(params string[] commands)
    {
        string output = string.Empty;
        foreach (string command in commands)
        {
            output += Player.Run(command);
        }
        return output;
    }
}
