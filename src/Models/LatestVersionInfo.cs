namespace Launcher.Models;

/// <summary>
/// The patch server's latest.json; its links are made absolute when it is read.
/// </summary>
public sealed class LatestVersionInfo
{
    public string Version { get; set; } = string.Empty;
    public string ManifestUrl { get; set; } = string.Empty;
    public string? ReleaseNotesUrl { get; set; }
}
