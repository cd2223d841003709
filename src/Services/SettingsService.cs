/*
 * Loads the settings file shipped beside the executable and overlays the install path the player
 * chose, which is kept per user under LocalApplicationData. SaveGameInstallPath stores a full
 * path, and Load applies it on every call.
 */
using System;
using System.IO;
using System.Text.Json;
using Launcher.Models;

namespace Launcher.Services;

public static class SettingsService
{
    private const string SettingsFileName = "launcher.settings.json";

    /// <summary>
    /// Where the player's chosen install path is kept: LocalApplicationData/IxvabexMMO.
    /// </summary>
    private static string GameInstallPathFile => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        "IxvabexMMO",
        "game-install-path.txt");

    /// <summary>
    /// Reads launcher.settings.json beside Launcher.exe; a saved install path replaces InstallRoot.
    /// </summary>
    public static LauncherSettings Load()
    {
        var json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, SettingsFileName));
        var settings = JsonSerializer.Deserialize<LauncherSettings>(json, JsonSerializerOptions.Web) ?? new LauncherSettings();
        if (HasGameInstallPath())
        {
            // Trimming drops surrounding whitespace such as a trailing newline. GetFullPath turns
            // a relative path, for example one edited by hand, into an absolute one against the
            // current directory.
            settings.InstallRoot = Path.GetFullPath(File.ReadAllText(GameInstallPathFile).Trim());
        }

        return settings;
    }

    public static bool HasGameInstallPath()
        => File.Exists(GameInstallPathFile) && !string.IsNullOrWhiteSpace(File.ReadAllText(GameInstallPathFile));

    public static void SaveGameInstallPath(string gameInstallPath)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(GameInstallPathFile)!);
        File.WriteAllText(GameInstallPathFile, Path.GetFullPath(gameInstallPath));
    }
}
