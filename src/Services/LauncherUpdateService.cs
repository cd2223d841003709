using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Launcher.Models;

namespace Launcher.Services;

public sealed class LauncherUpdateService
{
    private const string ApplyUpdateArgument = "--apply-launcher-update";

    /// <summary>
    /// The running launcher's version, as three parts ("1.0.0").
    /// </summary>
    public string CurrentVersion { get; } = typeof(LauncherUpdateService).Assembly.GetName().Version!.ToString(3);

    /// <summary>
    /// The newer launcher that the server offers, or null when its version is not higher than
    /// CurrentVersion. Throws when the server can't be reached.
    /// </summary>
    public async Task<LauncherUpdateInfo?> CheckAsync()
    {
        var launcherUpdateUrl = SettingsService.Load().LauncherUpdateUrl;
        var info = await HttpJson.GetAsync<LauncherUpdateInfo>(launcherUpdateUrl);
        if (Version.Parse(info.Version) <= Version.Parse(CurrentVersion))
        {
            return null;
        }

        info.DownloadUrl = HttpJson.Resolve(launcherUpdateUrl, info.DownloadUrl);
        return info;
    }

    /// <summary>
    /// Downloads the new launcher to a temporary folder and starts it in update mode, to replace
    /// this launcher once this process has exited.
    /// </summary>
    public async Task StartUpdateAsync(LauncherUpdateInfo info)
    {
        var downloadedPath = Path.Combine(Directory.CreateTempSubdirectory("IxvabexLauncher").FullName, "Launcher.exe");
        await using (var source = await HttpJson.Client.GetStreamAsync(info.DownloadUrl))
        await using (var target = File.Create(downloadedPath))
        {
            await source.CopyToAsync(target);
        }

        var startInfo = new ProcessStartInfo(downloadedPath) { UseShellExecute = false };
        startInfo.ArgumentList.Add(ApplyUpdateArgument);
        startInfo.ArgumentList.Add(downloadedPath);
        startInfo.ArgumentList.Add(Environment.ProcessPath!);
        startInfo.ArgumentList.Add(Environment.ProcessId.ToString());
        Process.Start(startInfo)?.Dispose();
    }

    /// <summary>
    /// Update mode: waits for the old launcher's process to exit (one already gone is fine),
    /// copies the downloaded launcher over it and starts it.
    /// </summary>
    public static async Task ApplyUpdateAsync(string sourcePath, string targetPath, int waitPid)
    {
        try
        {
            using var process = Process.GetProcessById(waitPid);
            await process.WaitForExitAsync();
        }
        catch (ArgumentException)
        {
            // No process has that id any more.
        }

        File.Copy(sourcePath, targetPath, overwrite: true);
        Process.Start(new ProcessStartInfo(targetPath) { UseShellExecute = false })?.Dispose();
    }
}
