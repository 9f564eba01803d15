/*
 * Names the nodes of the code reader configurator's selection model as string constants, grouped
 * by page, which the article and triggered actions pass to the structure helpers. Each of the four
 * page structs has a Name used for page lookup and an All property that lists its element names,
 * without the page name itself, in a fixed order. The structs hold no instance data and serve only
 * as containers for constants.
 */
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator
{
    public struct CodeReaderStructureNames
    {
        /// <summary>
        /// Holds the same text as CodeReaderConstants.ConfiguratorPrefix, but it is a separate
        /// constant, so changing one leaves the other as it is.
        /// </summary>
        public const string RootName = "CodeReaderConfigurator";

        public struct AccessoryPage
        {
            /// <summary>
            /// AccessoryArticles passes this to UserSelectionStructureHelper.GetPage and produces
            /// nothing while that page is not visible.
            /// </summary>
            public const string Name = "AccessoryPage";
            public const string CableRows = "CableRows";
            public const string PowerSupplyRows = "PowerSupplyRows";
            public const string MountingRows = "MountingRows";
            public const string WebInterfaceCableRows = "WebInterfaceCableRows";
            public const string LensCover = "LensCover";
            public const string LensCoverExtender = "LensCoverExtender";
            public const string LensAccessoryRows = "LensAccessoryRows";
            public const string DiDoCableRows = "DiDoCableRows";
            public const string GeneralAccessoryRows = "GeneralAccessoryRows";
            public const string FiltersLensCoverConflict = "FiltersLensCoverConflict";

            /// <summary>
            /// An iterator, so each enumeration yields the names anew. It places
            /// FiltersLensCoverConflict between LensCover and LensCoverExtender rather than in its
            /// declaration position.
            /// </summary>
            public static IEnumerable<string> All
            {
                get
                {
                    yield return CableRows;
                    yield return PowerSupplyRows;
                    yield return MountingRows;
                    yield return WebInterfaceCableRows;
                    yield return LensCover;
                    yield return FiltersLensCoverConflict;
                    yield return LensCoverExtender;
                    yield return LensAccessoryRows;
                    yield return DiDoCableRows;
                    yield return GeneralAccessoryRows;
                }
            }
        }

        public struct CameraAndLensPage
        {
            /// <summary>
            /// This name gates CameraAndLensArticles and is also the first entry of the code reader
            /// ConnectionTypes triggers.
            /// </summary>
            public const string Name = "CameraAndLensPage";
            /// <summary>
            /// ConnectionTypes.Triggers repeats this value and SystemPage.MobileCodeReaderMlfb as
            /// string literals, so a change to either value must be made in both places.
            /// </summary>
            public const string CodeReaderMlfb = "CodeReaderMlfb";
            public const string CodeReaderCount = "CodeReaderCount";
            public const string LensMlfb = "LensMlfb";
            public const string SpecialLensAccessoryRows = "SpecialLensAccessoryRows";
            public const string SelectedDataPoint = "SelectedDataPoint";
            public const string PixelPerDot = "PixelPerDot";
            public const string MinCodePointSize = "MinCodePointSize";

            /// <summary>
            /// Yields all seven element names of this page in declaration order.
            /// </summary>
            public static IEnumerable<string> All
            {
                get
                {
                    yield return CodeReaderMlfb;
                    yield return CodeReaderCount;
                    yield return LensMlfb;
                    yield return SpecialLensAccessoryRows;
                    yield return SelectedDataPoint;
                    yield return PixelPerDot;
                    yield return MinCodePointSize;
                }
            }
        }

        public struct LightsAndFiltersPage
        {
            public const string Name = "LightsAndFiltersPage";
            public const string InternalLights = "InternalLights";
            public const string ExternalLights = "ExternalLights";
            public const string ExternalLightsCables = "ExternalLightsCables";
            public const string ExternalLightsHolder = "ExternalLightsHolder";
            public const string FilteLightsConflict = "FilteLightsConflict";
            public const string Filter = "Filter";

            /// <summary>
            /// Yields five names: the four light elements and Filter. FilteLightsConflict is not
            /// among them.
            /// </summary>
            public static IEnumerable<string> All
            {
                get
                {
                    yield return InternalLights;
                    yield return ExternalLights;
                    yield return ExternalLightsCables;
                    yield return ExternalLightsHolder;
                    yield return Filter;
                }
            }
        }

        public struct SystemPage
        {
            /// <summary>
            /// Gates both MobileReaderArticles and SoftwareArticles, so hiding this page removes
            /// the mobile reader line and all software lines together.
            /// </summary>
            public const string Name = "SystemPage";
            public const string StationaryOrMobile = "StationaryOrMobile";
            public const string MobileCodeReaderMlfb = "MobileCodeReaderMlfb";
            public const string MobileCodeReaderCount = "MobileCodeReaderCount";
            public const string IdentifyDmc = "IdentifyDmc";
            public const string IdentifyBarcode = "IdentifyBarcode";
            public const string IdentifyText = "IdentifyText";
            public const string IdentifyCode = "IdentifyCode";
            public const string IdentifyPattern = "IdentifyPattern";
            public const string CodePointSizeDmc = "CodePointSizeDmc";
            public const string CodeQualityDmc = "CodeQualityDmc";
            public const string BarcodeLineSize = "BarcodeLineSize";
            public const string CodeQualityBarcode = "CodeQualityBarcode";
            public const string TextSize = "TextSize";
            public const string SpecialText = "SpecialText";
            public const string CodeQualityText = "CodeQualityText";
            public const string SoftwareTextRows = "SoftwareTextRows";
            public const string CodePointSizeVerification = "CodePointSizeVerification";
            public const string CodeQualityVerification = "CodeQualityVerification";
            public const string SoftwareVerificationRows = "SoftwareVerificationRows";
            public const string MinStructureSizePatternMatching = "MinStructureSizePatternMatching";
            public const string SoftwarePatternRows = "SoftwarePatternRows";

            /// <summary>
            /// Yields all 21 element names of this page in declaration order, without Name.
            /// </summary>
            public static IEnumerable<string> All
            {
                get
                {
                    yield return StationaryOrMobile;
                    yield return MobileCodeReaderMlfb;
                    yield return MobileCodeReaderCount;
                    yield return IdentifyDmc;
                    yield return IdentifyBarcode;
                    yield return IdentifyText;
                    yield return IdentifyCode;
                    yield return IdentifyPattern;
                    yield return CodePointSizeDmc;
                    yield return CodeQualityDmc;
                    yield return BarcodeLineSize;
                    yield return CodeQualityBarcode;
                    yield return TextSize;
                    yield return SpecialText;
                    yield return CodeQualityText;
                    yield return SoftwareTextRows;
                    yield return CodePointSizeVerification;
                    yield return CodeQualityVerification;
                    yield return SoftwareVerificationRows;
                    yield return MinStructureSizePatternMatching;
                    yield return SoftwarePatternRows;
                }
            }
        }
    }
}
