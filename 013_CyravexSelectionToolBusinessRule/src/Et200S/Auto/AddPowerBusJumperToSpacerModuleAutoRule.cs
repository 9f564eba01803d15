/*
 * Gives a power bus jumper accessory to every module of the DistanceModule article group plugged
 * into the racks of an ET200_S device, if the module lacks one. OnDeviceSelected stores the device
 * graph and the device as two constraints. Then reads them, checks each spacer module's
 * accessories in the device graph, and adds any missing jumper to the global solution graph. A
 * change triggers replacement of the device subgraph, and a RulePassedFact is inserted on every
 * run.
 */
using System.Linq;

using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ET200S.Auto
{
    public class AddPowerBusJumperToSpacerModuleAutoRule : BaseDeviceAutoRule
    {
        #region Contructors

        public AddPowerBusJumperToSpacerModuleAutoRule()
            : base()
        {
            RuleType = "Auto";
        }

        #endregion

        #region Overrides

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // Then takes the first graph and the first device from these constraints, looking each
            // up by type.
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
            WhenResults.Add(new RuleConstraint(device, this));
        }

        public override void Then()
        {
            base.Then();
            var changed       = false;
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            var deviceGraph   = GetWhenResultObjects<ISolutionGraph>().First();
            var deviceElement = GetWhenResultObjects<Device>().First();

            var spacerModules = deviceElement.GetPluggedModulesInRacksByArticleGroup(Properties.ArticleGroups.DistanceModule, deviceGraph, ProductService).ToList();
            if (spacerModules.Any())
            {
                foreach (var spacerModule in spacerModules)
                {
                    // Modules that already hold this jumper are skipped, so running the rule again
                    // adds no duplicate and leaves changed false.
                    if (deviceGraph.GetAccessories(spacerModule).Any(accessory => accessory.Mlfb == "3RK1903-0AE00")) continue;
                    {
                        var powerBusJumper = SolutionFactory.CreateAccessory("3RK1903-0AE00");
                        // Tagged so the jumper can be recognised as added by this rule.
                        powerBusJumper.Properties.Add("CreatedByAutoRule", bool.TrueString);
                        ArticleHelper.AddAccessory(solutionGraph, spacerModule, powerBusJumper);
                        changed = true;
                    }
                }
            }

            if (changed)
            {
                // The complete device graph will be replaced by the new neighbour (current state).
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, deviceElement, this, solutionGraph, FactLocator);
            }

            FactLocator.Insert(new RulePassedFact<AddPowerBusJumperToSpacerModuleAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When()) return false;

            // No fact beyond what base.When checks is required here; an ET200_S device only has to
            // be present.
            return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }

        #endregion
    }
}
