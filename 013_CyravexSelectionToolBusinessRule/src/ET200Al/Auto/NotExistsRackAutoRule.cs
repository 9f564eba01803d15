/*
 * When selects ET200_AL devices, and OnDeviceSelected records a device graph only when its device
 * has no racks. Then resolves the global solution graph, creates racks and slots for each recorded
 * device through the Al Helper, and replaces that device's subgraph. Then throws when no global
 * ISolutionGraph can be resolved.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific.IoSystems.Al;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;

namespace Cyravex.SelectionTool.Business.Rules.ET200Al.Auto
{
    /// <summary>
    /// Gives an ET200_AL device without racks its central and extension rack with their slots.
    /// </summary>
    public class NotExistsRackAutoRule : BaseDeviceAutoRule
    {
        public override bool When()
        {
            if (!base.When())
                return false;

            return IterateDevices(d => "ET200_AL" == d.DeviceTypeId);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null != device && !deviceGraph.GetRacks(device).Any())
            {
                WhenResults.Add(new RuleConstraint(deviceGraph, this));
            }
        }

        public override void Then()
        {
            base.Then();

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (solutionGraph == null)
            {
                // This is thrown before any device is touched, so either all recorded devices are
                // processed or none are.
                throw new NullReferenceException("solutionGraph");
            }

            // ToList copies the recorded graphs first, so the loop walks a fixed set while
            // subgraphs are being replaced.
            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>().ToList())
            {
                // There is no null check because OnDeviceSelected recorded only graphs whose
                // device was not null.
                var device = GetDevice(deviceGraph);
                Helper.CreateRacksAndSlots(device, solutionGraph);
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
            }

            // Inserted on every run, so dependent rules learn that the check has finished.
            FactLocator.Insert(new RackExistsFact(), this);
            // This fact is typed by this class, so it is distinct from the same-named rules for
            // other device families.
            FactLocator.Insert(new RulePassedFact<NotExistsRackAutoRule>(), this);
        }
    }
}
