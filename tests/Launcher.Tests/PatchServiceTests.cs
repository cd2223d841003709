/*
 * Drives PatchService end to end against the stub patch server, whose manifest lists the game
 * executable and data/client.ini at version 1.0.0. Each test gets its own server folder and
 * install root. InstallAsync performs a full check and apply to reach the installed state before a
 * test changes local or served files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Launcher.Models;
using Launcher.Services;
using Xunit;

namespace Launcher.Tests;

public sealed class PatchServiceTests : IDisposable
{
    private readonly TestServer _server = new();
    private readonly PatchService _patchService = new(new ManifestService(), new HashService());
    private readonly LauncherSettings _settings;

    public PatchServiceTests()
    {
        _settings = new LauncherSettings
        {
            PatchInfoUrl = _server.Url + "latest.json",
            InstallRoot = Path.Combine(_server.Folder, "game"),
            GameExecutable = "IxvabexMMO.exe"
        };
    }

    public void Dispose() => _server.Dispose();

    [Fact]
    public async Task FreshInstallDownloadsEveryFileAndIsThenUpToDate()
    {
        var check = await _patchService.CheckForUpdatesAsync(_settings);
        Assert.Null(check.LocalManifest);
        // On a fresh install every manifest entry is missing locally, so all are listed, in
        // manifest order.
        Assert.Equal(["IxvabexMMO.exe", "data/client.ini"], check.FilesToDownload.Select(file => file.Path));
        Assert.True(check.IsUpdateAvailable);
        Assert.False(check.CanPlay);
        Assert.Equal(_server.Url + "release-notes.txt", check.LatestInfo.ReleaseNotesUrl);

        var progress = new List<PatchProgress>();
        await _patchService.ApplyUpdateAsync(_settings, check, new SynchronousProgress(progress.Add));

        // SynchronousProgress ensures every report has been recorded by now, so the last one is
        // the final 100.
        Assert.Equal(100, progress[^1].Percent);
        Assert.Equal(
            File.ReadAllText(Path.Combine(_server.Root, "files", "data", "client.ini")),
            File.ReadAllText(Path.Combine(_settings.InstallRoot, "data", "client.ini")));
        // A second check hashes the downloaded files and compares the saved manifest's version, so
        // both parts of IsUpdateAvailable must come out false.
        var recheck = await _patchService.CheckForUpdatesAsync(_settings);
        Assert.Empty(recheck.FilesToDownload);
        Assert.False(recheck.IsUpdateAvailable);
        Assert.True(recheck.CanPlay);
        Assert.Equal("1.0.0", recheck.LocalManifest?.Version);
    }

    [Fact]
    public async Task ChangedLocalFileIsTheOnlyDownloadAndIsRestored()
    {
        await InstallAsync();
        var gamePath = Path.Combine(_settings.InstallRoot, "IxvabexMMO.exe");
        var original = File.ReadAllText(gamePath);
        // Uppercasing alters this file's content while the other file stays untouched, so only
        // this one differs.
        File.WriteAllText(gamePath, original.ToUpperInvariant());

        var check = await _patchService.CheckForUpdatesAsync(_settings);
        Assert.Equal("IxvabexMMO.exe", Assert.Single(check.FilesToDownload).Path);
        Assert.True(check.IsUpdateAvailable);
        Assert.False(check.CanPlay);

        await _patchService.ApplyUpdateAsync(_settings, check, new SynchronousProgress(_ => { }));
        Assert.Equal(original, File.ReadAllText(gamePath));
    }

    [Fact]
    public async Task NewVersionWithSameFilesIsStillAnUpdate()
    {
        await InstallAsync();
        // Every "1.0.0" in latest.json becomes "1.0.1". The files still match, so only the version
        // comparison makes this an update.
        _server.Write("latest.json", File.ReadAllText(Path.Combine(_server.Root, "latest.json")).Replace("1.0.0", "1.0.1"));

        var check = await _patchService.CheckForUpdatesAsync(_settings);
        Assert.Empty(check.FilesToDownload);
        Assert.True(check.IsUpdateAvailable);
    }

    [Fact]
    public async Task ServedFileWithWrongHashFailsAndKeepsInstalledFile()
    {
        await InstallAsync();
        var iniPath = Path.Combine(_settings.InstallRoot, "data", "client.ini");
        var installed = File.ReadAllText(iniPath);
        // The local file is altered so that it is listed for download. The served copy is altered
        // differently, so its hash cannot match the manifest.
        File.WriteAllText(iniPath, installed.Replace("th-TH", "en-US"));
        _server.Write(Path.Combine("files", "data", "client.ini"), installed.Replace("th-TH", "xx-XX"));

        var check = await _patchService.CheckForUpdatesAsync(_settings);
        await Assert.ThrowsAsync<InvalidDataException>(
            () => _patchService.ApplyUpdateAsync(_settings, check, new SynchronousProgress(_ => { })));

        Assert.Equal(installed.Replace("th-TH", "en-US"), File.ReadAllText(iniPath));
        // No client.ini.download is left behind, because the failed download was deleted.
        Assert.Equal(["client.ini"], Directory.GetFiles(Path.GetDirectoryName(iniPath)!).Select(Path.GetFileName));
    }

    [Fact]
    public async Task ServerDownFailsTheCheckButTheInstalledVersionIsRead()
    {
        await InstallAsync();
        _server.Stop();

        // The check throws when latest.json cannot be fetched, while the installed version comes
        // from the local manifest alone.
        await Assert.ThrowsAsync<HttpRequestException>(() => _patchService.CheckForUpdatesAsync(_settings));
        Assert.Equal("1.0.0", await _patchService.TryReadInstalledVersionAsync(_settings));
    }

    private async Task InstallAsync()
    {
        var check = await _patchService.CheckForUpdatesAsync(_settings);
        await _patchService.ApplyUpdateAsync(_settings, check, new SynchronousProgress(_ => { }));
    }

    /// <summary>
    /// Reports on the calling thread, so every report has arrived when the update returns.
    /// </summary>
    private sealed class SynchronousProgress(Action<PatchProgress> report) : IProgress<PatchProgress>
    {
        public void Report(PatchProgress value) => report(value);
    }
}
