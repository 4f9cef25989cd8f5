namespace Holders
{
    /// <summary>
    /// The update dialog's states. The window has three views, one a slot, and
    /// StatusToVisibilityConverter shows the one whose slot the state falls in: the check (which
    /// also shows a failed check), the latest version, and the release notes (which also follow
    /// the download to its end).
    /// </summary>
    internal enum SlotMode
    {
        CheckingForUpdates,
        LatestVersion,
        VersionDownload,
        UpdateCheckingErrorMessageDisplay = CheckingForUpdates,
        DownloadingUpdate = VersionDownload,
        InstallingUpdate = VersionDownload,
        DownloadCompleted = VersionDownload,
        First = CheckingForUpdates,
        Second = LatestVersion,
        Third = VersionDownload
    }
}
