/*
 * When the stationary-or-mobile choice changes, shows the five identification-type options (DMC,
 * barcode, text, code and pattern) for a stationary system and hides them otherwise. The per-type
 * visibility actions require their identify option to be visible before they show any dependent
 * settings. Hiding the options here therefore makes those settings read as not selected.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
    internal class IdentificationTypesVisibility : IdentTriggeredActionBase
    {
        public IdentificationTypesVisibility(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "StationaryOrMobile";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var isStationary = IsStationarySelected(model);
            CodeReaderStructureHelper.GetIdentifyDmcOption(model).Visible = isStationary;
            CodeReaderStructureHelper.GetIdentifyBarcodeOption(model).Visible = isStationary;
            CodeReaderStructureHelper.GetIdentifyTextOption(model).Visible = isStationary;
            CodeReaderStructureHelper.GetIdentifyCodeOption(model).Visible = isStationary;
            CodeReaderStructureHelper.GetIdentifyPatternOption(model).Visible = isStationary;
        }

        /// <summary>
        /// Returns true only when the stationary-or-mobile option is visible and holds the
        /// stationary value path. A hidden option, the mobile value or no value all give false,
        /// which hides every identification type.
        /// </summary>
        private static bool IsStationarySelected(IGraph model)
        {
            var stationaryOrMobileOption = CodeReaderStructureHelper.GetStationaryOrMobileOption(model);
            var isStationary = stationaryOrMobileOption.Visible && stationaryOrMobileOption.ValueIsEqualTo("CodeReaderConfigurator.System.StationaryOrMobile.Stationary");
            return isStationary;
        }
    }
}
