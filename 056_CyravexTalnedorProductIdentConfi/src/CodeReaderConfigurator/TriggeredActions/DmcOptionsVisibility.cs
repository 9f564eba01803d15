/*
 * Shows the DMC code point size and DMC code quality options only while the identify-DMC option is
 * visible and set to true. The check runs again each time "IdentifyDmc" changes.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
    internal class DmcOptionsVisibility : IdentTriggeredActionBase
    {
        public DmcOptionsVisibility(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "IdentifyDmc";
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var identifyDmcOption = CodeReaderStructureHelper.GetIdentifyDmcOption(model);
            // When the identify-DMC option is hidden, for example by IdentificationTypesVisibility
            // for a mobile system, a true value left in it does not count.
            var isVisible = identifyDmcOption.Visible && identifyDmcOption.ValueIsEqualTo(true);
            CodeReaderStructureHelper.GetCodePointSizeDmcOption(model).Visible = isVisible;
            CodeReaderStructureHelper.GetCodeQualityDmcOption(model).Visible = isVisible;
        }
    }
}
