/*
 * Compares the install root with the server's latest manifest and brings it up to date.
 * CheckForUpdatesAsync builds an UpdateCheckResult listing the files whose presence, size or hash
 * differ. ApplyUpdateAsync takes that result, downloads those files through temporary .download
 * copies and saves the remote manifest only after every file has been verified and moved. Because
 * the manifest is saved last, an update that fails partway leaves the old version recorded, so the
 * next check still reports an update.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Launcher.Models;

namespace Launcher.Services;

public sealed class PatchService
{
    private readonly ManifestService _manifestService;
    private readonly HashService _hashService;

    public PatchService(ManifestService manifestService, HashService hashService)
    {
        _manifestService = manifestService;
        _hashService = hashService;
    }

    /// <summary>
    /// A file is to download when it is missing or its size or SHA-256 differs from the latest
    /// manifest. Throws when the patch server can't be read.
    /// </summary>
    public async Task<UpdateCheckResult> CheckForUpdatesAsync(LauncherSettings settings)
    {
        var latestInfo = await _manifestService.GetLatestInfoAsync(settings.PatchInfoUrl);
        var remoteManifest = await _manifestService.GetManifestAsync(latestInfo.ManifestUrl);
        var localManifest = await _manifestService.ReadInstalledManifestAsync(settings.InstallRoot);

        var filesToDownload = new List<ManifestFileEntry>();
        foreach (var file in remoteManifest.Files)
        {
            var localPath = Path.Combine(settings.InstallRoot, file.Path);
            // The checks run cheapest first: a missing file or a wrong length skips hashing, and
            // only files that pass both are read in full.
            if (!File.Exists(localPath) ||
                new FileInfo(localPath).Length != file.Size ||
                !IsSameHash(await _hashService.ComputeSha256Async(localPath), file))
            {
                filesToDownload.Add(file);
            }
        }

        // IsUpdateAvailable is also true when every file matches but the installed version
        // differs, including a first run with no installed manifest (null against "1.0.0").
        // CanPlay needs nothing left to download and the game executable present.
        return new UpdateCheckResult
        {
            LatestInfo = latestInfo,
            RemoteManifest = remoteManifest,
            LocalManifest = localManifest,
            FilesToDownload = filesToDownload,
            IsUpdateAvailable = filesToDownload.Count > 0 || localManifest?.Version != latestInfo.Version,
            CanPlay = filesToDownload.Count == 0 && new LaunchService().CanLaunch(settings)
        };
    }

    /// <summary>
    /// The installed version, or null when none is installed or it can't be read.
    /// </summary>
    public async Task<string?> TryReadInstalledVersionAsync(LauncherSettings settings)
    {
        try
        {
            return (await _manifestService.ReadInstalledManifestAsync(settings.InstallRoot))?.Version;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Downloads each listed file beside its target, verifies its SHA-256 and only then moves it
    /// into place; last, saves the manifest as the installed one.
    /// </summary>
    public async Task ApplyUpdateAsync(LauncherSettings settings, UpdateCheckResult result, IProgress<PatchProgress> progress)
    {
        // Only the listed files count toward the percentage. For example, files of 300 and 700
        // bytes total 1000, so 250 bytes read reports 25. An empty list skips the loop and goes
        // straight to the final 100 report.
        var totalBytes = result.FilesToDownload.Sum(file => file.Size);
        long downloadedBytes = 0;
        var buffer = new byte[81920];
        foreach (var file in result.FilesToDownload)
        {
            var targetPath = Path.Combine(settings.InstallRoot, file.Path);
            var temporaryPath = targetPath + ".download";
            Directory.CreateDirectory(Path.GetDirectoryName(targetPath)!);
            var message = $"กำลังดาวน์โหลด {file.Path} | Downloading {file.Path}...";

            // Each file is fetched from files/<path> relative to the manifest's URL, not the
            // latest.json URL.
            await using (var source = await HttpJson.Client.GetStreamAsync(HttpJson.Resolve(result.LatestInfo.ManifestUrl, "files/" + file.Path)))
            await using (var target = File.Create(temporaryPath))
            {
                int read;
                while ((read = await source.ReadAsync(buffer)) > 0)
                {
                    await target.WriteAsync(buffer.AsMemory(0, read));
                    downloadedBytes += read;
                    progress.Report(new PatchProgress { Percent = Math.Min(100, downloadedBytes * 100.0 / totalBytes), Message = message });
                }
            }

            // A mismatch deletes the download and stops the whole update. Files already moved stay
            // in place, but the installed manifest is not saved.
            if (!IsSameHash(await _hashService.ComputeSha256Async(temporaryPath), file))
            {
                File.Delete(temporaryPath);
                throw new InvalidDataException($"ไฟล์เสียหาย | SHA-256 mismatch: {file.Path}");
            }

            File.Move(temporaryPath, targetPath, overwrite: true);
        }

        await _manifestService.SaveInstalledManifestAsync(settings.InstallRoot, result.RemoteManifest);
        progress.Report(new PatchProgress { Percent = 100, Message = "ติดตั้งไฟล์ครบแล้ว | All files installed." });
    }

    private static bool IsSameHash(string sha256, ManifestFileEntry file)
        => string.Equals(sha256, file.Sha256, StringComparison.OrdinalIgnoreCase);
}
