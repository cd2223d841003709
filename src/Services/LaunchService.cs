using System.Diagnostics;
using System.IO;
using Launcher.Models;

namespace Launcher.Services;

public sealed class LaunchService
{
    public bool CanLaunch(LauncherSettings settings) => File.Exists(GetGamePath(settings));

    /// <summary>
    /// Starts the game with the install root as its working directory; throws when it isn't there.
    /// </summary>
    public void LaunchGame(LauncherSettings settings)
    {
        var gamePath = GetGamePath(settings);
        if (!File.Exists(gamePath))
        {
            throw new FileNotFoundException($"ไม่พบไฟล์เกม | Game not found: {gamePath}", gamePath);
        }

        Process.Start(new ProcessStartInfo
        {
            FileName = gamePath,
            WorkingDirectory = settings.InstallRoot,
            UseShellExecute = false
        })?.Dispose();
    }

    private static string GetGamePath(LauncherSettings settings)
        => Path.Combine(settings.InstallRoot, settings.GameExecutable);
}
