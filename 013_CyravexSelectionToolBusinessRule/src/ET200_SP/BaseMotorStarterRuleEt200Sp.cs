/*
 * Shared helpers for ET200_SP rules that deal with motor starters. They sort modules into article
 * groups through ProductService, find a module's base unit accessory and read its BuType property,
 * and find or shift slots in a rack. The module filters return lazy LINQ sequences, so
 * ProductService is queried again each time a result is enumerated. The slot helpers fit together:
 * CanMoveSlots says whether a free slot exists at or after an insert position, GetSlotsToMove
 * lists the occupied slots after that position in ascending order, and MoveModules shifts that
 * list one slot to the right.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class BaseMotorStarterRuleEt200Sp : BaseDeviceRuleEt200Sp
    {
        /// <summary>
        /// True when at least one slot at insertSlotPosition or further right has no module, which
        /// leaves room to push the modules after the insert point to the right. The position
        /// comparison is inclusive, so an empty slot exactly at insertSlotPosition also counts.
        /// </summary>
        protected bool CanMoveSlots(ISolutionGraph deviceGraph, Rack rack, int insertSlotPosition)
        {
            return deviceGraph.GetSlots(rack).Where(slot => slot.SlotPositionInRack >= insertSlotPosition && null == deviceGraph.GetModule(slot)).OrderBy(slot => slot.SlotPositionInRack).Count() >= 1;
        }

        /// <summary>
        /// Compares the base unit's BuType property with baseUnitType as an exact, case-sensitive
        /// string match.
        /// </summary>
        protected bool CheckBaseUnitType(Article baseUnit, string baseUnitType)
        {
            var unitTypeValue = ProductService.GetArticlePropertyValue(baseUnit.Mlfb, "BuType");

            // An article without a BuType value never matches any type, so this returns false
            // instead of converting a missing value to a string.
            if (unitTypeValue.IsNull)
            {
                return false;
            }
            return unitTypeValue.AsString() == baseUnitType;
        }

        [SuppressMessage("ReSharper", "ParameterTypeCanBeEnumerable.Local")]
        protected IEnumerable<Module> GetFailsafeMotorStarterModules(IEnumerable<Module> modules)
        {
            // A module must be in both the MotorStarter and the Failsafe article groups. Being in
            // only one of them is not enough.
            return modules.Where(m =>
                ProductService.IsMemberOfArticleGroup(m.Mlfb, "MotorStarter")
                && ProductService.IsMemberOfArticleGroup(m.Mlfb, "Failsafe")
            );
        }

        [SuppressMessage("ReSharper", "ParameterTypeCanBeEnumerable.Local")]
        protected IEnumerable<Module> GetFailsafeMotorStartersWithBuTypeMs5(ISolutionGraph deviceGraph, IEnumerable<Module> failsafeMotorStarterModules)
        {
            // Keeps only the failsafe motor starters whose first BaseUnit accessory has BuType
            // MS5. A motor starter without a base unit is dropped.
            return failsafeMotorStarterModules
                .Where(failsafeMotorStarterModule => HasMotorStarterBaseUnitTypeMs5(deviceGraph, failsafeMotorStarterModule));
        }

        [SuppressMessage("ReSharper", "ParameterTypeCanBeEnumerable.Local")]
        protected IEnumerable<Module> GetFailsafeMotorStartersWithBuTypeMs6(ISolutionGraph deviceGraph, IEnumerable<Module> failsafeMotorStarterModules)
        {
            // Works the same way as the MS5 filter, but matches BuType MS6.
            return failsafeMotorStarterModules
                .Where(failsafeMotorStarterModule => HasMotorStarterBaseUnitTypeMs6(deviceGraph, failsafeMotorStarterModule));
        }

        [SuppressMessage("ReSharper", "ParameterTypeCanBeEnumerable.Local")]
        protected IEnumerable<Module> GetFailsafePowerModules(IEnumerable<Module> modules)
        {
            // A module must be in both the Powermodule and the Failsafe article groups.
            return modules.Where(m =>
                ProductService.IsMemberOfArticleGroup(m.Mlfb, "Powermodule")
                && ProductService.IsMemberOfArticleGroup(m.Mlfb, "Failsafe")
            );
        }

        /// <summary>
        /// Returns the first accessory of the module in the BaseUnit article group, or null if
        /// there is none. The private HasMotorStarterBaseUnitType checks below repeat this same
        /// lookup.
        /// </summary>
        protected Article GetModuleBaseUnit(ISolutionGraph deviceGraph, Module module)
        {
            return ModuleHelper.GetAccessories(deviceGraph, module)
                .ToList()
                .FirstOrDefault(acc => ProductService.IsMemberOfArticleGroup(acc.Mlfb, "BaseUnit"));
        }
        protected Module GetModuleOnSlot(ISolutionGraph deviceGraph, Slot slot)
        {
            return SlotHelper.GetModule(deviceGraph, slot);
        }

        /// <summary>
        /// Finds the slot that holds the base unit article and returns the slot before it in the
        /// graph.
        /// </summary>
        protected Slot GetMotorStarterBaseUnitForCorrection(ISolutionGraph deviceGraph, Device device, Article baseUnit)
        {
            var moduleSlot = ArticleHelper.GetSlot(deviceGraph, baseUnit);
            return GetSlotForCorrection(deviceGraph, moduleSlot);
        }

        protected Slot GetMotorStarterPredecessorSlotForCorrection(ISolutionGraph deviceGraph, Device device, LoadGroupAccessory motorstarterLoadGroup)
        {
            // Only the first MotorStarter article of the load group is used. Any further motor
            // starters in the group are ignored.
            var motorstarter = SolutionProductHelper.GetArticlesByArticleGroup(ProductService, motorstarterLoadGroup.Modules, "MotorStarter").FirstOrDefault();

            // Null here, and null when the motor starter has no slot, both mean that no correction
            // slot can be found.
            if (null == motorstarter)
            {
                return null;
            }

            var motorstarterModuleSlot = ArticleHelper.GetSlot(deviceGraph, motorstarter);

            if (null == motorstarterModuleSlot)
            {
                return null;
            }

            return GetSlotForCorrection(deviceGraph, motorstarterModuleSlot);
        }

        /// <summary>
        /// Scans the slots of the device's first rack in the order RackHelper returns them, and
        /// returns the first slot with no module. It returns null when every slot is occupied.
        /// </summary>
        protected Slot GetNextFreeSlot(ISolutionGraph deviceGraph, Device device)
        {
            // First() requires the device to have at least one rack. An empty rack list throws
            // InvalidOperationException.
            var deviceRack = DeviceHelper.GetRacks(deviceGraph, device, false).First();

            foreach (var slot in RackHelper.GetSlots(deviceGraph, deviceRack))
            {
                var module = SlotHelper.GetModule(deviceGraph, slot);
                if (null == module)
                {
                    return slot;
                }
            }
            return null;
        }

        private static Slot GetSlotForCorrection(ISolutionGraph deviceGraph, Slot moduleSlot)
        {
            return deviceGraph.GetPredecessorSlot(moduleSlot);
        }

        /// <summary>
        /// Unlike CanMoveSlots, this uses a strict greater-than, so the slot at insertSlotPosition
        /// itself is never moved. Ordering by position gives MoveModules the ascending list it
        /// requires.
        /// </summary>
        protected IEnumerable<Slot> GetSlotsToMove(ISolutionGraph deviceGraph, Rack rack, int insertSlotPosition)
        {
            return deviceGraph.GetSlots(rack)
                .Where(slot => slot.SlotPositionInRack > insertSlotPosition && null != deviceGraph.GetModule(slot))
                .OrderBy(slot => slot.SlotPositionInRack).ToList();
        }

        /// <summary>
        /// Looks at the leftmost plugged failsafe motor starter, ordered by slot position, and
        /// checks whether its base unit has BuType MS1 or MS5.
        /// </summary>
        protected bool HasFirstFailsafeMotorstarterBuMs1OrBuMs5Accessory(ISolutionGraph deviceGraph, Device device)
        {
            var module = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Failsafe", deviceGraph, ProductService)
                .Where(module1 => IsMotorStarterModule(module1.Mlfb))
                .OrderBy(module1 => ArticleHelper.GetSlot(deviceGraph, module1).SlotPositionInRack)
                .ToList()
                .FirstOrDefault();

            // A device with no failsafe motor starter passes the check, so this returns true
            // instead of false.
            if (null == module)
            {
                return true;
            }

            return HasMotorStarterBaseUnitTypeMs1(deviceGraph, module) || HasMotorStarterBaseUnitTypeMs5(deviceGraph, module);
        }

        /// <summary>
        /// False when the motor starter has no BaseUnit accessory, otherwise the result of
        /// comparing BuType with MS1.
        /// </summary>
        private bool HasMotorStarterBaseUnitTypeMs1(ISolutionGraph deviceGraph, Article failsafeMotorstarter)
        {
            var unit = ModuleHelper
                .GetAccessories(deviceGraph, failsafeMotorstarter)
                .ToList()
                .FirstOrDefault(acc => ProductService.IsMemberOfArticleGroup(acc.Mlfb, "BaseUnit"));

            if (null == unit)
            {
                return false;
            }
            return CheckBaseUnitType(unit, "MS1");
        }

        private bool HasMotorStarterBaseUnitTypeMs5(ISolutionGraph deviceGraph, Article failsafeMotorstarter)
        {
            var unit = ModuleHelper
                .GetAccessories(deviceGraph, failsafeMotorstarter)
                .ToList()
                .FirstOrDefault(acc => ProductService.IsMemberOfArticleGroup(acc.Mlfb, "BaseUnit"));

            if (null == unit)
            {
                return false;
            }
            return CheckBaseUnitType(unit, "MS5");
        }

        private bool HasMotorStarterBaseUnitTypeMs6(ISolutionGraph deviceGraph, Article failsafeMotorstarter)
        {
            var unit = ModuleHelper
                .GetAccessories(deviceGraph, failsafeMotorstarter)
                .ToList()
                .FirstOrDefault(acc => ProductService.IsMemberOfArticleGroup(acc.Mlfb, "BaseUnit"));

            if (null == unit)
            {
                return false;
            }
            return CheckBaseUnitType(unit, "MS6");
        }

        /// <summary>
        /// The article group name is passed as written, so this test is independent of
        /// IsMotorStarterModule.
        /// </summary>
        protected bool IsBaseUnitMotorStarterBaseUnit(string baseUnitMlfb)
        {
            return ProductService.IsMemberOfArticleGroup(baseUnitMlfb, "MotorStarterBaseUnit");
        }

        protected bool IsMotorStarterModule(string mlfb)
        {
            return ProductService.IsMemberOfArticleGroup(mlfb, "MotorStarter");
        }

        /// <summary>
        /// Shifts each module in slotsToMove one slot to the right. The list must be ascending by
        /// position; every position from the first to the last is looked up and gaps are skipped.
        /// </summary>
        protected static void MoveModules(ISolutionGraph solutionGraph, ICollection<Slot> slotsToMove)
        {
            // An empty list is left alone. Without this check, Last() on the next step would
            // throw.
            if (slotsToMove.Count <= 0)
            {
                return;
            }

            // The slot to the right of the last module is the target of the rightmost move. If
            // there is no such slot, nothing is moved at all, not even partly.
            var nextSlot = SlotHelper.GetSuccessorSlot(solutionGraph, slotsToMove.Last());

            if (null == nextSlot)
            {
                return;
            }

            var firstSlotToMove = slotsToMove.First().SlotPositionInRack;
            var lastSlotToMove = nextSlot.SlotPositionInRack;

            // The loop walks from right to left, so each target slot has already been emptied
            // before a module lands on it. Example with slots to move at positions 3, 4 and 6, and
            // a successor at 7: i=7 moves slot 6 to 7, i=6 finds no slot 5 and skips it, i=5 moves
            // 4 to 5, and i=4 moves 3 to 4.
            for (var i = lastSlotToMove; i > firstSlotToMove; i--)
            {
                // Slots are looked up by position i - 1, so a position that is missing from the
                // list is a gap and is skipped instead of failing.
                var slot = slotsToMove.FirstOrDefault(s => s.SlotPositionInRack == i - 1);
                if (null == slot)
                {
                    continue;
                }
                var module = solutionGraph.GetModule(slot);

                var successorSlot = SlotHelper.GetSuccessorSlot(solutionGraph, slot);
                // RePlug puts the module from this slot onto the slot to its right, which the step
                // before has freed.
                SlotHelper.RePlug(solutionGraph, successorSlot, module);
            }
        }

    }
}
