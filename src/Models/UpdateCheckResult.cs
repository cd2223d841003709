/*
 * Carries what PatchService.CheckForUpdatesAsync found, and is handed back to ApplyUpdateAsync,
 * which downloads FilesToDownload and then saves RemoteManifest as the installed one.
 */
using System.Collections.Generic;

namespace Launcher.Models;

public sealed class UpdateCheckResult
{
    public required LatestVersionInfo LatestInfo { get; init; }
    public required PatchManifest RemoteManifest { get; init; }
    /// <summary>
    /// Null when no version is installed yet.
    /// </summary>
    public PatchManifest? LocalManifest { get; init; }
    public required IReadOnlyList<ManifestFileEntry> FilesToDownload { get; init; }
    public bool IsUpdateAvailable { get; init; }
    public bool CanPlay { get; init; }
}
