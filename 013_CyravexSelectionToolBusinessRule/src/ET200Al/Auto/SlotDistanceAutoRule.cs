/*
 * OnDeviceSelected picks the Extension racks whose SlotDistance is not the ET200_SP default. It
 * records the graph and device as a tuple, with those racks as the involved objects. Devices whose
 * extension racks all match, or that have no extension racks, record nothing. Then writes the
 * default into each recorded rack and replaces each recorded device's subgraph once, after all of
 * that device's racks are set.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ET200Al.Auto
{
    /// <summary>
    /// Auto rule that sets the "SlotDistance" property of every "Extension" rack of an ET200_AL
    /// device to the slot distance the ET200_SP family uses for its extension racks.
    /// </summary>
    public class SlotDistanceAutoRule : BaseDeviceAutoRule
    {
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            // A missing, unparsable or differing value marks the rack for the reset.
            var racks = deviceGraph.GetRacks(device).Where(rack => "Extension" == rack.RackType).Where(rack =>
            {
                // The parsed number is used only in the comparison below.
                double slotDistance;
                var value = rack.GetProperty("SlotDistance");
                // The value is parsed from its string form, so a number and a numeric string are
                // treated alike. Because double.Epsilon is the smallest positive double, in effect
                // only an exactly equal value counts as matching.
                return null == value || !double.TryParse(value.ToString(), out slotDistance)
                       || Math.Abs(slotDistance - ET200_SP.Auto.SlotDistanceAutoRule.DefaultSlotDistance) > double.Epsilon;
            }).ToList();

            if (racks.Any())
            {
                // The racks are stored as plain objects, and Then recovers them with OfType<Rack>.
                WhenResults.Add(new RuleConstraint(new Tuple<ISolutionGraph, Device>(deviceGraph, device), this) { InvolvedObjects = racks.ToArray<object>() });
            }
        }

        public override void Then()
        {
            base.Then();

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            // Results that hold no tuple are skipped, and the list copy keeps the loop over a
            // fixed set.
            foreach (var result in WhenResults.Where(r => r.Object is Tuple<ISolutionGraph, Device>).ToList())
            {
                var tuple = (Tuple<ISolutionGraph, Device>)result.Object;
                foreach (var rack in result.InvolvedObjects.OfType<Rack>())
                {
                    rack.SetProperty("SlotDistance", ET200_SP.Auto.SlotDistanceAutoRule.DefaultSlotDistance, true);
                }

                // Every recorded device had at least one rack to reset, so each one is rebuilt.
                RuleHelper.ReplaceDeviceSubGraph(tuple.Item1, tuple.Item2, this, solutionGraph, FactLocator);
            }

            FactLocator.Insert(new RulePassedFact<SlotDistanceAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_AL" == d.DeviceTypeId);
        }
    }
}
