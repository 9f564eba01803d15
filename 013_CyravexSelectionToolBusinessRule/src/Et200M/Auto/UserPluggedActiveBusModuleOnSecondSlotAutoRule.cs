using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Units;
using Cyravex.Rule.Fact;
using Cyravex.Rule;
using System;
using System.Linq;
using System.Collections.Generic;
using Cyravex.Collections.Generic;


namespace Cyravex.SelectionTool.Business.Rules.Et200M.Auto
{
    /// <summary>
    /// <para>Affected rule notes:</para>
    /// <ul>
    /// <li><para>
    /// <strong>RULE</strong></para>
    /// <p>
    /// Matches if a User plugs an active BusModule onto the second slot.
    /// </p>
    /// </li>
    /// </ul>
    /// 
    /// <para>Additional notes:</para>
    /// <para>
    /// One the second slot, no module or accessory may already be plugged.
    /// </para>
    /// <para>
    /// The PluggableBusModule has to occupy the first half of the BusModule,
    /// thus no PluggableAccessory may already be plugged onto the first slot of the BusModule.
    /// </para>
    /// </summary>
    public class UserPluggedActiveBusModuleOnSecondSlotAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserPluggedActiveBusModuleOnSecondSlotAutoRule"/> class. 
        /// </summary>
        public UserPluggedActiveBusModuleOnSecondSlotAutoRule()
        {
            RuleType = "Auto";
        }

        /// <summary>
        /// Perform actions when a busmodule was plugged by user.
        /// </summary>
        /// <param name="solutionGraph">solution graph.</param>
        /// <param name="slotArticle">busmodule to check.</param>
        /// <param name="slot">current slot.</param>
        /// <returns>True if busmodule was handled, other false.</returns>
        private bool HandleBusModulePluggedByUser(ISolutionGraph solutionGraph, Accessory slotArticle, Slot slot)
        {
            // Only accessories that are both BusModule and PluggableAccessory qualify; anything
            // else is left to other rules.
            if ((null == slotArticle) ||
                 !ProductService.IsMemberOfArticleGroup(slotArticle.Mlfb, "BusModule") ||
                 !ProductService.IsMemberOfArticleGroup(slotArticle.Mlfb, "PluggableAccessory"))
            {
                return false;
            }

            ValueWithUnit slotCount = ProductService.GetArticlePropertyValue(slotArticle.Mlfb, "SlotCount");

            // Only modules spanning exactly two slots get a second half; a missing SlotCount is
            // treated like any other count.
            if (slotCount.IsNull || !slotCount.NumberValueIsEqual(2))
            {
                return false;
            }

            Slot secondSlot = SlotHelper.GetSuccessorSlot(solutionGraph, slot);

            // The neighbour must exist and be empty; an occupied neighbour is never overwritten,
            // so the module then stays on one slot.
            if (null == secondSlot || SlotHelper.HasModuleOrAccessory(solutionGraph, secondSlot))
            {
                return false;
            }

            if (false == IsSlotOnLeftBusModuleHalf(solutionGraph, slot, slotArticle))
            {
                return false;
            }

            // Plugging the same accessory onto the successor slot is what makes it take both
            // slots.
            SlotHelper.PlugArticle(solutionGraph, secondSlot, slotArticle);
            return true;
        }

        /// <summary>
        /// Cheks if the given slot is plugged on the left busmodule half.
        /// If there is more than one busmodule, they are checked in order
        /// by x coordinate so that the first busmodule is considered as the leftmost.
        /// </summary>
        /// <param name="solutionGraph">solution graph.</param>
        /// <param name="slot">slot to check.</param>
        /// <param name="slotArticle">busmodule to check.</param>
        /// <returns>True if the slot is plugged on the lef half of its busmodule, otherwise false</returns>
        private static bool IsSlotOnLeftBusModuleHalf(ISolutionGraph solutionGraph, Slot slot, Accessory slotArticle)
        {
            List<Slot> slots = ArticleHelper.GetSlots(solutionGraph, slotArticle).ToList();
            // The module counts as the left half only while it is plugged on exactly one slot;
            // once its second half has been plugged it sits on two slots and this returns false,
            // so a module is never doubled a third time.
            return 1 == slots.Count() && slot == slots.First();
        }

        /// <summary>
        /// Checks if the given slotArticle is PluggedByUser and represents a
        /// PluggableBusModule.
        /// </summary>
        /// <param name="slotArticle">Article to check.</param>
        /// <returns>True if slotArticle is a PluggableBusModule which wasn't plugged by automapping, otherwise false.</returns>
        private bool IsUserPluggedBusModule(Article slotArticle)
        {
            return slotArticle is Accessory
                   && ProductService.IsMemberOfArticleGroup(slotArticle.Mlfb, "BusModule")
                   && ProductService.IsMemberOfArticleGroup(slotArticle.Mlfb, "PluggableAccessory")
                   && RuleHelper.IsPluggedByUser(slotArticle);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            WhenResults.Add(new RuleConstraint(new object[] {deviceGraph, device}, this));
        }

        /// <summary>
        /// Plugs the busmodule into the second slot of the first free busmodule.
        /// </summary>
        /// <param name="deviceGraph">graph for the device.</param>
        /// <param name="device">device to modify.</param>
        /// <param name="solutionGraph">graph for the entire solution.</param>
        /// <returns>True if a busmodule was plugged, false otherwise.</returns>
        private bool PlugActiveBusModuleInFreeRightSlot(ISolutionGraph deviceGraph, Device device, ISolutionGraph solutionGraph)
        {
            bool ret = false;
            // Only the first rack is examined; further racks of the device stay untouched.
            Rack rack = DeviceHelper.GetRacks(deviceGraph, device, false).FirstOrDefault();

            if (null == rack)
            {
                return ret;
            }

            // Slots are walked left to right so each module's successor is checked in rack order.
            foreach (Slot slot in RackHelper.GetSlots(deviceGraph, rack).OrderBy(s => s.SlotPositionInRack))
            {
                Article article = SlotHelper.GetMasterArticle(solutionGraph, slot);
                if (null == article)
                {
                    continue;
                }

                // Automatically plugged bus modules are skipped here and left to
                // AutoActiveBusModuleOnSecondSlotAutoRule.
                if (IsUserPluggedBusModule(article))
                {
                    // Check if there is already a manual plugged busmodule for the given slot.
                    ret |= HandleBusModulePluggedByUser(solutionGraph, article as Accessory, slot);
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
                // Without the global solution graph no slot can be read or changed, so the rule
                // fails loudly instead of passing.
                throw new NullReferenceException("solutionGraph");
            }

            foreach (object[] whenResult in GetWhenResultObjects<object[]>())
            {
                // Only constraints built in OnDeviceSelected, holding a graph and a device, are
                // processed.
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

                // The property is compared as the string "True"; a missing or non-string value
                // counts as no active backplane bus.
                if((device.Properties.GetKeyValue("ActiveBackplaneBus") as string) == true.ToString())
                {
                    // Check each module in the first rack if it has a correct plugged busmodule.
                    deviceModified |= PlugActiveBusModuleInFreeRightSlot(deviceGraph, device, solutionGraph);
                }

                // deviceModified is never reset inside the loop, so once one device changed, every
                // later device's subgraph is replaced as well.
                if (deviceModified)
                {
                    // Replace the subgraph.
                    RuleHelper.ReplaceDeviceSubGraph(
                        deviceGraph, device, this,
                        solutionGraph, FactLocator);
                }
            }

            // The passed fact is inserted even when nothing changed, so rules waiting on this one
            // can proceed.
            FactLocator.Insert(new RulePassedFact<UserPluggedActiveBusModuleOnSecondSlotAutoRule>(), this);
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

            // Only ET200_M devices are considered.
            return IterateDevices(d => "ET200_M" == d.DeviceTypeId);
        }
    }
}
