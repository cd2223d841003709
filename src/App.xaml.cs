using System.Windows;
using Launcher.Services;

namespace Launcher;

public partial class App : Application
{
    protected override async void OnStartup(StartupEventArgs e)
    {
        // Only exactly four arguments with this flag and a numeric process id switch to update
        // mode; anything else starts normally.
        if (e.Args.Length == 4 &&
            e.Args[0] == "--apply-launcher-update" &&
            int.TryParse(e.Args[3], out var waitPid))
        {
            // WPF opens StartupUri after OnStartup returns, so the updater clears it first.
            StartupUri = null;
            await LauncherUpdateService.ApplyUpdateAsync(e.Args[1], e.Args[2], waitPid);
            Shutdown();
            return;
        }

        base.OnStartup(e);
    }
}
