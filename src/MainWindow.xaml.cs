/*
 * Runs the launcher's main window, which is also its own binding source, with every bindable
 * property raising PropertyChanged through SetField. On load, a launcher self-update check first
 * covers the window with a gate. The gate is lifted only when the check finds no newer launcher;
 * the window then either asks for a game folder or calls RefreshAsync. RefreshAsync loads the
 * announcement and asks the patch service what needs downloading, keeping the answer in
 * _currentCheckResult. InstallUpdate_Click hands that result to ApplyUpdateAsync and then
 * refreshes again. SetBusyState switches the buttons off and back on around each long operation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Launcher.Models;
using Launcher.Services;
using WinForms = System.Windows.Forms;

namespace Launcher;

public partial class MainWindow : Window, INotifyPropertyChanged
{
    private readonly LaunchService _launchService;
    private readonly NewsService _newsService;
    private readonly PatchService _patchService;
    private readonly LauncherUpdateService _launcherUpdateService;
    /// <summary>
    /// Replaced when SetGameInstallPathAsync reloads it; the InstallPathText setter also writes
    /// into it.
    /// </summary>
    private LauncherSettings _settings;
    private bool _canCheckUpdates = true;
    private bool _canInstallUpdate;
    private bool _canOpenInstallFolder;
    private bool _canPlayGame;
    private bool _hasAnnouncementAction;
    private bool _hasDiscordLink;
    private bool _hasRegisterLink;
    private bool _hasReleaseNotes;
    private bool _hasWebsiteLink;
    private bool _needsGameInstallLocation;
    private bool _isBusyChecking;
    /// <summary>
    /// Starts true so the gate covers the window until the first launcher check has finished.
    /// </summary>
    private bool _isLauncherUpdateGateVisible = true;
    private bool _isLauncherUpdateRequired;
    private double _progressPercent;
    /// <summary>
    /// Null until a game update check succeeds, and cleared again when a check fails; install and
    /// release-notes actions read it.
    /// </summary>
    private UpdateCheckResult? _currentCheckResult;
    /// <summary>
    /// Not bound to the view: it comes from the settings default and may be overridden by remote
    /// news, and OpenAnnouncement_Click opens it.
    /// </summary>
    private string _announcementActionUrl = string.Empty;
    private string _announcementBody = "กำลังโหลดข้อมูล launcher...";
    private string _announcementButtonText = "Read More";
    private string _announcementTitle = "Preparing launcher";
    private string _heroSubtitle = "Small launcher, smart patching, and a cleaner production flow for IxvabexMMO.";
    private string _heroTitle = "Play without re-installing the whole client.";
    private string _installPathText = string.Empty;
    private string _installUpdateButtonText = "ติดตั้งเกม";
    private string _latestVersionText = "Checking...";
    private string _recommendedGameInstallPath = string.Empty;
    private string _launcherTitle = "Ixvabex Launcher";
    private string _launcherVersionText = string.Empty;
    private string _localVersionText = "Not installed";
    private string _patchSourceText = string.Empty;
    private string _progressText = "0%";
    private string _statusText = "Starting launcher...";
    private string _launcherUpdateStatusText = "กำลังตรวจสอบ Launcher...";
    /// <summary>
    /// Set by CheckLauncherUpdateAsync; UpdateLauncher_Click does nothing while it is null.
    /// </summary>
    private LauncherUpdateInfo? _launcherUpdateInfo;

    public MainWindow()
    {
        InitializeComponent();
        // Binding to the window itself lets the XAML read the properties below directly.
        DataContext = this;

        // Settings are loaded before anything else because the following lines read from them.
        _settings = SettingsService.Load();
        _patchService = new PatchService(new ManifestService(), new HashService());
        _launchService = new LaunchService();
        _newsService = new NewsService();
        _launcherUpdateService = new LauncherUpdateService();
        DesktopShortcutService.RefreshExistingShortcut();
        LauncherTitle = _settings.LauncherTitle;
        LauncherVersionText = _launcherUpdateService.CurrentVersion;
        InstallPathText = _settings.InstallRoot;
        PatchSourceText = "Official Ixvabex server | เซิร์ฟเวอร์หลัก Ixvabex";
        // Suggested folder is LocalApplicationData\IxvabexMMO\Game, offered by
        // UseRecommendedGameInstallPath_Click.
        RecommendedGameInstallPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "IxvabexMMO",
            "Game");
        HasWebsiteLink = !string.IsNullOrWhiteSpace(_settings.WebsiteUrl);
        HasRegisterLink = !string.IsNullOrWhiteSpace(_settings.RegisterUrl);
        HasDiscordLink = !string.IsNullOrWhiteSpace(_settings.DiscordUrl);
        // The folder prompt shows when no game path has been saved, or when the saved settings
        // cannot launch the game.
        NeedsGameInstallLocation = !SettingsService.HasGameInstallPath() || !_launchService.CanLaunch(_settings);
        // The update gate must run after the window is shown, so the checks run in Loaded and not
        // in the constructor.
        Loaded += async (_, _) =>
        {
            // False means a newer launcher exists or the check threw; either way the gate stays
            // visible and nothing else loads.
            if (!await CheckLauncherUpdateAsync())
            {
                return;
            }

            IsLauncherUpdateGateVisible = false;
            // With no usable game folder there is nothing to check yet, so the refresh waits for
            // the user's choice.
            if (NeedsGameInstallLocation)
            {
                StatusText = "เลือกตำแหน่งติดตั้งเกม";
                return;
            }

            await RefreshAsync();
        };
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    public string LauncherTitle
    {
        get => _launcherTitle;
        set => SetField(ref _launcherTitle, value);
    }

    public string HeroTitle
    {
        get => _heroTitle;
        set => SetField(ref _heroTitle, value);
    }

    public string HeroSubtitle
    {
        get => _heroSubtitle;
        set => SetField(ref _heroSubtitle, value);
    }

    public string AnnouncementTitle
    {
        get => _announcementTitle;
        set => SetField(ref _announcementTitle, value);
    }

    public string AnnouncementBody
    {
        get => _announcementBody;
        set => SetField(ref _announcementBody, value);
    }

    public string AnnouncementButtonText
    {
        get => _announcementButtonText;
        set => SetField(ref _announcementButtonText, value);
    }

    public bool HasAnnouncementAction
    {
        get => _hasAnnouncementAction;
        set => SetField(ref _hasAnnouncementAction, value);
    }

    public string LocalVersionText
    {
        get => _localVersionText;
        set => SetField(ref _localVersionText, value);
    }

    public string LatestVersionText
    {
        get => _latestVersionText;
        set => SetField(ref _latestVersionText, value);
    }

    /// <summary>
    /// Only a real change reaches _settings.InstallRoot, because SetField returns false for an
    /// equal value; this setter changes the in-memory settings only.
    /// </summary>
    public string InstallPathText
    {
        get => _installPathText;
        set
        {
            if (SetField(ref _installPathText, value))
            {
                _settings.InstallRoot = value;
            }
        }
    }

    public string PatchSourceText
    {
        get => _patchSourceText;
        set => SetField(ref _patchSourceText, value);
    }

    public string StatusText
    {
        get => _statusText;
        set => SetField(ref _statusText, value);
    }

    public double ProgressPercent
    {
        get => _progressPercent;
        set => SetField(ref _progressPercent, value);
    }

    public string ProgressText
    {
        get => _progressText;
        set => SetField(ref _progressText, value);
    }

    public bool CanInstallUpdate
    {
        get => _canInstallUpdate;
        set => SetField(ref _canInstallUpdate, value);
    }

    public bool CanPlayGame
    {
        get => _canPlayGame;
        set => SetField(ref _canPlayGame, value);
    }

    public bool CanCheckUpdates
    {
        get => _canCheckUpdates;
        set => SetField(ref _canCheckUpdates, value);
    }

    public bool CanOpenInstallFolder
    {
        get => _canOpenInstallFolder;
        set => SetField(ref _canOpenInstallFolder, value);
    }

    public bool HasReleaseNotes
    {
        get => _hasReleaseNotes;
        set => SetField(ref _hasReleaseNotes, value);
    }

    public bool HasWebsiteLink
    {
        get => _hasWebsiteLink;
        set => SetField(ref _hasWebsiteLink, value);
    }

    public bool HasRegisterLink
    {
        get => _hasRegisterLink;
        set => SetField(ref _hasRegisterLink, value);
    }

    public bool HasDiscordLink
    {
        get => _hasDiscordLink;
        set => SetField(ref _hasDiscordLink, value);
    }

    public bool IsBusyChecking
    {
        get => _isBusyChecking;
        set => SetField(ref _isBusyChecking, value);
    }

    public string LauncherVersionText
    {
        get => _launcherVersionText;
        set => SetField(ref _launcherVersionText, value);
    }

    public string InstallUpdateButtonText
    {
        get => _installUpdateButtonText;
        set => SetField(ref _installUpdateButtonText, value);
    }

    public string RecommendedGameInstallPath
    {
        get => _recommendedGameInstallPath;
        set => SetField(ref _recommendedGameInstallPath, value);
    }

    public bool NeedsGameInstallLocation
    {
        get => _needsGameInstallLocation;
        set => SetField(ref _needsGameInstallLocation, value);
    }

    public bool IsLauncherUpdateGateVisible
    {
        get => _isLauncherUpdateGateVisible;
        set => SetField(ref _isLauncherUpdateGateVisible, value);
    }

    public bool IsLauncherUpdateRequired
    {
        get => _isLauncherUpdateRequired;
        set => SetField(ref _isLauncherUpdateRequired, value);
    }

    public string LauncherUpdateStatusText
    {
        get => _launcherUpdateStatusText;
        set => SetField(ref _launcherUpdateStatusText, value);
    }

    /// <summary>
    /// Returns true only when the service reports no newer launcher (null). A newer version or any
    /// exception returns false and leaves the gate visible, with a status message.
    /// </summary>
    private async Task<bool> CheckLauncherUpdateAsync()
    {
        // Resets the gate state so a retry shows the checking message again instead of the
        // previous result.
        IsLauncherUpdateGateVisible = true;
        IsLauncherUpdateRequired = false;
        LauncherUpdateStatusText = "กำลังตรวจสอบเวอร์ชัน Launcher...";

        try
        {
            _launcherUpdateInfo = await _launcherUpdateService.CheckAsync();
            if (_launcherUpdateInfo is null)
            {
                return true;
            }

            IsLauncherUpdateRequired = true;
            LauncherUpdateStatusText = $"มี Launcher เวอร์ชันใหม่ {_launcherUpdateInfo.Version}";
            return false;
        }
        catch (Exception ex)
        {
            LauncherUpdateStatusText = $"ไม่สามารถตรวจสอบ Launcher ได้: {ex.Message}";
            return false;
        }
    }

    /// <summary>
    /// Closes the window once the update has been started; if starting it throws, the window stays
    /// open behind the gate with the error text.
    /// </summary>
    private async void UpdateLauncher_Click(object sender, RoutedEventArgs e)
    {
        if (_launcherUpdateInfo is null)
        {
            return;
        }

        try
        {
            LauncherUpdateStatusText = "กำลังดาวน์โหลด Launcher เวอร์ชันใหม่...";
            await _launcherUpdateService.StartUpdateAsync(_launcherUpdateInfo);
            Close();
        }
        catch (Exception ex)
        {
            LauncherUpdateStatusText = $"อัปเดต Launcher ไม่สำเร็จ: {ex.Message}";
        }
    }

    /// <summary>
    /// Same path as the Loaded handler, so a failed launcher check can be retried without
    /// restarting.
    /// </summary>
    private async void RetryLauncherUpdateCheck_Click(object sender, RoutedEventArgs e)
    {
        if (await CheckLauncherUpdateAsync())
        {
            IsLauncherUpdateGateVisible = false;
            if (!NeedsGameInstallLocation)
            {
                await RefreshAsync();
            }
        }
    }

    /// <summary>
    /// Checks the game version and sets every version, status and button property from the result;
    /// on failure it switches to the local-only fallback below.
    /// </summary>
    private async Task RefreshAsync()
    {
        // checkingOnly makes IsBusyChecking true here, unlike the install path, which passes only
        // isBusy.
        SetBusyState(isBusy: true, checkingOnly: true);
        ProgressPercent = 0;
        ProgressText = "0%";
        StatusText = "กำลังตรวจสอบเวอร์ชันล่าสุด | Checking for updates...";

        try
        {
            // Loaded first, inside the try, so any exception from the announcement load also takes
            // the failure path.
            await LoadAnnouncementAsync();

            _currentCheckResult = await _patchService.CheckForUpdatesAsync(_settings);
            LocalVersionText = _currentCheckResult.LocalManifest?.Version ?? "Not installed";
            LatestVersionText = _currentCheckResult.LatestInfo.Version;
            // A missing local manifest means nothing is installed, so the button shows the install
            // label instead of the update label.
            InstallUpdateButtonText = _currentCheckResult.LocalManifest is null ? "ติดตั้งเกม" : "อัปเดต";
            HasReleaseNotes = !string.IsNullOrWhiteSpace(_currentCheckResult.LatestInfo.ReleaseNotesUrl);
            CanInstallUpdate = _currentCheckResult.IsUpdateAvailable;
            // The finally block's SetBusyState recomputes this, so the final CanPlayGame comes
            // from _launchService.CanLaunch.
            CanPlayGame = _currentCheckResult.CanPlay;
            CanOpenInstallFolder = Directory.Exists(_settings.InstallRoot);
            if (_currentCheckResult.IsUpdateAvailable)
            {
                // The count is the length of the download list; with 3 files the English part
                // reads "Update ready: 3 file(s)."
                StatusText = $"พร้อมอัปเดต: ดาวน์โหลด {_currentCheckResult.FilesToDownload.Count} ไฟล์ | Update ready: {_currentCheckResult.FilesToDownload.Count} file(s).";
            }
            else
            {
                StatusText = _currentCheckResult.CanPlay
                    ? "เกมเป็นเวอร์ชันล่าสุด พร้อมเล่น | Game is up to date. Ready to play."
                    : "ยังไม่ได้ติดตั้งเกม กด ติดตั้ง / อัปเดต เพื่อเริ่มดาวน์โหลด | Click Install / Update to begin.";
            }
        }
        catch (Exception ex)
        {
            // Falls back to reading the installed version directly. Play then depends only on
            // whether the game can launch. The earlier result is dropped, so no stale file list
            // can be installed.
            _currentCheckResult = null;
            // A null result from the direct read shows as "Not installed".
            var local = await _patchService.TryReadInstalledVersionAsync(_settings);
            LocalVersionText = local ?? "Not installed";
            LatestVersionText = "Unavailable";
            CanInstallUpdate = false;
            CanPlayGame = _launchService.CanLaunch(_settings);
            CanOpenInstallFolder = Directory.Exists(_settings.InstallRoot);
            HasReleaseNotes = false;
            InstallUpdateButtonText = "ติดตั้งเกม";
            StatusText = $"ตรวจสอบอัปเดตไม่สำเร็จ | Update check failed: {ex.Message}";
        }
        finally
        {
            // Runs on success and failure alike, re-enabling the buttons from the result that is
            // now stored.
            SetBusyState(isBusy: false);
        }
    }

    /// <summary>
    /// Fills the banner with the settings defaults first, so a null news result leaves them in
    /// place. Remote news then replaces field by field, and only where its value is not blank.
    /// Example: a remote title "Patch 2" with a blank body replaces the title and keeps the default
    /// body.
    /// </summary>
    private async Task LoadAnnouncementAsync()
    {
        HeroTitle = _settings.HeroTitle;
        HeroSubtitle = _settings.HeroSubtitle;

        AnnouncementTitle = _settings.DefaultAnnouncementTitle;
        AnnouncementBody = _settings.DefaultAnnouncementBody;
        AnnouncementButtonText = _settings.DefaultAnnouncementButtonText;
        _announcementActionUrl = _settings.DefaultAnnouncementUrl;
        HasAnnouncementAction = !string.IsNullOrWhiteSpace(_announcementActionUrl);

        var remoteNews = await _newsService.TryGetNewsAsync(_settings);
        if (remoteNews is null)
        {
            return;
        }

        AnnouncementTitle = string.IsNullOrWhiteSpace(remoteNews.Title) ? AnnouncementTitle : remoteNews.Title;
        AnnouncementBody = string.IsNullOrWhiteSpace(remoteNews.Body) ? AnnouncementBody : remoteNews.Body;
        AnnouncementButtonText = string.IsNullOrWhiteSpace(remoteNews.ActionText) ? AnnouncementButtonText : remoteNews.ActionText;
        _announcementActionUrl = string.IsNullOrWhiteSpace(remoteNews.ActionUrl) ? _announcementActionUrl : remoteNews.ActionUrl;
        // Recomputed because the remote URL may have filled in a blank default.
        HasAnnouncementAction = !string.IsNullOrWhiteSpace(_announcementActionUrl);
    }

    private async void CheckUpdates_Click(object sender, RoutedEventArgs e)
    {
        await RefreshAsync();
    }

    private async void ChooseGameInstallPath_Click(object sender, RoutedEventArgs e)
    {
        using var dialog = new WinForms.FolderBrowserDialog
        {
            Description = "เลือกโฟลเดอร์สำหรับติดตั้งเกม Ixvabex",
            InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            ShowNewFolderButton = true
        };

        // A cancelled dialog or a blank selection leaves the current path and prompt unchanged.
        if (dialog.ShowDialog() != WinForms.DialogResult.OK || string.IsNullOrWhiteSpace(dialog.SelectedPath))
        {
            return;
        }

        await SetGameInstallPathAsync(dialog.SelectedPath);
    }

    private async void UseRecommendedGameInstallPath_Click(object sender, RoutedEventArgs e)
    {
        await SetGameInstallPathAsync(RecommendedGameInstallPath);
    }

    /// <summary>
    /// Saves the chosen folder, then reloads the settings so _settings and InstallPathText take
    /// InstallRoot as SettingsService derives it, not the raw chosen path.
    /// </summary>
    private async Task SetGameInstallPathAsync(string gameInstallPath)
    {
        SettingsService.SaveGameInstallPath(gameInstallPath);
        _settings = SettingsService.Load();
        InstallPathText = _settings.InstallRoot;
        // Hides the folder prompt before the refresh so the normal view shows the check.
        NeedsGameInstallLocation = false;
        await RefreshAsync();
    }

    /// <summary>
    /// With no stored result, it refreshes once. If that check also fails, the result is still null
    /// and the click ends there, because install needs a file list.
    /// </summary>
    private async void InstallUpdate_Click(object sender, RoutedEventArgs e)
    {
        if (_currentCheckResult is null)
        {
            await RefreshAsync();
            if (_currentCheckResult is null)
            {
                return;
            }
        }

        if (!_currentCheckResult.IsUpdateAvailable)
        {
            StatusText = "เกมเป็นเวอร์ชันล่าสุดแล้ว | Game is already up to date.";
            return;
        }

        // Without checkingOnly, IsBusyChecking stays false during the download, while the other
        // actions are disabled.
        SetBusyState(isBusy: true);
        ProgressPercent = 0;
        ProgressText = "0%";

        // Progress<T> is created here on the UI thread, so each report runs there and can set
        // bound properties; a Percent of 42.345 shows as "42.3%".
        var progress = new Progress<PatchProgress>(value =>
        {
            ProgressPercent = value.Percent;
            ProgressText = $"{value.Percent:0.0}%";
            StatusText = value.Message;
        });

        try
        {
            await _patchService.ApplyUpdateAsync(_settings, _currentCheckResult, progress);
            StatusText = "อัปเดตเสร็จสมบูรณ์ พร้อมเล่น | Update complete. Ready to play.";
            // The refresh replaces the completion message right away with its own checking text
            // and then its final status.
            await RefreshAsync();
        }
        catch (Exception ex)
        {
            StatusText = $"อัปเดตไม่สำเร็จ | Update failed: {ex.Message}";
        }
        finally
        {
            SetBusyState(isBusy: false);
        }
    }

    /// <summary>
    /// Launches through the launch service and reports success or the exception text in the status
    /// line.
    /// </summary>
    private void Play_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            _launchService.LaunchGame(_settings);
            StatusText = "กำลังเปิดเกม | Launching game...";
        }
        catch (Exception ex)
        {
            StatusText = $"เปิดเกมไม่สำเร็จ | Launch failed: {ex.Message}";
        }
    }

    private void CloseLauncher_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    /// <summary>
    /// Shows the folder picker but keeps whatever is chosen: a valid pick only produces a message
    /// that Setup owns the location.
    /// </summary>
    private void BrowseInstallPath_Click(object sender, RoutedEventArgs e)
    {
        using var dialog = new WinForms.FolderBrowserDialog
        {
            Description = "Choose where the game files should be installed",
            InitialDirectory = Directory.Exists(InstallPathText)
                ? InstallPathText
                : Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            ShowNewFolderButton = true
        };

        if (dialog.ShowDialog() == WinForms.DialogResult.OK && !string.IsNullOrWhiteSpace(dialog.SelectedPath))
        {
            StatusText = "ตำแหน่งเกมถูกกำหนดโดยตัวติดตั้ง โปรดติดตั้ง Launcher ใหม่หากต้องการย้ายตำแหน่ง | The install location is set by Setup. Reinstall Launcher to move it.";
        }
    }

    /// <summary>
    /// Stores nothing; it only tells the user that Setup sets the location.
    /// </summary>
    private void SaveInstallPath_Click(object sender, RoutedEventArgs e)
    {
        StatusText = "ตำแหน่งเกมถูกกำหนดโดยตัวติดตั้ง | The install location is set by Setup.";
    }

    /// <summary>
    /// Creates the folder if it is missing, then shell-executes the directory path so Windows opens
    /// it in the default file browser.
    /// </summary>
    private void OpenInstallFolder_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (!Directory.Exists(_settings.InstallRoot))
            {
                Directory.CreateDirectory(_settings.InstallRoot);
            }

            Process.Start(new ProcessStartInfo
            {
                FileName = _settings.InstallRoot,
                UseShellExecute = true
            });
        }
        catch (Exception ex)
        {
            StatusText = $"Open folder failed: {ex.Message}";
        }
    }

    private void OpenReleaseNotes_Click(object sender, RoutedEventArgs e)
    {
        // Release notes need a stored check result; with none, null is passed and OpenWebUrl
        // ignores it.
        OpenWebUrl(_currentCheckResult?.LatestInfo.ReleaseNotesUrl);
    }

    private void OpenAnnouncement_Click(object sender, RoutedEventArgs e)
    {
        OpenWebUrl(_announcementActionUrl);
    }

    private void OpenWebsite_Click(object sender, RoutedEventArgs e)
    {
        // These settings links go straight to OpenExternalUrl, so they skip the http/https check
        // that OpenWebUrl applies.
        OpenExternalUrl(_settings.WebsiteUrl);
    }

    private void OpenRegister_Click(object sender, RoutedEventArgs e)
    {
        OpenExternalUrl(_settings.RegisterUrl);
    }

    private void OpenDiscord_Click(object sender, RoutedEventArgs e)
    {
        OpenExternalUrl(_settings.DiscordUrl);
    }

    /// <summary>
    /// Accepts only absolute http or https URLs and drops anything else without a message, for
    /// example a relative path or a file: URI.
    /// </summary>
    private void OpenWebUrl(string? url)
    {
        if (Uri.TryCreate(url, UriKind.Absolute, out var uri) &&
            (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
        {
            OpenExternalUrl(uri.AbsoluteUri);
        }
    }

    /// <summary>
    /// Blank values are ignored. Any other string is shell-executed, so Windows picks the handler,
    /// and a failure goes to the status line instead of throwing.
    /// </summary>
    private void OpenExternalUrl(string? url)
    {
        if (string.IsNullOrWhiteSpace(url))
        {
            return;
        }

        try
        {
            Process.Start(new ProcessStartInfo
            {
                FileName = url,
                UseShellExecute = true
            });
        }
        catch (Exception ex)
        {
            StatusText = $"Open link failed: {ex.Message}";
        }
    }

    /// <summary>
    /// Each flag needs both "not busy" and its own condition. Example: after a check that found an
    /// update, isBusy false gives CanInstallUpdate true, and isBusy true makes it false whatever
    /// the result.
    /// </summary>
    private void SetBusyState(bool isBusy, bool checkingOnly = false)
    {
        IsBusyChecking = isBusy && checkingOnly;
        CanCheckUpdates = !isBusy;
        CanInstallUpdate = !isBusy && _currentCheckResult?.IsUpdateAvailable == true;
        CanPlayGame = !isBusy && _launchService.CanLaunch(_settings);
        CanOpenInstallFolder = !isBusy && Directory.Exists(_settings.InstallRoot);
    }

    /// <summary>
    /// Returns whether the value changed, so setters such as InstallPathText can act only on real
    /// changes. CallerMemberName supplies the property name for the notification.
    /// </summary>
    private bool SetField<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value))
        {
            return false;
        }

        field = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        return true;
    }
}
