/*
 * Numbers the slots of the ET-200AL extension rack of each selected ET200_SP device consecutively,
 * starting from a value chosen by the interface module's protocol. OnDeviceSelected requires a
 * non-extension main rack, an extension rack and exactly one Interfacemodule module. If that
 * module's article groups include Profibus the start is 34; otherwise, if they include Profinet,
 * it is 66. It then records graph, device, start value and the extension rack's slots. Then
 * renames the slots in the recorded order and replaces the device sub graph only when at least one
 * name changed.
 */
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto
{
    public class RenameSlotByEt200AlAutoRule : BaseDeviceAutoRule
    {
        #region Constants
        private const int ProfibusAlFirstSlotName = 34;

        private const int ProfinetAlFirstSlotName = 66;

        #endregion

        #region Overrides

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            if (deviceGraph == null)
                return;

            Device device = GetDevice(deviceGraph);
            if (null == device)
                return;

            List<Rack> racks = deviceGraph.GetRacks(device, false).ToList();

            Rack mainRack = racks.FirstOrDefault(rack => rack.RackType != "Extension");
            if (null == mainRack)
                return;

            Rack alextension = racks.FirstOrDefault(rack => rack.RackType == "Extension");
            if (null == alextension)
                return;

            // If the helper's result is not a List<Module>, the as cast yields null and the device
            // is skipped, just as when there is not exactly one interface module.
            var modules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", deviceGraph, ProductService) as List<Module>;
            if (null == modules || modules.Count != 1)
                return;

            Module module = modules.FirstOrDefault();
            if (null == module)
                return;

            var articleGroupNames = ProductService.GetArticleGroupNames(module.Mlfb).ToList();

            // Profibus is checked first, so a module in both groups starts at 34. A module in
            // neither group records nothing.
            if (articleGroupNames.Contains("Profibus"))
            {
                WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device, ProfibusAlFirstSlotName, deviceGraph.GetSlots(alextension).ToList() }, this));
                return;
            }

            if (articleGroupNames.Contains("Profinet"))
            {
                WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device, ProfinetAlFirstSlotName, deviceGraph.GetSlots(alextension).ToList() }, this));
            }

        }

        public override void Then()
        {
            base.Then();

            ISolutionGraph solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            foreach (var whenResult in GetWhenResultObjects<object[]>())
            {
                // Entries other than the four-element array built in OnDeviceSelected are ignored.
                if (whenResult.Length != 4)
                    continue;

                ISolutionGraph deviceGraph = whenResult[0] as ISolutionGraph;
                Device device = whenResult[1] as Device;
                int slotIndex = Convert.ToInt32(whenResult[2]);
                IList<Slot> slots = whenResult[3] as IList<Slot>;

                if (null == deviceGraph || null == device || null == slots)
                    continue;

                bool changed = false;
                // Decrementing first lets each loop pass increment before naming. With start 34
                // and three slots, the names become 34, 35 and 36.
                slotIndex -= 1;
                foreach (var newSlot in slots)
                {
                    slotIndex += 1;

                    // The invariant culture keeps the number format independent of the current
                    // culture.
                    string newName = slotIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);

                    if (newSlot.Name == newName)
                        continue;

                    changed = true;
                    newSlot.Name = newName;
                }

                // When every name already matched, the sub graph is not replaced for this device.
                if (!changed)
                    continue;

                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
            }

            FactLocator.Insert(new RulePassedFact<RenameSlotByEt200AlAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
                return false;

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
        #endregion
    }
}
