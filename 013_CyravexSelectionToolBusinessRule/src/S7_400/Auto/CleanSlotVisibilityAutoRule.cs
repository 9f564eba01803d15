using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S7_400.Auto
{
    /// <summary>
    /// Regel stellt sicher, dass nach dem Plugen der Module die Sichtbarkeit auf den alten zurückgestellt wird.
    /// </summary>
    /// <remarks>
    /// Die Sichtbarkeit müssen wir temporär außer Kraft setzen, da sonst Module wie IM360 ('pluggen beschränkt') nicht ohne eine Regel gepluggt werden können.
    /// Das Rack ist anfänglich nicht unsichtbar, sobald jedoch ein pluggen beschränktes Modul (im falschen Slot) in das Rack gesteckt wird,
    /// wird das Rack unsichtbar. Dieser Slot muss also aufgrund einer Regel wieder sichtbar gemacht werden. Sobald das Modul im richtigen Slot
    /// steckt, kann der Slot wieder unsichtbar gemacht werden.
    /// </remarks>
    public class CleanSlotVisibilityAutoRule : BaseDeviceAutoRule
    {
        public CleanSlotVisibilityAutoRule()
        {
            RuleType = "Auto";
        }

        /// <summary>
        /// Only hidden slots whose target is a rack are collected. Slots of every rack in the
        /// device are searched, and a device that cannot be resolved is skipped.
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }
            IEnumerable<Slot> slots = DeviceHelper.GetRacks(deviceGraph, device, false).SelectMany(rack => 
                RackHelper.GetSlots(deviceGraph, rack));
            foreach (var slot in slots)
            {
                if (!slot.Visible && slot.Target is Rack)
                {
                    WhenResults.Add(new RuleConstraint(slot, this));
                }
            }
        }

        /// <summary>
        /// Every collected slot is made visible again, so that a module whose plugging is
        /// restricted can be plugged through a rule. ToList takes a snapshot before the visibility
        /// changes.
        /// </summary>
        public override void Then()
        {
            base.Then();

            foreach (var slot in GetWhenResultObjects<Slot>().ToList())
            {
                slot.Visible = true;
            }

            // The passed fact is inserted even when no slot was collected.
            FactLocator.Insert(new RulePassedFact<CleanSlotVisibilityAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            
            return IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }
    }
}
