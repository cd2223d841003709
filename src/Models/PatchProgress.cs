namespace Launcher.Models;

public sealed class PatchProgress
{
    /// <summary>
    /// 0 to 100, by bytes downloaded.
    /// </summary>
    public double Percent { get; init; }
    public string Message { get; init; } = string.Empty;
}
