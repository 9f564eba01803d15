/*
 * Fills the system page's choice lists when the "CodeReaderConfigurator" trigger fires. The
 * stationary-or-mobile option and the DMC, barcode, text and verification quality options each get
 * their allowed values from CodeReaderConstantLists. The stationary-or-mobile option goes through
 * the "Try" variant of the base setter, while the four quality options use the plain variant. How
 * the two variants differ in selecting a value is defined in the base class.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Collections;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
    internal class InitializeSystemPage : IdentTriggeredActionBase
    {
        public InitializeSystemPage(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {
        }

        /// <summary>
        /// The trigger sequence is built once per instance by the property initializer from a
        /// single name, not by an iterator on each read.
        /// </summary>
        public override IEnumerable<string> Triggers { get; } = EnumerableExtensions.Yield("CodeReaderConfigurator");

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var stationaryOrMobileOption = CodeReaderStructureHelper.GetStationaryOrMobileOption(model);
            SetAvailableValuesAndTrySelectValue(stationaryOrMobileOption, CodeReaderConstantLists.StationaryOrMobile);

            var dmcQualityOption = CodeReaderStructureHelper.GetCodeQualityDmcOption(model);
            // The text and verification quality options get their values here even when hidden.
            // Whether they are shown is decided by TextOptionsVisibility and
            // CodeVerificationOptionsVisibility.
            SetAvailableValuesAndSelectValue(dmcQualityOption, CodeReaderConstantLists.DmcQualities);

            var barcodeQualityOption = CodeReaderStructureHelper.GetCodeQualityBarcodeOption(model);
            SetAvailableValuesAndSelectValue(barcodeQualityOption, CodeReaderConstantLists.BarcodeQualities);

            var textQualityOption = CodeReaderStructureHelper.GetCodeQualityTextOption(model);
            SetAvailableValuesAndSelectValue(textQualityOption, CodeReaderConstantLists.TextQualities);

            var verificationQualityOption = CodeReaderStructureHelper.GetCodeQualityVerificationOption(model);
            SetAvailableValuesAndSelectValue(verificationQualityOption, CodeReaderConstantLists.VerificationQualities);
        }
    }
}
