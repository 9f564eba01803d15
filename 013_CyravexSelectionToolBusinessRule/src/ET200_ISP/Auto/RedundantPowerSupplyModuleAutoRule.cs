/*
 * Keeps the "00" power-supply slots of each ET200_ISP device's first rack in line with the
 * device's RedundantPowerSupply property. When fires only if a rack-exists fact is present. Then
 * first gives the module in the lowest "00" slot its standard terminal accessory. It then either
 * builds up the redundant supply or removes the extra slot, depending on the property. Slots are
 * read from the device graph, while modules, accessories and slots are changed in the global
 * solution graph. Any change makes the rule replace the device subgraph.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.Graph;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP.Auto
{
    public class RedundantPowerSupplyModuleAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// Slots with this name count as power-supply slots, and CreateSlot gives new slots the
        /// same name so GetPowerSupplySlots finds them.
        /// </summary>
        private const string PsSlotName = "00";

        public RedundantPowerSupplyModuleAutoRule()
        {
            RuleType = "Auto";
        }

        /// <summary>
        /// With one PS slot it inserts a second slot. With two slots and one plugged supply, if the
        /// first slot is empty, it removes the module in the slot after it. With two supplies, it
        /// adds the redundant terminal accessory to the last one unless an accessory with that Mlfb
        /// is already attached. Returns true only when it changed the graph.
        /// </summary>
        private bool AddRedundantPowerSupplyModule(ISolutionGraph solutionGraph, ISolutionGraph deviceGraph, Device device)
        {
            var result = false;
            var powerSupplySlots = GetPowerSupplySlots(solutionGraph, deviceGraph, device);
            if (powerSupplySlots.Count() == 1)
            {
                CreateSlot(powerSupplySlots.FirstOrDefault(), solutionGraph);
                result = true;
            }
            else if (powerSupplySlots.Count() == 2)
            {
                var pluggedPowerSupplies = GetPluggedPowerSupplies(deviceGraph, device).ToList();
                if (pluggedPowerSupplies.Count == 1)
                {
                    // Acts only when the first "00" slot holds no module; the module in the next
                    // slot is then removed along with its first accessory.
                    if (null == SlotHelper.GetModule(solutionGraph, powerSupplySlots.FirstOrDefault()))
                    {
                        var successorSlot = SlotHelper.GetSuccessorSlot(solutionGraph, powerSupplySlots.FirstOrDefault());
                        RemoveModuleAndAccessory(solutionGraph, SlotHelper.GetModule(solutionGraph, successorSlot));
                        result = true;
                    }
                }
                else if (pluggedPowerSupplies.Count == 2)
                {
                    var ps = pluggedPowerSupplies.LastOrDefault();
                    var accessory = GetRedundantTerminalModule(ps);
                    if (ArticleHelper.GetArticles<Accessory>(solutionGraph, ps, false).All(a => a.Mlfb != accessory.Mlfb))
                    {
                        // The marker property tags accessories this rule added.
                        accessory.Properties.Add("CreatedByAutoRule", bool.TrueString);
                        ArticleHelper.AddAccessory(solutionGraph, ps, accessory);
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Inserts the new slot directly after the given one: a PS slot at position 0 yields a new
        /// "00" slot at position 1.
        /// </summary>
        private void CreateSlot(Slot psSlot, ISolutionGraph solutionGraph)
        {
            var rack = SlotHelper.GetRack(solutionGraph, psSlot);
            var slot = new Slot { Name = PsSlotName };
            RackHelper.InsertSlot(solutionGraph, rack, psSlot.SlotPositionInRack + 1, slot, false);
        }

        /// <summary>
        /// Touches only the module in the lowest-positioned "00" slot. Returns false without
        /// changes when that slot or module is missing, or when an accessory with the standard Mlfb
        /// is already attached, so repeated runs add no duplicates.
        /// </summary>
        private static bool FixFirstSlotAccessory(ISolutionGraph solutionGraph, ISolutionGraph deviceGraph, Device device)
        {
            var powerSupplySlot = GetPowerSupplySlots(solutionGraph, deviceGraph, device).FirstOrDefault();
            if (null == powerSupplySlot)
            {
                return false;
            }

            var module = SlotHelper.GetModule(solutionGraph, powerSupplySlot);
            if (null == module)
            {
                return false;
            }

            var accessory = GetStandardTerminalModule();
            if (ModuleHelper.GetAccessories(solutionGraph, module).Any(a => a.Mlfb == accessory.Mlfb))
            {
                return false;
            }

            accessory.Properties.Add("CreatedByAutoRule", bool.TrueString);
            ArticleHelper.AddAccessory(solutionGraph, module, accessory);

            return true;
        }

        private IEnumerable<Module> GetPluggedPowerSupplies(ISolutionGraph deviceGraph, Device device)
        {
            var articleGroups = new List<string> { "PowerSupply" };
            return SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, articleGroups, deviceGraph, ProductService, false);
        }

        /// <summary>
        /// Takes the device's first rack from the solution graph and reads its "00" slots from the
        /// device graph, sorted by position, so First is the lowest and Last the highest. The
        /// OrderBy result is deferred, so each Count() call enumerates it again.
        /// </summary>
        private static IOrderedEnumerable<Slot> GetPowerSupplySlots(ISolutionGraph solutionGraph, ISolutionGraph deviceGraph, Device device)
        {
            var rack = DeviceHelper.GetRacks(solutionGraph, device, false).FirstOrDefault();

            return RackHelper.GetSlots(deviceGraph, rack, s => s.Name == PsSlotName)
                .OrderBy(ps => ps.SlotPositionInRack);
        }

        private static Accessory GetRedundantTerminalModule(Module powerSupplyModule)
        {
            return SolutionFactory.CreateAccessory("6ES7193-7DB20-0AA0");
        }

        private static Accessory GetStandardTerminalModule()
        {
            return SolutionFactory.CreateAccessory("6ES7193-7DA20-0AA0");
        }

        /// <summary>
        /// Stores the device graph as a result object, which Then reads back as ISolutionGraph.
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraintViolation {Object = deviceGraph, Rule = this});
        }

        /// <summary>
        /// Removes only the module's first accessory, then the module itself; a null module is left
        /// alone.
        /// </summary>
        private static void RemoveModuleAndAccessory(ISolutionGraph solutionGraph, Module ps)
        {
            var accessory = ModuleHelper.GetAccessories(solutionGraph, ps).FirstOrDefault();
            if (null != accessory)
            {
                solutionGraph.Remove(accessory);
            }

            if (null == ps)
            {
                return;
            }

            solutionGraph.Remove(ps);
        }

        /// <summary>
        /// Fewer than two "00" slots means there is nothing to undo. Otherwise the highest slot is
        /// emptied of its module and first accessory and then deleted from its rack, which keeps
        /// the first PS slot.
        /// </summary>
        private static bool RemoveRedundantPowerSupplyModule(ISolutionGraph solutionGraph, ISolutionGraph deviceGraph, Device device)
        {
            var powerSupplySlots = GetPowerSupplySlots(solutionGraph, deviceGraph, device);
            if (powerSupplySlots.Count() < 2)
            {
                return false;
            }

            var powerSupplySlot = powerSupplySlots.Last();
            var ps = SlotHelper.GetModule(solutionGraph, powerSupplySlot);
            if (null != ps)
            {
                RemoveModuleAndAccessory(solutionGraph, ps);
            }

            var rack = SlotHelper.GetRack(solutionGraph, powerSupplySlot);
            RackHelper.RemoveSlot(solutionGraph, rack, powerSupplySlot.SlotPositionInRack);

            return true;
        }

        public override void Then()
        {
            base.Then();

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            var deviceGraphs = GetWhenResultObjects<ISolutionGraph>();

            foreach (var deviceGraph in deviceGraphs)
            {
                var device = GetDevice(deviceGraph);
                if (null == device)
                {
                    // Each result graph must resolve to a device; otherwise the rule aborts with a
                    // RuleException.
                    throw new RuleException(this, "missing device");
                }

                // Runs before and regardless of the redundancy branch, so the first supply gets
                // its standard terminal accessory in both cases.
                var fixedFirstPowerSupplyTerminalModule = FixFirstSlotAccessory(solutionGraph, deviceGraph, device);
                var addedRedundantPowerSupplyModule = false;
                var removedRedundantPowerSupplyModule = false;

                var obj = device.GetProperty("RedundantPowerSupply");
                // Compares the property as text with bool.TrueString ("True"). Only that exact
                // string enables redundancy; null or any other value leads to removal.
                if (obj != null && obj.ToString() == bool.TrueString)
                {
                    addedRedundantPowerSupplyModule = AddRedundantPowerSupplyModule(solutionGraph, deviceGraph, device);
                }
                else
                {
                    // no redundant power supply
                    removedRedundantPowerSupplyModule = RemoveRedundantPowerSupplyModule(solutionGraph, deviceGraph, device);
                }

                // The subgraph is rebuilt only when at least one of the three steps reported a
                // change.
                if (fixedFirstPowerSupplyTerminalModule
                    | addedRedundantPowerSupplyModule
                    | removedRedundantPowerSupplyModule)
                {
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                }
            }

            // The passed fact is inserted once, after all devices are handled, even if nothing
            // changed.
            FactLocator.Insert(new RulePassedFact<RedundantPowerSupplyModuleAutoRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Without any IRackExistsFact the rule does not fire, since every step works on the
            // device's rack.
            var rackExists = FactLocator.Resolve<IRackExistsFact>(this).Any();
            if (!rackExists)
            {
                return false;
            }

            // Only devices whose DeviceTypeId is "ET200_ISP" are considered, and the result of
            // IterateDevices is returned as When's result.
            return IterateDevices(d => "ET200_ISP" == d.DeviceTypeId);
        }
    }
}
