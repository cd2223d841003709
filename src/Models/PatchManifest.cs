using System.Collections.Generic;

namespace Launcher.Models;

/// <summary>
/// A game version's manifest.json, also kept in the install root as the installed version.
/// </summary>
public sealed class PatchManifest
{
    public string Version { get; set; } = string.Empty;
    public List<ManifestFileEntry> Files { get; set; } = new();
}
