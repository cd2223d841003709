namespace Launcher.Models;

/// <summary>
/// The patch server's news.json; blank fields leave the settings' default announcement in place.
/// </summary>
public sealed class NewsInfo
{
    public string? Title { get; set; }
    public string? Body { get; set; }
    public string? ActionText { get; set; }
    public string? ActionUrl { get; set; }
}
