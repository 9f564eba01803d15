/*
 * Holds resource keys and the icon path for the code reader configurator. Keys are built by
 * chaining private prefix constants, so every key under System starts with
 * "CodeReaderConfigurator.System.".
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator
{
    internal struct CodeReaderConstants
    {
        public const string ConfiguratorPrefix = "CodeReaderConfigurator";
        /// <summary>
        /// A pack-style component path that ends in a slash, so an icon file name is appended
        /// directly.
        /// </summary>
        public const string ConfiguratorIconPath = "/Talnedor.Product.IdentConfigurator;component/Views/Icons/";

        /// <summary>
        /// Inside CodeReaderConstants the name System refers to this struct, so code added here
        /// that needs the System namespace must write global::System.
        /// </summary>
        public struct System
        {
            /// <summary>
            /// Has no trailing dot; the nested prefixes supply it, so StationaryOrMobile.Stationary
            /// resolves to "CodeReaderConfigurator.System.StationaryOrMobile.Stationary".
            /// </summary>
            const string SystemPrefix = ConfiguratorPrefix + ".System";

            public struct StationaryOrMobile
            {
                const string StationaryOrMobilePrefix = SystemPrefix + ".StationaryOrMobile.";

                public const string Stationary = StationaryOrMobilePrefix + "Stationary";
                public const string Mobile = StationaryOrMobilePrefix + "Mobile";
            }

            public struct Quality
            {
                /// <summary>
                /// Ends in a dot, so DmcGood resolves to
                /// "CodeReaderConfigurator.System.Quality.DmcGood".
                /// </summary>
                const string QualityPrefix = SystemPrefix + ".Quality.";

                public const string DmcGood = QualityPrefix + "DmcGood";
                public const string DmcMedium = QualityPrefix + "DmcMedium";
                public const string DmcBad = QualityPrefix + "DmcBad";
                public const string BarcodeGood = QualityPrefix + "BarcodeGood";
                public const string BarcodeMedium = QualityPrefix + "BarcodeMedium";
                public const string BarcodeBad = QualityPrefix + "BarcodeBad";
                public const string TextGood = QualityPrefix + "TextGood";
                public const string TextBad = QualityPrefix + "TextBad";
                public const string VerificationDmc = QualityPrefix + "VerificationDmc";
                public const string VerificationBarcode = QualityPrefix + "VerificationBarcode";
            }
        }
    }
}
