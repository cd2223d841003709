/*
 * Fetches the patch server's latest.json and the manifest it points at, and keeps the last applied
 * manifest in the install root as launcher-manifest.json. PatchService calls these in order: the
 * latest info, then the manifest at its resolved ManifestUrl, then the installed one.
 */
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using Launcher.Models;

namespace Launcher.Services;

public sealed class ManifestService
{
    private const string InstalledManifestFileName = "launcher-manifest.json";

    public async Task<LatestVersionInfo> GetLatestInfoAsync(string patchInfoUrl)
    {
        var latestInfo = await HttpJson.GetAsync<LatestVersionInfo>(patchInfoUrl);
        latestInfo.ManifestUrl = HttpJson.Resolve(patchInfoUrl, latestInfo.ManifestUrl);
        // A missing ReleaseNotesUrl becomes an empty string here, because Resolve returns blank
        // links unchanged.
        latestInfo.ReleaseNotesUrl = HttpJson.Resolve(patchInfoUrl, latestInfo.ReleaseNotesUrl ?? string.Empty);
        return latestInfo;
    }

    public Task<PatchManifest> GetManifestAsync(string manifestUrl) => HttpJson.GetAsync<PatchManifest>(manifestUrl);

    /// <summary>
    /// The last applied manifest, or null when the install root holds none.
    /// </summary>
    public async Task<PatchManifest?> ReadInstalledManifestAsync(string installRoot)
    {
        var path = Path.Combine(installRoot, InstalledManifestFileName);
        if (!File.Exists(path))
        {
            return null;
        }

        await using var stream = File.OpenRead(path);
        return await JsonSerializer.DeserializeAsync<PatchManifest>(stream, JsonSerializerOptions.Web);
    }

    public async Task SaveInstalledManifestAsync(string installRoot, PatchManifest manifest)
    {
        // Creates the install root first, so saving works even when no file was downloaded into
        // it, as with a manifest that lists no files.
        Directory.CreateDirectory(installRoot);
        await using var stream = File.Create(Path.Combine(installRoot, InstalledManifestFileName));
        await JsonSerializer.SerializeAsync(stream, manifest, JsonSerializerOptions.Web);
    }
}
