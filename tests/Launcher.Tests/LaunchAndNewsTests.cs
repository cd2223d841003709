/*
 * Checks LaunchService and NewsService against a TestServer that supplies a temporary folder and a
 * loopback copy of the patch-server stubs.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Launcher.Models;
using Launcher.Services;
using Xunit;

namespace Launcher.Tests;

public sealed class LaunchAndNewsTests : IDisposable
{
    private readonly TestServer _server = new();

    public void Dispose() => _server.Dispose();

    [Fact]
    public async Task LaunchStartsTheGameInTheInstallRootOnlyWhenItIsThere()
    {
        var settings = new LauncherSettings { InstallRoot = Path.Combine(_server.Folder, "game"), GameExecutable = "IxvabexMMO.exe" };
        var launchService = new LaunchService();
        Assert.False(launchService.CanLaunch(settings));
        Assert.Throws<FileNotFoundException>(() => launchService.LaunchGame(settings));

        var gamePath = Path.Combine(settings.InstallRoot, settings.GameExecutable);
        // A shell script stands in for the game. It writes "started" into its working directory,
        // so that file appearing under InstallRoot shows the working directory was set.
        TestServer.WriteScript(gamePath, "echo started > started");
        Assert.True(launchService.CanLaunch(settings));
        launchService.LaunchGame(settings);

        Assert.True(await TestServer.Eventually(() => File.Exists(Path.Combine(settings.InstallRoot, "started"))));
    }

    [Fact]
    public async Task NewsComesFromTheServerOrIsNull()
    {
        var newsService = new NewsService();
        var settings = new LauncherSettings { NewsUrl = _server.Url + "news.json" };

        var news = await newsService.TryGetNewsAsync(settings);
        Assert.Equal("IxvabexMMO 1.0.0", news?.Title);
        // The action link in news.json comes back resolved to release-notes.txt beside it.
        Assert.Equal(_server.Url + "release-notes.txt", news?.ActionUrl);

        Assert.Null(await newsService.TryGetNewsAsync(new LauncherSettings { NewsUrl = " " }));
        // Stopping the listener makes the request fail, which TryGetNewsAsync turns into null
        // instead of throwing.
        _server.Stop();
        Assert.Null(await newsService.TryGetNewsAsync(settings));
    }
}
