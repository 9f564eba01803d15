namespace Cyravex.Base.ValueObjects
{
    /// <summary>
    /// Numeric values are explicit; keep them stable wherever they are stored or compared as
    /// integers.
    /// </summary>
    public enum FileStatus
    {
        Standard = 0,

        Locked = 1,

        ReadOnly = 2,

        NotFound = 3,

        Unauthorized = 4,

        Gone = 5,
        InUse = 6,
        NotAuthorized = 7,
        Active = 8,
        NotAccessible = 9,
        NotExisting = 10,

        /// <summary>
        /// Another name of Locked: another party holds the file.
        /// </summary>
        Blocked = Locked,

        /// <summary>
        /// Another name of NotFound.
        /// </summary>
        Missing = NotFound
    }
}
