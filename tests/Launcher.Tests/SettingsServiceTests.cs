/*
 * Checks that SettingsService.Load takes InstallRoot from the shipped settings file until a path
 * is saved, and from the saved path after that. The saved path lands in the test's own user-data
 * folder, because TestServer points XDG_DATA_HOME there.
 */
using System;
using System.IO;
using Launcher.Services;
using Xunit;

namespace Launcher.Tests;

public sealed class SettingsServiceTests : IDisposable
{
    private readonly TestServer _server = new();

    public void Dispose() => _server.Dispose();

    /// <summary>
    /// Writes launcher.settings.json where SettingsService.Load reads it, beside the running code.
    /// </summary>
    internal static void WriteSettings(string json)
        => File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "launcher.settings.json"), json);

    [Fact]
    public void SavedInstallPathBecomesTheInstallRoot()
    {
        WriteSettings("""{ "installRoot": "shipped", "gameExecutable": "IxvabexMMO.exe" }""");
        Assert.False(SettingsService.HasGameInstallPath());
        Assert.Equal("shipped", SettingsService.Load().InstallRoot);

        // The ".." segment checks normalisation: chosen/../Game must become Game under the test
        // folder.
        var chosen = Path.Combine(_server.Folder, "chosen", "..", "Game");
        SettingsService.SaveGameInstallPath(chosen);

        Assert.True(SettingsService.HasGameInstallPath());
        var settings = SettingsService.Load();
        Assert.Equal(Path.Combine(_server.Folder, "Game"), settings.InstallRoot);
        Assert.Equal("IxvabexMMO.exe", settings.GameExecutable);
    }
}
