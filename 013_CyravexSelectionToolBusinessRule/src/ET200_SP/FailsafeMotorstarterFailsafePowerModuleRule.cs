/*
 * Requires a fail-safe power module ahead of fail-safe motor starters that sit on MS2 base units,
 * and inserts one as a correction. OnDeviceSelected reads the motor-starter load groups of the
 * device from an ILoadGroupsEt200SpFact. For each MS2 fail-safe starter in a group that has no
 * fail-safe power module, it finds a slot and the module on it. That slot comes from the base unit
 * when the base unit is a motor-starter base unit, and from the load group otherwise. A module
 * there that is neither the fail-safe power module nor a motor starter yields a violation whose
 * Object is that slot. Correct moves the following modules aside and plugs the power module into
 * the first moved slot.
 */
using System;
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Attribute;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Rules.ET200_SP.Facts;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    /// <summary>
    /// In the device has to be a fail-safe power module for the usage of the fail-safe motor starter without booster
    /// </summary>
    [Rule(
        RuleData.RuleGroup.RuleGroup2,
        ignorableOnce: false,
        ignorableForever: false,
        order: 1180)]
    public class FailsafeMotorstarterFailsafePowerModuleRule : BaseMotorStarterRuleEt200Sp, IRuleConstraintViolationCorrection, IAcknowledgebalRule
    {
        /// <summary>
        /// Init
        /// </summary>
        public FailsafeMotorstarterFailsafePowerModuleRule()
        {
            RuleType = "Warning";
        }

        /// <summary>
        /// Adds the module straight to the given slot with no free-slot fallback, then attaches its
        /// accessory; the MLFB must stay equal to the one IsFailsafePowerModule tests.
        /// </summary>
        private static void AddFailsafePowerModule(ISolutionGraph solutionGraph, Slot slot)
        {
            const string failsafePowerModuleMlfb = "6ES7136-6PA00-0BC0";
            const string accessoriesMlfb = "6ES7193-6BP20-0DC0";

            var module = SolutionFactory.CreateModule(failsafePowerModuleMlfb);
            var accessory = SolutionFactory.CreateAccessory(accessoriesMlfb);

            SlotHelper.AddArticle(solutionGraph, slot, module);
            solutionGraph.AddAccessory(module, accessory);
        }

        private void CheckForViolation(Device device, Module module, Slot slot)
        {
            // A null module adds nothing; otherwise a violation needs a module that is neither the
            // exact fail-safe power module nor a motor starter.
            if (module != null && !IsFailsafePowerModule(module.Mlfb) && !IsMotorStarterModule(module.Mlfb))
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Parent = device,
                    Object = slot,
                    Rule = this,
                    InvolvedObjects = new object[] {module}
                });
            }
        }

        private void CheckMotorStarterBaseUnit(ISolutionGraph deviceGraph, Device device, Article baseUnit)
        {
            // For a motor-starter base unit, the slot to inspect comes from the base unit rather
            // than from the load group.
            var motorStarterSlot = GetMotorStarterBaseUnitForCorrection(deviceGraph, device, baseUnit);
            if (null == motorStarterSlot)
            {
                return;
            }

            var predecessor = GetModuleOnSlot(deviceGraph, motorStarterSlot);
            if (null == predecessor)
            {
                return;
            }

            CheckForViolation(device, predecessor, motorStarterSlot);
        }

        private void CheckPredecessorSlot(
            ISolutionGraph deviceGraph,
            Device device,
            LoadGroupAccessory motorstarterLoadGroup)
        {
            // Used when the base unit is not a motor-starter base unit; the slot is derived from
            // the load group.
            var slot = GetMotorStarterPredecessorSlotForCorrection(deviceGraph, device, motorstarterLoadGroup);
            if (null == slot)
            {
                return;
            }

            var predecessor = GetModuleOnSlot(deviceGraph, slot);
            if (null == predecessor)
            {
                return;
            }

            CheckForViolation(device, predecessor, slot);
        }

        /// <summary>
        /// Corrects the violation
        /// </summary>
        /// <param name="violation"></param>
        /// <returns></returns>
        public bool Correct(RuleConstraintViolation violation)
        {
            if (violation == null)
            {
                throw new Exception("violation is null");
            }

            // The slot in the violation's Object is the one CheckForViolation reported.
            var slot = violation.Object as Slot;
            if (null == slot)
            {
                throw new Exception("object in the violation is not from the type of slot.");
            }

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            var rack = slot.Source as Rack;
            if (null == rack)
            {
                throw new Exception("The rack is null.");
            }
            var slotPos = slot.SlotPositionInRack;

            // When the modules from this position cannot be moved, false is returned and the graph
            // is left unchanged.
            if (!CanMoveSlots(solutionGraph, rack, slotPos)) return false;

            var toModify = GetSlotsToMove(solutionGraph, rack, slotPos).ToList();

            MoveModules(solutionGraph, toModify);

            // Add failsafe power module
            AddFailsafePowerModule(solutionGraph, toModify.First());

            return true;
        }

        private static bool IsFailsafePowerModule(string mlfb)
        {
            // Exact string match, so only this one part number counts as a fail-safe power module.
            return mlfb == "6ES7136-6PA00-0BC0";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            // First throws when no fact exists for this device, so the load-group fact must be
            // inserted before this rule runs.
            var motorstarterFacts = FactLocator.Resolve<ILoadGroupsEt200SpFact>(this)
                .First(fac => fac.Device == device);
            var loadGroupsMotorstarter = motorstarterFacts.LoadGroupsMotorStarter;

            foreach (var loadGroup in loadGroupsMotorstarter.ToList())
            {
                var modules = loadGroup.Modules.ToList();
                var failsafeMotorstarterModules = GetFailsafeMotorStarterModules(modules).ToList();
                // Groups without a fail-safe motor starter are skipped before any base-unit
                // lookup.
                if(!failsafeMotorstarterModules.Any()) continue;

                foreach (var fsModule in failsafeMotorstarterModules)
                {
                    var baseUnit = GetModuleBaseUnit(deviceGraph, fsModule);
                    // Skips starters without a base unit, with a base unit that is not MS2, or in
                    // a group that already holds a fail-safe power module.
                    if (null == baseUnit || !CheckBaseUnitType(baseUnit, "MS2") || GetFailsafePowerModules(modules).Any())
                        continue;

                    if(IsBaseUnitMotorStarterBaseUnit(baseUnit.Mlfb))
                    {
                        CheckMotorStarterBaseUnit(deviceGraph, device, baseUnit);
                    }
                    else
                    {
                        CheckPredecessorSlot(deviceGraph, device, loadGroup);
                    }
                }
            }
        }

        public override void Then()
        {
            base.Then();
            // Records a RulePassedFact typed for this rule after the base Then.
            FactLocator.Insert(new RulePassedFact<FailsafeMotorstarterFailsafePowerModuleRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Only devices whose DeviceTypeId is exactly "ET200_SP" pass the filter.
            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
