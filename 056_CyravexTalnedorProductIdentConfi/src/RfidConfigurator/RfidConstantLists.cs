// ReSharper disable InconsistentNaming
namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator
{
    /// <summary>
    /// Holds the fixed option keys the RFID configurator offers; each entry is a full dotted key
    /// string rather than a display text.
    /// </summary>
    internal struct RfidConstantLists
    {
        public static readonly string[] TransponderSizes =
        {
            "RfidConfigurator.PropertiesPage.TransponderSize.UpTo20X20",
            "RfidConfigurator.PropertiesPage.TransponderSize.UpTo50X50",
            "RfidConfigurator.PropertiesPage.TransponderSize.MoreThan50X50"
        };

        public static readonly string[] TransponderTemperatures =
        {
            "RfidConfigurator.PropertiesPage.TransponderTemperature.UpTo100",
            "RfidConfigurator.PropertiesPage.TransponderTemperature.MoreThan100"
        };

        /// <summary>
        /// DatabaseMappings reads indexes 0 to 2 of this array when its type initializes, so
        /// reordering changes that mapping and shortening it makes that initialization throw.
        /// </summary>
        public static readonly string[] ReaderSystems =
        {
            "RfidConfigurator.PropertiesPage.System.RF200", 
            "RfidConfigurator.PropertiesPage.System.RF300", 
            "RfidConfigurator.PropertiesPage.System.RF600"
        };
    }
}
