/*
 * Warns when the slot before a motor starter load group, or the base unit slot itself for a single
 * motor starter, holds a module that is neither a base unit cover nor a motor starter. Load groups
 * come from the ILoadGroupsEt200SpFact matching the device. Correct() repairs a violation by
 * moving modules and plugging a base unit cover into the freed slot. It relies on each violation
 * carrying the slot as Object. Then() runs the base logic and then inserts a RulePassedFact.
 */
using System;
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Rules.ET200_SP.Facts;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class EmptyBaseUnitBeforeMotorstarterLoadGroupRule : BaseMotorStarterRuleEt200Sp, IRuleConstraintViolationCorrection, IAcknowledgebalRule
    {
        public EmptyBaseUnitBeforeMotorstarterLoadGroupRule()
        {
            RuleType = "Warning";
        }

        /// <summary>
        /// The cover module and its accessory copy the device's IsOrder flag, so they follow the
        /// device's ordering state. The module is plugged into the slot, and the accessory is
        /// attached to that module.
        /// </summary>
        private static void AddBaseUnitCover(ISolutionGraph solutionGraph, Device device, Slot slot)
        {
            var baseUnitCover = SolutionFactory.CreateModule("6ES7133-6CV15-1AM0");
            baseUnitCover.IsOrder = device.IsOrder;

            var coverAccessory = SolutionFactory.CreateAccessory("6ES7193-6BP00-0BA0");
            coverAccessory.IsOrder = device.IsOrder;

            SlotHelper.AddArticle(solutionGraph, slot, baseUnitCover);
            solutionGraph.AddAccessory(baseUnitCover, coverAccessory);
        }

        /// <summary>
        /// An empty slot, a cover or a motor starter is accepted. Anything else is reported with
        /// the device as Parent and the slot as Object, which is the shape Correct() expects.
        /// </summary>
        private void CheckForViolation(Device device, Module module, Slot slot)
        {
            if (null == module)
            {
                return;
            }

            if (IsBaseUnitCoverModule(module.Mlfb) || IsMotorStarterModule(module.Mlfb))
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation {Parent = device, Object = slot, Rule = this, InvolvedObjects = new object[]{ module }});
        }

        /// <summary>
        /// Throws if the violation is null, its object is not a Slot, or the slot's Source is not a
        /// Rack. Returns false without touching the graph when CanMoveSlots refuses. Otherwise it
        /// moves modules and returns true.
        /// </summary>
        public bool Correct(RuleConstraintViolation violation)
        {
            if (null == violation)
            {
                throw new Exception("violation is null");
            }

            var wrongPositionedMotorStarterSlot = violation.Object as Slot;

            if (null == wrongPositionedMotorStarterSlot)
            {
                throw new Exception("object in the violation is not from the type of slot.");
            }

            // The graph is resolved globally from FactLocator rather than taken from the
            // violation.
            var deviceGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            var rack = wrongPositionedMotorStarterSlot.Source as Rack;

            if (null == rack)
            {
                throw new Exception("The rack is null.");
            }

            var device = SolutionGraph.GetParent<Device>(rack);
            var slotPositionInRack = wrongPositionedMotorStarterSlot.SlotPositionInRack;

            if (!CanMoveSlots(deviceGraph, rack, slotPositionInRack))
            {
                return false;
            }

            // ToList fixes the slot set before MoveModules changes the graph. The cover is then
            // placed in the first slot of this list.
            var preceedingSlots = GetSlotsToMove(deviceGraph, rack, slotPositionInRack).ToList();

            MoveModules(deviceGraph, preceedingSlots);

            AddBaseUnitCover(deviceGraph, device, preceedingSlots.First());

            return true;
        }

        private bool IsBaseUnitCoverModule(string mlfb)
        {
            return ProductService.IsMemberOfArticleGroup(mlfb, "BaseUnitCover");
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            // First throws if no load group fact exists for this device, so such a fact must be
            // available before this rule runs.
            var loadGroupAccessories = FactLocator.Resolve<ILoadGroupsEt200SpFact>(this).First(fac => fac.Device == device).LoadGroupsMotorStarter.ToList();

            if (!loadGroupAccessories.Any())
            {
                return;
            }

            foreach (var loadGroupAccessory in loadGroupAccessories)
            {
                var baseUnit = loadGroupAccessory.BaseUnit;

                // When the load group's base unit is itself a motor starter base unit, the base
                // unit's own slot is checked. Otherwise the slot before the load group is checked.
                if (IsBaseUnitMotorStarterBaseUnit(baseUnit.Mlfb))
                {
                    // If a sequence of motorstarter is only one motorstarter it is the base unit

                    var baseUnitSlot = GetMotorStarterBaseUnitForCorrection(deviceGraph, device, baseUnit);

                    if (null == baseUnitSlot)
                    {
                        continue;
                    }

                    var moduleOnSlot = GetModuleOnSlot(deviceGraph, baseUnitSlot);

                    if (null == moduleOnSlot)
                    {
                        continue;
                    }

                    CheckForViolation(device, moduleOnSlot, baseUnitSlot);

                }
                else
                {
                    var predecessorSlot = GetMotorStarterPredecessorSlotForCorrection(deviceGraph, device, loadGroupAccessory);

                    if (null == predecessorSlot)
                    {
                        continue;
                    }

                    var moduleOnSlot = GetModuleOnSlot(deviceGraph, predecessorSlot);

                    if (null == moduleOnSlot)
                    {
                        continue;
                    }

                    CheckForViolation(device, moduleOnSlot, predecessorSlot);
                }
            }
        }

        public override void Then()
        {
            base.Then();
            // The passed fact is inserted after the base Then() has run, and regardless of any
            // violations.
            FactLocator.Insert(new RulePassedFact<EmptyBaseUnitBeforeMotorstarterLoadGroupRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d =>
                                  {
                                      return "ET200_SP" == d.DeviceTypeId;
                                  });
        }
    }
}
