/*
 * Sets the pixel-per-dot option from the code qualities chosen on the system page. Execute reads
 * each of the four quality options and maps its selected value through a fixed table to a
 * pixel-per-dot figure. It keeps the largest figure and raises it to at least 10 when the
 * identify-pattern option is true. GetPixelPerDot turns a hidden, empty or unknown selection into
 * 0, so such a selection never wins the maximum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
    internal class CalculatePixelPerDot : IdentTriggeredActionBase
    {
        #region Fields

        /// <summary>
        /// Keys are the selectable quality values; a value missing from this table counts as 0 in
        /// GetPixelPerDot.
        /// </summary>
        private static readonly Dictionary<string, double> QualityToPixelPerDot = new Dictionary<string, double>
        {
            {"CodeReaderConfigurator.System.Quality.DmcGood", 3},
            {"CodeReaderConfigurator.System.Quality.DmcMedium", 5},
            {"CodeReaderConfigurator.System.Quality.DmcBad", 8},
            {"CodeReaderConfigurator.System.Quality.BarcodeGood", 1.5},
            {"CodeReaderConfigurator.System.Quality.BarcodeMedium", 2},
            {"CodeReaderConfigurator.System.Quality.BarcodeBad", 4},
            {"CodeReaderConfigurator.System.Quality.TextGood", 15},
            {"CodeReaderConfigurator.System.Quality.TextBad", 35},
            {"CodeReaderConfigurator.System.Quality.VerificationDmc", 10},
            {"CodeReaderConfigurator.System.Quality.VerificationBarcode", 4}
        };

        #endregion Fields

        #region Constructors and Destructor

        public CalculatePixelPerDot(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        #endregion Constructors and Destructor

        #region Properties and Indexers

        /// <summary>
        /// Names this action reports as triggers: the identify-pattern option followed by the same
        /// four quality names that Execute reads.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "IdentifyPattern";
                foreach (string qualityOption in QualityOptions)
                    yield return qualityOption;
            }
        }

        private static IEnumerable<string> QualityOptions
        {
            get
            {
                yield return "CodeQualityDmc";
                yield return "CodeQualityBarcode";
                yield return "CodeQualityText";
                yield return "CodeQualityVerification";
            }
        }

        #endregion Properties and Indexers

        #region Methods

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            UserSelectionConfiguratorOptionalDouble pixelPerDotOption = CodeReaderStructureHelper.GetPixelPerDotOption(model);

            // Max never sees an empty sequence because QualityOptions always yields four names.
            // Example: DmcMedium gives 5, BarcodeBad gives 4, and hidden Text and Verification
            // options give 0, so the result is 5; with nothing selected the result is 0.
            double selectedQuality = QualityOptions
                .Select(t => UserSelectionStructureHelper.GetStringOnPage(model, "SystemPage", t))
                .Max(option => GetPixelPerDot(option));

            // Only the value is checked here, not visibility. In the example above a true
            // identify-pattern value lifts 5 to 10, while 35 from TextBad stays 35.
            if (CodeReaderStructureHelper.GetIdentifyPatternOption(model).ValueIsEqualTo(true))
                selectedQuality = Math.Max(selectedQuality, 10);

            pixelPerDotOption.Value = selectedQuality;
        }

        private static double GetPixelPerDot(UserSelectionConfiguratorOptionalString option)
        {
            if (!option.Visible) return 0.0;

            if (!option.HasValue) return 0.0;

            var value = option.Value;

            if (!QualityToPixelPerDot.ContainsKey(value)) return 0.0;

            return QualityToPixelPerDot[value];
        }

        #endregion Methods
    }
}
