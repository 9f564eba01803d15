/*
 * Fills the Advice option with a program text stating how many selectivity modules the chosen
 * current distribution count needs, and clears it while the option is hidden. It runs on changes
 * to CurrentDistributionCount, the SelectivityModules list or any ModuleCount.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Specific.PowerSupplies;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Core.TriggeredActions
{
    internal class SetAdviceText : SitopTriggeredAction
    {
        private readonly ServiceWrapper _serviceWrapper;

        public SetAdviceText(ServiceWrapper serviceWrapper)
        {
            _serviceWrapper = serviceWrapper;
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "CurrentDistributionCount";
                yield return "SelectivityModules";
                yield return "ModuleCount";
            }
        }

        public override void Execute(
            IGraph model,
            IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions
        )
        {
            UserSelectionConfiguratorOptionalString adviceOption = StructureHelper.GetAdviceOption(model);

            // The Advice option's visibility is set by SetAdviceVisibility, which the factory
            // yields before this action.
            if (adviceOption.Visible)
            {
                int requiredSelectivityModules = Cyravex.Business.SelectionTool.Specific.PowerSupplies.Helper.CalculateRequiredSelectivityModuleCount(
                    StructureHelper.GetCurrentDistributionCountOption(model).Value
                );

                // The program text is used as a composite format string, with the required module
                // count supplied as argument {0}.
                adviceOption.Value = string.Format(
                    _serviceWrapper.GetProgramText("SitopAccessoryConfigurator.Selectivity.Advice"),
                    requiredSelectivityModules
                );
            }
            else
            {
                // A hidden option keeps no stale advice from an earlier count.
                adviceOption.Value = null;
            }
        }
    }
}
