/*
 * Shows the camera-and-lens page when at least one of five selections is made: the
 * identify-pattern option set to true, or any of the DMC point size, barcode line size, text size
 * and verification point size options holding a value. Each selection counts only while its option
 * is visible, so a hidden option with a leftover value does not keep the page shown.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
    internal class CameraAndLensPageVisibility : IdentTriggeredActionBase
    {
        #region Constructors and Destructor

        public CameraAndLensPageVisibility(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        #endregion Constructors and Destructor

        #region Properties and Indexers

        /// <summary>
        /// Reported trigger names; the identify-pattern option itself is not among them, although
        /// Execute reads it.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "CodePointSizeDmc";
                yield return "BarcodeLineSize";
                yield return "TextSize";
                yield return "CodePointSizeVerification";
                yield return "MinStructureSizePatternMatching";
            }
        }

        #endregion Properties and Indexers

        #region Methods

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            bool pattern = IsPatternSelected(model);
            bool dmc = IsSelected(CodeReaderStructureHelper.GetCodePointSizeDmcOption(model));
            bool barcode = IsSelected(CodeReaderStructureHelper.GetBarcodeLineSizeOption(model));
            bool text = IsSelected(CodeReaderStructureHelper.GetTextSizeOption(model));
            bool verification = IsSelected(CodeReaderStructureHelper.GetCodePointSizeVerificationOption(model));
            // The page flag is recomputed from scratch on each run, so clearing the last selection
            // hides the page again.
            UserSelectionStructureHelper.GetPage(model, "CameraAndLensPage").Visible = pattern || dmc || barcode || text || verification;
        }

        private static bool IsPatternSelected(IGraph model)
        {
            UserSelectionConfiguratorOptionalBool identifyPattern = CodeReaderStructureHelper.GetIdentifyPatternOption(model);
            return identifyPattern.Visible && identifyPattern.ValueIsEqualTo(true);
        }

        /// <summary>
        /// Generic over the value type, so the same visible-and-has-value test serves every
        /// optional option type passed in above.
        /// </summary>
        private static bool IsSelected<T>(UserSelectionConfiguratorOptionalValue<T> option)
        {
            return option.Visible && option.HasValue;
        }

        #endregion Methods
    }
}
