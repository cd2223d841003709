using System;
using System.IO;

namespace Launcher.Services;

public static class DesktopShortcutService
{
    private const string ShortcutFileName = "Ixvabex Launcher.lnk";

    /// <summary>
    /// Repoints an existing desktop shortcut at the running launcher through the Windows shell
    /// (WScript.Shell). It runs in the window's constructor, so where the shell can't be had, or on
    /// any failure, it does nothing.
    /// </summary>
    public static void RefreshExistingShortcut()
    {
        try
        {
            var shortcutPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), ShortcutFileName);
            var launcherPath = Environment.ProcessPath;
            if (!File.Exists(shortcutPath) || launcherPath is null ||
                Type.GetTypeFromProgID("WScript.Shell") is not { } shellType)
            {
                return;
            }

            dynamic shell = Activator.CreateInstance(shellType)!;
            dynamic shortcut = shell.CreateShortcut(shortcutPath);
            shortcut.TargetPath = launcherPath;
            shortcut.WorkingDirectory = Path.GetDirectoryName(launcherPath);
            shortcut.Save();
        }
        catch (Exception)
        {
            // The shortcut is a convenience; the launcher starts without it.
        }
    }
}
