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
        Use,

        /// <summary>
        /// Filters by edition, listing the device placeholders of the edition.
        /// </summary>
        DevicePlaceholderByEdition,

        /// <summary>
        /// Filters by edition, listing the devices of the edition.
        /// </summary>
        DeviceByEdition,

        /// <summary>
        /// Only the articles of the current edition.
        /// </summary>
        OnlyActual
    }
}
