namespace Launcher.Models;

/// <summary>
/// One game file: its path under the install root (and under files/ beside the manifest), its size
/// and its SHA-256 in lowercase hex.
/// </summary>
public sealed class ManifestFileEntry
{
    public string Path { get; set; } = string.Empty;
    public long Size { get; set; }
    public string Sha256 { get; set; } = string.Empty;
}
