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
        /// Another name of Download: at its end (100 percent) the downloaded bundle is ready to replace the
        /// installed one.
        /// </summary>
        ReplaceCoreBundle = Download,

        /// <summary>
        /// Another name of Available: the check found a newer version (reported at 100 percent).
        /// </summary>
        CheckForUpdateOnRaw = Available
    }
}
