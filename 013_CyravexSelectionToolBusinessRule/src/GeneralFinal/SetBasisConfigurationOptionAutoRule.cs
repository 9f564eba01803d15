/*
 * Assigns interface and failsafe modules to the base configuration option in devices whose
 * ConfigurationControl property is true. When records each matching device graph. Then picks the
 * rack modules in the "Interfacemodule" or "Failsafe" article groups that are not yet flagged. It
 * assigns them, sets their BasisConfigurationOptionSet flag, and replaces the device subgraph,
 * then marks the rule done.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    /// <summary>
    /// If devices (e.g. PLCs) have the property "ConfigurationControl" the "BasisConfigurationOption" shall be set upon
    /// the existing modules in these devices which are of interface module and failsafe article groups.
    /// </summary>
    public class SetBasisConfigurationOptionAutoRule : BaseDeviceAutoRule
    {
        #region Methods

        /// <summary>
        /// Every device graph passed in is recorded without further checks; the filtering happens
        /// in Then.
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            // The base option is fetched once and shared by all devices.
            ConfigurationOption basisConfigurationOption = ConfigurationOptionHelper.GetBaseConfigurationOption(SolutionGraph);
            foreach (
                ISolutionGraph deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                Device swDevice = GetDevice(deviceGraph);
                // Modules already flagged are left out, so a later run does not assign them again.
                List<Module> modules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, swDevice)
                    .Where(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule") ||
                                     ProductService.IsMemberOfArticleGroup(module.Mlfb, "Failsafe"))
                    .Where(module => !module.GetBooleanPropery("BasisConfigurationOptionSet"))
                    .ToList();
                // When no module qualifies, nothing changes and the device subgraph is not
                // replaced.
                if (modules.Any())
                {
                    modules.ForEach(module =>
                        ConfigurationOptionHelper.AssignToConfigurationOption(SolutionGraph, basisConfigurationOption, module));
                    // The third argument is passed as true.
                    modules.ForEach(module => module.SetProperty("BasisConfigurationOptionSet", true, true));
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, swDevice, this, SolutionGraph, FactLocator);
                }
            }
            MarkAsDone<SetBasisConfigurationOptionAutoRule>();
        }

        public override bool When()
        {
            // Only devices whose ConfigurationControl property is true are selected.
            return base.When() &&
                   IterateDevices(d => d.GetBooleanPropery("ConfigurationControl"));
        }

        #endregion Methods
    }
}
