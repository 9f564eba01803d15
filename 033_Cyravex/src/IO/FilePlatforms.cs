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
        Cloud
    }
}
