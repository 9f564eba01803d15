/*
 * Adds or removes the ET-200AL extension rack of each selected ET200_SP device, depending on
 * whether a BA-Send module is plugged. OnDeviceSelected records graph, device and extension rack
 * when no BA-Send module exists but an extension rack does. It records graph, device and null when
 * a BA-Send module exists but no extension rack does, and nothing in the other two cases. Then
 * removes the recorded rack in the first case and builds a new extension rack with placeholder
 * slots in the second. In both cases the device sub graph is then replaced through RuleHelper.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Specific.IoSystems.Sp;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto
{
    public class NotExistsEt200AlRackAutoRule : BaseDeviceAutoRule
    {
        #region Constants

        public const int MustRackCount = 2;

        public const string StandardSlotName = "?";

        private const int SlotCount = 16;

        #endregion

        #region Constructor

        public NotExistsEt200AlRackAutoRule()
        {
            RuleType = "Auto";
        }

        #endregion

        #region Private Methods

        private Rack CreateNewRack(ISolutionGraph solutionGraph, Device device)
        {
            // The new rack has no proposed order quantity and takes the device's order flag. It is
            // marked Extension, which is the RackType that OnDeviceSelected here and
            // RenameSlotByEt200AlAutoRule search for.
            Rack extension = SolutionFactory.CreateRack("ET-200AL-Rack");
            extension.ProposedOrderQuantity = 0;
            extension.IsOrder = device.IsOrder;
            extension.RackType = "Extension";

            solutionGraph.AddRack(device, extension, 0);

            var slots = new List<Slot>();
            // Each of the SlotCount slots starts with the placeholder name held in
            // StandardSlotName.
            for (int i = 0; i < SlotCount; i++)
            {
                slots.Add(SolutionFactory.CreateSlot(StandardSlotName));
            }

            solutionGraph.AddSlot(extension, slots.ToArray());
            return extension;
        }

        /// <summary>
        /// Returns false without changes when the rack already has slots. Otherwise it creates
        /// slots named by Et200SpHelper.CreateSlotNames(0, 33) and reports whether any were
        /// created.
        /// </summary>
        private bool CreateSlots(ISolutionGraph solutionGraph, Rack rack)
        {
            var recalculatedSlots = solutionGraph.GetSlots(rack).ToList();
            if (recalculatedSlots.Any())
                return false;

            return solutionGraph.CreateSlots(rack, Et200SpHelper.CreateSlotNames(0, 33)).Any();
        }

        #endregion

        #region Overrides

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            if (deviceGraph == null)
                return;

            Device device = GetDevice(deviceGraph);

            if (null == device)
                return;

            Module interfaceModule = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "BA-Send", deviceGraph, ProductService).FirstOrDefault();

            if (null == interfaceModule)
            {
                // Without a BA-Send module, an existing extension rack is recorded so that Then
                // can remove it.
                Rack extension = deviceGraph.GetRacks(device, false).FirstOrDefault(item => item.RackType == "Extension");
                if (null == extension)
                    return;

                WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device, extension }, this));
                return;
            }

            // With a BA-Send module the rule acts only when no extension rack exists. The null
            // third entry tells Then to create one.
            Rack alExtension = deviceGraph.GetRacks(device, false).FirstOrDefault(item => item.RackType == "Extension");
            if (null != alExtension)
                return;

            WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device, null }, this));
        }

        public override void Then()
        {
            base.Then();

            ISolutionGraph solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            // Each entry is an array of graph, device and either a rack or null. The third element
            // decides between removal and creation.
            foreach (object[] whenResult in GetWhenResultObjects<object[]>())
            {
                ISolutionGraph deviceGraph = whenResult[0] as ISolutionGraph;
                Device device = whenResult[1] as Device;

                if (null == deviceGraph || null == device)
                    continue;

                Rack alrack = whenResult[2] as Rack;

                if (null != alrack)
                {
                    // Removal and creation act on the global solution graph. ReplaceDeviceSubGraph
                    // is then given the device graph, the device and that global graph.
                    solutionGraph.Remove(alrack);
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                }
                else
                {
                    Rack extension = CreateNewRack(solutionGraph, device);

                    CreateSlots(solutionGraph, extension);
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                }
            }

            FactLocator.Insert(new RulePassedFact<NotExistsEt200AlRackAutoRule>(), this);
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
