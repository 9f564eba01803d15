/*
 * Splits the load groups of each selected ET200_SP device into motor-starter groups and all other
 * groups, and publishes the result as a fact. When filters devices by type through IterateDevices.
 * OnDeviceSelected records each non-null device as a constraint. Then reads those devices back,
 * gets each device's load groups from the ET200SP calculation service, partitions them, inserts
 * one LoadGroupsEt200SpFact per device and finally one RulePassedFact.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Calculation.IoSystems;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.ET200_SP.Facts;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto
{
    public class FindLoadGroupsAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// A group counts as a motor-starter group when at least one of its modules has an article
        /// number in the MotorStarter article group. A group without modules never qualifies.
        /// </summary>
        public IEnumerable<LoadGroupAccessory> GetMotorstarterLoadGroups(IEnumerable<LoadGroupAccessory> loadGroups)
        {
            return loadGroups.Where(lg => lg.Modules.Any(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, "MotorStarter")));
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            if (deviceGraph == null)
                return;

            Device device = GetDevice(deviceGraph);
            if (null == device)
                return;

            WhenResults.Add(new RuleConstraint(device, this));
        }

        public override void Then()
        {
            base.Then();

            ISolutionGraph solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            foreach (Device device in GetWhenResultObjects<Device>())
            {
                List<LoadGroupAccessory> loadGroups = CalculationServiceEt200Sp.GetLoadGroups(device, solutionGraph, ProductService).ToList();
                List<LoadGroupAccessory> motorstarterLoadGroups = GetMotorstarterLoadGroups(loadGroups).ToList();
                // Except is evaluated lazily and returns distinct elements, so a load group listed
                // twice appears at most once among the other groups.
                IEnumerable<LoadGroupAccessory> otherLoadGroups = loadGroups.Except(motorstarterLoadGroups);

                LoadGroupsEt200SpFact fact = new LoadGroupsEt200SpFact(device, otherLoadGroups, motorstarterLoadGroups);

                FactLocator.Insert(fact, this);
            }

            // This marker is inserted even when no device was recorded, so it does not depend on
            // any load group being found.
            FactLocator.Insert(new RulePassedFact<FindLoadGroupsAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
                return false;

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
