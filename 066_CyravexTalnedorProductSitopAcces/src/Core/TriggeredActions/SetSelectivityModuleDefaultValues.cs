/*
 * Gives the Selectivity page's options starting values whenever the page triggers.
 * CurrentDistribution becomes false and CurrentDistributionCount its own minimum, and Monitoring
 * is passed Constants.MonitoringValues through SetAvailableValuesAndSelectValue. Values that are
 * already set are kept.
 */
using System;
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Core.TriggeredActions
{
    internal class SetSelectivityModuleDefaultValues : SitopTriggeredAction
    {
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "Selectivity";
            }
        }

        public override void Execute(
            IGraph model,
            IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions
        )
        {
            var currentDistributionOption = StructureHelper.GetCurrentDistributionOption(model);
            SetDefaultValue(currentDistributionOption,false);

            var currentDistributionCountOption = StructureHelper.GetCurrentDistributionCountOption(model);
            // MinValue is the option's own lower bound, so the default always lies inside its
            // range.
            SetDefaultValue(currentDistributionCountOption,currentDistributionCountOption.MinValue);

            var monitoringOption = StructureHelper.GetMonitoringOption(model);
            SetAvailableValuesAndSelectValue(monitoringOption, Constants.MonitoringValues);
        }

        private void SetDefaultValue<TOption, TValue>(
            TOption option,
            TValue defaultValue
        )
            where TOption : UserSelectionConfiguratorOptionalValue<TValue>
        {
            if (null == option)
            {
                throw new ArgumentNullException("option");
            }
            // For value types such as bool and int, this comparison is never true; it can only
            // reject a null reference-type default.
            if (null == defaultValue)
            {
                throw new ArgumentNullException("defaultValue");
            }

            // Only empty options are filled, so running again does not overwrite an existing
            // choice.
            if (!option.HasValue)
            {
                option.Value = defaultValue;
            }
        }
    }
}
