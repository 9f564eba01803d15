namespace Cyravex.SelectionTool.Platform.Siemens.Update
{
    /// <summary>
    /// Update stages; Failed and NeedRestart end the sequence.
    /// </summary>
    public enum UpdateSteps
    {
        None,

        /// <summary>
        /// Another name of None: no step has run.
        /// </summary>
        Nothing = None,

        Check,

        /// <summary>
        /// Another name of Check: the check for a newer version.
        /// </summary>
        Checking = Check,

        /// <summary>
        /// Another name of Check: the check for a newer version.
        /// </summary>
        UpdateCheck = Check,

        /// <summary>
        /// Another name of Check: the check for a newer version.
        /// </summary>
        CheckingForUpdate = Check,

        Download,

        /// <summary>
        /// Another name of Download: once completed, the update is downloaded.
        /// </summary>
        UpdateDownloaded = Download,

        Execute,

        /// <summary>
        /// Another name of Execute: the downloaded update is being installed by the updater.
        /// </summary>
        Installing = Execute,

        /// <summary>
        /// The updater has started and the application shuts down so it can replace the files.
        /// </summary>
        ApplicationShutdown,

        /// <summary>
        /// Another name of ApplicationShutdown: the updater was started and the application exits.
        /// </summary>
        UpdaterExitSucces = ApplicationShutdown,

        NeedRestart,

        Failed,

        /// <summary>
        /// The step ran to its end; after a check it means no newer version was found.
        /// </summary>
        Completed,

        /// <summary>
        /// Another name of Completed.
        /// </summary>
        Finished = Completed,

        /// <summary>
        /// A check found a newer version that can be downloaded.
        /// </summary>
        Available,

        /// <summary>
        /// The downloaded core bundle replaces the installed one; when it is done, the update is
        /// ready to be applied with the next start.
        /// </summary>
        ReplaceCoreBundle,

        /// <summary>
        /// The raw check for a newer version, before it is downloaded; near its end (98 percent and
        /// more) a newer version is known to exist.
        /// </summary>
        CheckForUpdateOnRaw
    }
}
