/*
 * Holds resource keys for the ident plant configurator, each prefixed with
 * "IdentPlantConfigurator.", plus the icon path and two identification type values.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.IdentPlantConfigurator
{
    internal struct IdentPlantConstants
    {
        public const string ConfiguratorPrefix = "IdentPlantConfigurator";
        /// <summary>
        /// Resolves to "IdentPlantConfigurator.RootProjectNameId1"; the trailing 1 is part of the
        /// key.
        /// </summary>
        public const string RootProjectNameId = ConfiguratorPrefix + ".RootProjectNameId1";
        public const string WaitingPopupTitle = ConfiguratorPrefix + ".WaitingPopupTitle";
        public const string WaitingPopupText = ConfiguratorPrefix + ".WaitingPopupText";
        /// <summary>
        /// The same path as CodeReaderConstants.ConfiguratorIconPath, kept as a separate constant.
        /// </summary>
        public const string ConfiguratorIconPath = "/Talnedor.Product.IdentConfigurator;component/Views/Icons/";
        
        public struct ErrorMessages
        {
            public const string CalculationError = ConfiguratorPrefix +
                                                   ".CalculationError";
            public const string IdentificationTypeError = ConfiguratorPrefix +
                                                          ".IdentificationTypeError";
            /// <summary>
            /// The key's suffix is InterfaceDeviceNotCreated, not the member name.
            /// </summary>
            public const string CommunicationDeviceError = ConfiguratorPrefix +
                                                          ".InterfaceDeviceNotCreated";
        }
        
        public struct IdentificationTypes
        {
            /// <summary>
            /// Unlike the keys above, these values carry no prefix.
            /// </summary>
            public const string Rfid = "Rfid";
            public const string OpticalIdentification = "OpticalIdentification";
        }
    }
}
