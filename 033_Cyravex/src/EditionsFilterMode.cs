namespace Cyravex
{
    /// <summary>
    /// Describes the editions filter modes. Defines if editions filter is
    /// used or not.
    /// </summary>
    public enum EditionsFilterMode
    {
        /// <summary>
        /// None is the zero value, so an unset field of this type means no filter.
        /// </summary>
        None,
        Use
    }
}
