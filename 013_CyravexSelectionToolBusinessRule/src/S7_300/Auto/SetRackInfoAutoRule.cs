/*
 * Assigns a rack type to untyped racks of an S7_300 device and brings each rack's slots in line
 * through RuleHelper.SetAndChangeSlots. If any rack reports a change, the device subgraph is
 * replaced once after all racks are processed. Then only records the passed fact.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.ServiceLocation;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.S7_300.Auto
{
    /// <summary>
    /// Diese Regel legt den Typ und die Steckplätze eines Racks fest.
    /// </summary>
	public class SetRackInfoAutoRule : BaseDeviceAutoRule
	{
        public SetRackInfoAutoRule()
        {
            RuleType = "Auto";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            ISolutionGraph solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            Device device = GetDevice(deviceGraph);
            var racks = DeviceHelper.GetRacks(deviceGraph, device, false).ToList();
            // A device without racks is left alone.
            if (racks.Count < 1)
            {
                return;
            }

            bool anythingForConfChanged = false;
            foreach (Rack rack in racks)
            {
                if (string.IsNullOrEmpty(rack.RackType))
                {
                    // The count reads the same rack objects that are being assigned. With two
                    // untyped racks, the first becomes Central because no Central exists yet, and
                    // the second becomes Extension.
                    rack.RackType = racks.Count(ra => ra.RackType == "Central") < 1 ? "Central" : "Extension";
                }

                RuleHelper.SetAndChangeSlots(ProductService, solutionGraph, device, rack, out var forConfNeedsToBeChanged);
                if (forConfNeedsToBeChanged)
                {
                    anythingForConfChanged = true;
                }
            }

            // One replacement covers all racks instead of one replacement per changed rack.
            if (anythingForConfChanged)
            {
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
            }
        }

        /// <inheritdoc />
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "S7_300" == d.DeviceTypeId);
        }

        /// <inheritdoc />
        public override void Then()
        {
            base.Then();

            FactLocator.Insert(new RulePassedFact<SetRackInfoAutoRule>(), this);
        }
	}
}
