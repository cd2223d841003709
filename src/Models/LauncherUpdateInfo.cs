namespace Launcher.Models;

/// <summary>
/// The patch server's launcher.json; DownloadUrl is made absolute when it is read.
/// </summary>
public sealed class LauncherUpdateInfo
{
    public string Version { get; set; } = string.Empty;
    public string DownloadUrl { get; set; } = string.Empty;
}
