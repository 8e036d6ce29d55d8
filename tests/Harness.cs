using System;
using System.Collections.Generic;
using System.IO;

// Boots the game in-process through the player, as `dotnet run --project stubs/Player` does.
public static class Harness
{
    static readonly string[] Settings = { "PLAYER_ADS_NOFILL", "PLAYER_CONSENT_STATUS", "PLAYER_CONSENT_EEA", "PLAYER_CONSENT_CHOICE", "PLAYER_INSTALLED_PACKAGES", "PLAYER_MUSIC_PLAYING", "PLAYER_WWW_DIR", "PLAYER_SCREEN", "PLAYER_APP_VERSION" };

    public static string DataDir;

    // Starts the game on a data folder (a new one unless given) with the given settings, and waits for the title.
    public static string Start(string dataDir = null, Dictionary<string, string> settings = null)
    {
        foreach (string name in Settings)
        {
            Environment.SetEnvironmentVariable(name, settings != null && settings.ContainsKey(name) ? settings[name] : null);
        }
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
        foreach (string setting in Settings)
        {
            Environment.SetEnvironmentVariable(setting, null);
        }
        return Player.Run("scene " + name) + Player.Run("wait 0.1");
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
