namespace Cyravex.IO
{
    /// <summary>
    /// Format of the <see cref="ReadExcelSettings.FilePath"/>.
    /// </summary>
    public enum FilePlatforms
    {
        /// <summary>
        /// Declaration order fixes the values: Local is 0 and Cloud is 1.
        /// </summary>
        Local,
        Cloud,

        /// <summary>
        /// A file kept on a SharePoint site.
        /// </summary>
        SharePoint,

        /// <summary>
        /// A file that is valid on every platform.
        /// </summary>
        Any,

        /// <summary>
        /// PathHelper gives a file with the TIA cloud extension this platform, and any other file ClassicV12.
        /// </summary>
        PortalV13,
        ClassicV12
    }
}
