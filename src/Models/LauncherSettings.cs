/*
 * Holds the launcher's configuration as SettingsService.Load builds it: display texts, web links,
 * the patch-server URLs and where the game lives. Each property starts as an empty string, so a
 * key absent from the JSON stays empty rather than null.
 */
namespace Launcher.Models;

/// <summary>
/// The contents of launcher.settings.json (camelCase), with InstallRoot replaced by the player's
/// saved install path when one is saved.
/// </summary>
public sealed class LauncherSettings
{
    public string LauncherTitle { get; set; } = string.Empty;
    public string HeroTitle { get; set; } = string.Empty;
    public string HeroSubtitle { get; set; } = string.Empty;
    public string DefaultAnnouncementTitle { get; set; } = string.Empty;
    public string DefaultAnnouncementBody { get; set; } = string.Empty;
    public string DefaultAnnouncementButtonText { get; set; } = string.Empty;
    public string DefaultAnnouncementUrl { get; set; } = string.Empty;
    public string WebsiteUrl { get; set; } = string.Empty;
    public string RegisterUrl { get; set; } = string.Empty;
    public string DiscordUrl { get; set; } = string.Empty;
    /// <summary>
    /// LaunchService joins this with GameExecutable to find the game, and PatchService places each
    /// manifest path under it.
    /// </summary>
    public string InstallRoot { get; set; } = string.Empty;
    public string PatchInfoUrl { get; set; } = string.Empty;
    public string NewsUrl { get; set; } = string.Empty;
    public string LauncherUpdateUrl { get; set; } = string.Empty;
    public string GameExecutable { get; set; } = string.Empty;
}
