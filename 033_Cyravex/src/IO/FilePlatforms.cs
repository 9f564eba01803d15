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
        /// PathHelper's names for a file with the TIA cloud extension (a cloud file) and for any other (a local file).
        /// </summary>
        PortalV13 = Cloud,
        ClassicV12 = Local
    }
}
