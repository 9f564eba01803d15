namespace Cyravex.SelectionTool.Platform.Siemens.Update
{
    /// <summary>
    /// Update stages; Failed and NeedRestart end the sequence.
    /// </summary>
    public enum UpdateSteps
    {
        None,

        Check,

        /// <summary>
        /// The raw check for a newer version, before it is downloaded; near its end (98 percent and
        /// more) a newer version is known to exist.
        /// </summary>
        CheckForUpdateOnRaw,

        Download,

        Execute,

        NeedRestart,

        Failed,

        /// <summary>
        /// The step ran to its end; after a check it means no newer version was found.
        /// </summary>
        Completed,

        /// <summary>
        /// A check found a newer version that can be downloaded.
        /// </summary>
        Available,

        /// <summary>
        /// The downloaded core bundle replaces the installed one; when it is done, the update is
        /// ready to be applied with the next start.
        /// </summary>
        ReplaceCoreBundle
    }
}
