/*
 * Tests the launcher self-update. It covers the version check against launcher.json on the test
 * server, and the update mode that waits for the old process and then replaces it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Launcher.Services;
using Xunit;

namespace Launcher.Tests;

public sealed class LauncherUpdateServiceTests : IDisposable
{
    private readonly TestServer _server = new();

    public void Dispose() => _server.Dispose();

    [Fact]
    public async Task CheckOffersOnlyAHigherLauncherAndThrowsWhenTheServerIsDown()
    {
        var service = new LauncherUpdateService();
        SettingsServiceTests.WriteSettings($$"""{ "launcherUpdateUrl": "{{_server.Url}}launcher.json" }""");
        Assert.Equal("1.0.0", service.CurrentVersion);
        // The stub launcher.json offers a version no higher than 1.0.0, so the check returns null.
        Assert.Null(await service.CheckAsync());

        _server.Write("launcher.json", """{ "version": "1.2.0", "downloadUrl": "builds/Launcher.exe" }""");
        var info = await service.CheckAsync();
        Assert.Equal("1.2.0", info?.Version);
        // The relative downloadUrl is resolved against launcher.json's URL.
        Assert.Equal(_server.Url + "builds/Launcher.exe", info?.DownloadUrl);

        _server.Stop();
        await Assert.ThrowsAnyAsync<Exception>(service.CheckAsync);
    }

    [Fact]
    public async Task ApplyUpdateWaitsForTheOldLauncherThenReplacesAndStartsIt()
    {
        var marker = Path.Combine(_server.Folder, "started");
        var source = Path.Combine(_server.Folder, "downloaded");
        var target = Path.Combine(_server.Folder, "Launcher");
        // The marker path is single-quoted for the shell, since the temporary folder path may
        // contain spaces.
        TestServer.WriteScript(source, $"echo started > '{marker}'");
        File.WriteAllText(target, "old launcher");
        // A short sleep process plays the old launcher. ApplyUpdateAsync has to wait for it to
        // exit before copying.
        using var oldLauncher = Process.Start("sleep", "0.5");

        await LauncherUpdateService.ApplyUpdateAsync(source, target, oldLauncher.Id);

        Assert.True(oldLauncher.HasExited);
        Assert.Equal(File.ReadAllText(source), File.ReadAllText(target));
        Assert.True(await TestServer.Eventually(() => File.Exists(marker)));
    }
}
