/*
 * Works out which global settings options are visible whenever any of the listed options changes.
 * Execute fetches each option from the model through GlobalSettingsStructureHelper and gives it a
 * visibility predicate. It goes in dependency order: current, power, supply type and connection
 * type are always shown. The supply voltage follows the supply type, and the load feeder type
 * waits for the earlier options. Preassembled, overload relay type and connector then depend on
 * the load feeder type and on each other. The private CanShow methods hold the rules for the
 * options that depend on others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.Model;
using Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.StructureHelpers;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Core.TriggeredActions.Global
{

    internal class GlobalSettingsWorkflow : TriggeredActionBase
    {
        public override IEnumerable<string> Triggers
        {
            get
            {
                // Each id listed here runs the whole workflow again, so every option's visibility
                // is worked out again after any of these changes.
                yield return "CategoryAndVoltage";
                yield return "Current";
                yield return "Power";
                yield return "ControlSupplyVoltageType";
                yield return "ControlSupplyVoltage";
                yield return "ConnectionType";
                yield return "OverloadRelayType";
                yield return "LoadFeederType";
                yield return "Preassembled";
                yield return "Connector";
            }
        }

        /// <summary>
        /// The connector is shown only for a chosen, non-StarTriangle feeder that is not
        /// preassembled. Example: Direct with preassembled false gives true; Direct with
        /// preassembled true gives false.
        /// </summary>
        private bool CanShowConnectorOption(UserSelectionConfiguratorOptionalString loadFeederTypeOption,
            UserSelectionConfiguratorOptionalBool preassembledOption)
        {
            if (null == preassembledOption)
                throw new ArgumentNullException("preassembledOption");
            // This check comes before the preassembled value is read, so a StarTriangle or unset
            // feeder returns false even when preassembled has no value.
            if (!loadFeederTypeOption.HasValue || loadFeederTypeOption.Value == "SiriusPlantConfigurator.GlobalSettingsPage.LoadFeederType_StarTriangle")
                return false;
            // When the feeder is set and not StarTriangle, preassembled must have a value by now,
            // and a missing one raises an exception instead of returning false.
            if (!preassembledOption.HasValue)
                throw new SiriusPlantConfiguratorException("preassembled option has to have a value!");
            return !preassembledOption.Value;
        }

        /// <summary>
        /// Hidden options are skipped, and every visible one must have a value. Example: with the
        /// supply voltage hidden and all others set, this gives true. With no visible options, All
        /// returns true.
        /// </summary>
        private bool CanShowLoadFeederTypeOption(
            params UserSelectionConfiguratorOptionalValueBase[] options)
        {
            return options
                .Where(option => option.Visible)
                .All(option => option.HasValue);
        }

        /// <summary>
        /// The overload relay type is shown for StarTriangle in every case. For other set feeders
        /// it is shown only when the feeder is not preassembled. It is hidden while the feeder type
        /// is unset.
        /// </summary>
        private bool CanShowOverloadRelayTypeOption(UserSelectionConfiguratorOptionalString loadFeederTypeOption,
            UserSelectionConfiguratorOptionalBool preassembledOption)
        {
            if (null == loadFeederTypeOption)
                throw new ArgumentNullException("loadFeederTypeOption");
            if (null == preassembledOption)
                throw new ArgumentNullException("preassembledOption");
            if (!loadFeederTypeOption.HasValue)
                return false;
            // StarTriangle returns true before preassembled is checked, because that option is
            // hidden for StarTriangle and may have no value.
            if (loadFeederTypeOption.Value == "SiriusPlantConfigurator.GlobalSettingsPage.LoadFeederType_StarTriangle")
                return true;
            // Any other set feeder type needs a preassembled value, or an exception is thrown.
            if (!preassembledOption.HasValue)
                throw new SiriusPlantConfiguratorException("preassembled option has to have a value!");
            return !preassembledOption.Value;
        }

        /// <summary>
        /// Preassembled is offered only when a non-StarTriangle feeder is chosen and the category
        /// and voltage resolve to AC3 400V IEC. Any other voltage hides it.
        /// </summary>
        private bool CanShowPreassembledOption(UserSelectionConfiguratorOptionalString loadFeederTypeOption,
            CatUserSelectionConfiguratorOptionalString categoryAndVoltageOption)
        {
            if (null == loadFeederTypeOption)
                throw new ArgumentNullException("loadFeederTypeOption");
            if (!loadFeederTypeOption.HasValue)
                return false;
            if (loadFeederTypeOption.Value == "SiriusPlantConfigurator.GlobalSettingsPage.LoadFeederType_StarTriangle")
                return false;
            // The comparison is made on the cat value that StructureHelper.GetCatValue reads, not
            // on the option's value directly.
            return StructureHelper.GetCatValue(categoryAndVoltageOption) == "MainArticleSelection.VoltageIEC.AC3_400V";
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // Only the model is null-checked; changedOptions is never read, so every option is
            // worked out again on every trigger.
            if (null == model)
                throw new ArgumentNullException("model");
            var categoryAndVoltageOption =
                GlobalSettingsStructureHelper.GetCategoryAndVoltageOption(model);
            var currentOption = GlobalSettingsStructureHelper.GetCurrentOption(model);
            StructureHelper.SetVisibility(currentOption, () => true);
            var powerOption = GlobalSettingsStructureHelper.GetPowerOption(model);
            StructureHelper.SetVisibility(powerOption, () => true);
            var controlSupplyVoltageType = GlobalSettingsStructureHelper.GetControlSupplyVoltageTypeOption(model);
            StructureHelper.SetVisibility(controlSupplyVoltageType, () => true);
            var controlSupplyVoltageOption = GlobalSettingsStructureHelper.GetControlSupplyVoltageOption(model);
            // The control supply voltage appears only once a supply voltage type has been chosen.
            StructureHelper.SetVisibility(controlSupplyVoltageOption, () => controlSupplyVoltageType.HasValue);
            var connectionTypeOption = GlobalSettingsStructureHelper.GetConnectionTypeOption(model);
            StructureHelper.SetVisibility(connectionTypeOption, () => true);
            var loadFeederTypeOption = GlobalSettingsStructureHelper.GetLoadFeederTypeOption(model);
            // The load feeder type waits until every visible option above it has a value; hidden
            // ones such as an unset supply voltage do not block it.
            StructureHelper.SetVisibility(loadFeederTypeOption, () => CanShowLoadFeederTypeOption(categoryAndVoltageOption, currentOption, powerOption,
                controlSupplyVoltageType, controlSupplyVoltageOption, connectionTypeOption));
            var preassembledOption = GlobalSettingsStructureHelper.GetPreassembledOption(model);
            // Comes after the load feeder type is set up because it reads that option.
            StructureHelper.SetVisibility(preassembledOption, () => CanShowPreassembledOption(loadFeederTypeOption, categoryAndVoltageOption), false);
            var overloadRelayTypeOption = GlobalSettingsStructureHelper.GetOverloadRelayTypeOption(model);
            // Reads both preassembled and load feeder type, so it must stay after both. The helper
            // is given "without" here, where the other options get false.
            StructureHelper.SetVisibility(overloadRelayTypeOption, () => CanShowOverloadRelayTypeOption(loadFeederTypeOption, preassembledOption), "without");
            var connectorOption = GlobalSettingsStructureHelper.GetConnectorOption(model);
            // Last step, because it reads the same two options as the overload relay type.
            StructureHelper.SetVisibility(connectorOption, () => CanShowConnectorOption(loadFeederTypeOption, preassembledOption), false);
        }

        protected override bool IsPrefered(string id)
        {
            return false;
        }
    }
}
