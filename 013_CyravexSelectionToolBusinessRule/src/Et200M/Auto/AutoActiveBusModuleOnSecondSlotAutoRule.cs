using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Units;
using Cyravex.Rule.Fact;
using Cyravex.Rule;
using System;
using System.Linq;
using Cyravex.Collections.Generic;

namespace Cyravex.SelectionTool.Business.Rules.Et200M.Auto
{
    /// <summary>
    /// <para>Affected rule notes:</para>
    /// <ul>
    /// <li><para>
    /// <strong>RULE</strong></para>
    /// <p>
    /// When an active BusModule was plugged during automapping the first time,
    /// this rule handles further plugging of active BusModules / Accessories.
    /// </p>
    /// </li>
    /// </ul>
    /// 
    /// <para>Additional notes:</para>
    /// <para>
    /// The second module on the second slot may only be plugged,
    /// if the first slot has a busmodule, which occupies the second slot.
    /// </para>
    /// <para>
    /// Any accessory previously plugged onto the second slot will be removed.
    /// </para>
    /// </summary>
    public class AutoActiveBusModuleOnSecondSlotAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AutoActiveBusModuleOnSecondSlotAutoRule"/> class. 
        /// </summary>
        public AutoActiveBusModuleOnSecondSlotAutoRule()
        {
            RuleType = "Auto";
        }

        /// <summary>
        /// Take action if a busmodule was automaticly plugged at the given slot.
        /// </summary>
        /// <param name="solutionGraph">Solution graph.</param>
        /// <param name="slotArticle">Busmodule.</param>
        /// <param name="currentSlot">Slot to take action on.</param>
        /// <returns>True if an action was taken, false otherwise.</returns>
        private bool HandleAutoPluggedBusModule(ISolutionGraph solutionGraph, Article slotArticle, Slot currentSlot)
        {
            // Get automaticly pluggd busmodule in first slot.
            Article busModuleInFirstSlot =
                SlotHelper.GetArticles(solutionGraph, currentSlot, false, false).FirstOrDefault(a => ProductService.IsMemberOfArticleGroup(a.Mlfb, "BusModule"));
            if (null == busModuleInFirstSlot)
            {
                // No busmodule at slot.
                return false;
            }

            ValueWithUnit slotCount = ProductService.GetArticlePropertyValue(busModuleInFirstSlot.Mlfb, "SlotCount");
            if (slotCount.IsNull || !slotCount.NumberValueIsEqual(2))
            {
                // Module can't occupy 2 slots
                return false;
            }

            // When the slot's own target is the bus module, this slot holds a second half, and it
            // is kept only if the module to its left owns that accessory.
            if (currentSlot.Target as Article == busModuleInFirstSlot)
            {
                // If the busmodule was plugged directly before an Accessory,
                // check if the parent module is directly to the left
                if (false == IsParentModuleDirectlyToTheLeft(solutionGraph, busModuleInFirstSlot as Accessory, currentSlot))
                {
                    // Remove module from currentSlot
                    SlotHelper.UnplugSlot(solutionGraph, currentSlot);
                }
            }
            else
            {
                // Busmodule is located beside currentSlot
                Slot targetSlot = SlotHelper.GetSuccessorSlot(solutionGraph, currentSlot);
                // The second half is plugged only into an existing, empty successor slot; an
                // occupied neighbour leaves the module on one slot.
                if (null != targetSlot && false == SlotHelper.HasModuleOrAccessory(solutionGraph, targetSlot))
                {
                    // N-module belongs is part of currentSlot, but not plugged, plug into currentSlot
                    SlotHelper.PlugArticle(solutionGraph, targetSlot, busModuleInFirstSlot);
                }
            }

            // Returns true whenever a two-slot bus module was found, even if nothing was plugged
            // or unplugged, which still triggers the subgraph replacement.
            return true;
        }

        /// <summary>
        /// Check if the given slotArticle is PluggedByUser and represents a
        /// PluggableBusModule.
        /// </summary>
        /// <param name="slotArticle">Article to check.</param>
        /// <returns>True if slotArticle is a PluggableBusModule which was plugged by user, otherwise false.</returns>
        private bool IsUserPluggedBusModule(Article slotArticle)
        {
            return slotArticle is Accessory
                   && ProductService.IsMemberOfArticleGroup(slotArticle.Mlfb, "BusModule")
                   && ProductService.IsMemberOfArticleGroup(slotArticle.Mlfb, "PluggableAccessory") 
                   && RuleHelper.IsPluggedByUser(slotArticle);
        }

        /// <summary>
        /// Check if the parent module is located at the slot directly left
        /// to accessorySlot.
        /// </summary>
        /// <param name="solutionGraph">solution graph.</param>
        /// <param name="accessory">accessory to check.</param>
        /// <param name="accessorySlot">slot to check.</param>
        /// <returns>True if the parent module is located at the slot directly left
        /// to accessorySlot, otherwise false.</returns>
        private static bool IsParentModuleDirectlyToTheLeft(ISolutionGraph solutionGraph, Accessory accessory, Slot accessorySlot)
        {
            // The predecessor is the slot directly to the left; the leftmost slot has none, and
            // its half is then treated as misplaced.
            Slot predecessorSlot = SlotHelper.GetPredecessorSlot(solutionGraph, accessorySlot, true);

            if (null == predecessorSlot)
            {
                // No slot before this one exists.
                return false;
            }

            // Only a Module can own the accessory; an accessory or empty slot to the left means
            // the half does not belong there.
            Module parentModule = SlotHelper.GetMasterArticle(solutionGraph, predecessorSlot) as Module;

            if (null == parentModule)
            {
                // No busmodule as parent module.
                return false;
            }

            // Check if accessory is queried to be plugged right of the module.
            return ModuleHelper.GetAccessories(solutionGraph, parentModule).Contains(accessory);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            WhenResults.Add(new RuleConstraint(new object[] { deviceGraph, device }, this));
        }

        /// <summary>
        /// Searches for the removed second half of a busmodule, and plugs it again.
        /// </summary>
        /// <param name="deviceGraph">graph for the device.</param>
        /// <param name="device">device to modify.</param>
        /// <param name="solutionGraph">graph for the entire solution.</param>
        /// <returns>True on success, false otherwise.</returns>
        private bool PlugActiveBusModuleInFreeRightSlot(ISolutionGraph deviceGraph, Device device, ISolutionGraph solutionGraph)
        {
            bool ret = false;
            Rack rack = DeviceHelper.GetRacks(deviceGraph, device, false).FirstOrDefault();

            if (null == rack)
            {
                return ret;
            }

            // Slots are walked left to right, so a half plugged in one pass is seen as the next
            // slot's target when that slot is reached.
            foreach (Slot slot in RackHelper.GetSlots(deviceGraph, rack).OrderBy(s => s.SlotPositionInRack))
            {
                Article article = SlotHelper.GetMasterArticle(solutionGraph, slot);
                if (null == article)
                {
                    continue;
                }

                // Only bus modules not plugged by the user are handled here; user-plugged ones
                // belong to UserPluggedActiveBusModuleOnSecondSlotAutoRule.
                if (false == IsUserPluggedBusModule(article))
                {
                    // Check if there is already a manual plugged busmodule for the given slot.
                    ret |= HandleAutoPluggedBusModule(solutionGraph, article, slot);
                }
            }

            return ret;
        }

        /// <summary>
        /// Commit actions.
        /// </summary>
        public override void Then()
        {
            base.Then();

            bool deviceModified = false;
            ISolutionGraph solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (null == solutionGraph)
            {
                // Without the global solution graph nothing can be changed, so the rule fails
                // loudly instead of passing.
                throw new NullReferenceException("solutionGraph");
            }

            foreach (object[] whenResult in GetWhenResultObjects<object[]>())
            {
                if (2 != whenResult.Length)
                {
                    continue;
                }

                ISolutionGraph deviceGraph = (whenResult[0] as ISolutionGraph);
                Device device = whenResult[1] as Device;
                if (null == deviceGraph || null == device)
                {
                    continue;
                }

                // Only devices whose property equals the string "True" have an active backplane
                // bus to fix up.
                if((device.Properties.GetKeyValue("ActiveBackplaneBus") as string) == true.ToString())
                {
                    // Check each module in the first rack of the device if it has a busmodule,
                    // which occupies 2 slots
                    deviceModified |= PlugActiveBusModuleInFreeRightSlot(deviceGraph, device, solutionGraph);
                }
                // deviceModified carries over between devices, so after the first change every
                // later device's subgraph is replaced too.
                if (deviceModified)
                {
                    // Replace the subgraph.
                    RuleHelper.ReplaceDeviceSubGraph(
                        deviceGraph, device, this,
                        solutionGraph, FactLocator);
                }
            }

            // Inserted regardless of changes so dependent rules are released.
            FactLocator.Insert(new RulePassedFact<AutoActiveBusModuleOnSecondSlotAutoRule>(), this);
        }

        /// <summary>
        /// Perform checks.
        /// </summary>
        /// <returns>True if rule is applicable, otherwise false.</returns>
        public override bool When()
        {
            // Check if automapping research has already been applied.
            if (!base.When())
            {
                return false;
            }

            // This rule runs only after ActiveBackplaneBusModulesAutoRule has passed, since it
            // repairs modules that rule plugged.
            if(false == FactLocator.Resolve<IRulePassedFact<ActiveBackplaneBusModulesAutoRule>>(this).Any())
            {
                return false;
            }

            return IterateDevices(d => "ET200_M" == d.DeviceTypeId);
        }
    }
}
