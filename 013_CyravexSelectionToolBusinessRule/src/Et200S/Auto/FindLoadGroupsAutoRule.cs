/*
 * Collects the load groups of each ET200_S device and publishes them as a LoadGroupsEt200SFact.
 * OnDeviceSelected queues the device itself, skipping a null graph or device. Then computes five
 * groupings per device against the global solution graph, inserts one fact for each device, and
 * finally records a RulePassedFact.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.ET200S.Facts;
using Cyravex.SelectionTool.Business.Calculation.IoSystems;
using Cyravex.Business.SelectionTool.Specific.IoSystems.S;

namespace Cyravex.SelectionTool.Business.Rules.ET200S.Auto
{
    public class FindLoadGroupsAutoRule : BaseDeviceAutoRule
    {
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            if (null == deviceGraph)
                return;
            Device device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }
            WhenResults.Add(new RuleConstraint(device, this));
        }

        public override void Then()
        {
            base.Then();

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            foreach (Device device in GetWhenResultObjects<Device>())
            {
                // All five groupings are computed from the global solution graph, not from the
                // device graph that was passed to OnDeviceSelected.
                var loadGroup = CalculationServiceEt200S.GetLoadGroups(device, solutionGraph, ProductService);
                var load400Vgroup = CalculationServiceEt200S.GetLoadGroups400V(device, solutionGraph, ProductService);
                var loadGroupMotorStarter = Helper.GetLoadGroupsMotorStarter(device, solutionGraph, ProductService);
                var loadGtoupSolutionLocal = Helper.GetLoadGroupsSolutionLocal(device, solutionGraph, ProductService);
                var additionalTerminal = Helper.GetAdditionalTerminal(device, solutionGraph, ProductService);

                // The constructor takes the motor-starter groups before the 400 V groups, which is
                // not the order in which they are computed above.
                LoadGroupsEt200SFact loadGroupFact =
                    new LoadGroupsEt200SFact(device, loadGroup, loadGroupMotorStarter, load400Vgroup, loadGtoupSolutionLocal, additionalTerminal);
                FactLocator.Insert(loadGroupFact, this);
            }

            // Inserted once after all devices, even when none was queued.
            FactLocator.Insert(new RulePassedFact<FindLoadGroupsAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }
    }
}
