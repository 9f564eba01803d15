/*
 * Builds the central rack of an S7-1200 device and decides where modules go in it. The constructor
 * adds the failsafe property and creates one rack, which later calls keep using. CreateSlots
 * creates only the catalog slots up to the CPU slot position. The slots behind the CPU are added
 * in OnModulePlugged once a module from the Cpu article group is plugged, so the CPU's
 * MaxModuleCount decides how far the rack grows. The bus-current and module-count limits are read
 * through the calculation service.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.DeviceBuilder
{
    internal class S71200Builder : BuilderBase
    {
        /// <summary>
        /// The rack created in the constructor; GetPlugableSlot and OnModulePlugged both work on
        /// it.
        /// </summary>
        private readonly Rack _rack;

        public S71200Builder(ServiceWrapper serviceWrapper, ISolutionGraph solutionGraph, DeviceInfo deviceInfo, Project parent)
            : base(serviceWrapper, solutionGraph, deviceInfo, parent)
        {
            AddFailsafeProperty();
            _rack = CreateRack(true, "Central");
        }


        protected override int RackOrderQuantity
        {
            get { return 0; }
        }

        private int CalculateInt(string calculationType)
        {
            return CalculationService.CalculateValueWithUnit(calculationType, Device, SolutionGraph).AsInt();
        }

        protected override bool CanUpgradePowerSupply()
        {
            return false;
        }

        protected override void CreateSlots(Rack rack)
        {
            // The slot catalog is looked up by rack Mlfb and device type name, without the rack
            // type that the S7-1500 builder passes.
            var slotTypes = ServiceWrapper.ProductService.GetSlotTypes(rack.Mlfb, DeviceInfo.DeviceType.Name);

            // After sorting, TakeWhile stops at the first position past the CPU slot. For example,
            // with positions 0, 1, 2 and 3 and a CPU slot position of 1, only 0 and 1 are created
            // here.
            foreach (var slot in slotTypes
                .OrderBy(slot => slot.SlotPositionInRack)
                .TakeWhile(slot => slot.SlotPositionInRack <= ServiceWrapper.S71200SlotPositionOfCpuSlot)
                .Select(SolutionFactory.CreateSlot))
            {
                RackHelper.AddSlot(SolutionGraph, rack, slot);
            }
        }

        protected override Slot GetPlugableSlot(Module module)
        {
            // Slots are tried in order of Name rather than SlotPositionInRack, and the first one
            // that accepts the module wins; null means no free slot fits.
            return RackHelper.GetSlots(SolutionGraph, _rack)
                .OrderBy(slot => slot.Name)                
                .FirstOrDefault(slot => CanPlugInto(slot, module));
        }

        protected override bool LoadPowerExceeded()
        {
            var current = CalculateDoubleValue("Limits.BackplaneBusCurrent.Current");
            var max = CalculateDoubleValue("Limits.BackplaneBusCurrent.Max");

            // The check is strict, so a current exactly equal to the maximum still counts as
            // within the limit.
            return current > max;
        }

        protected override bool ModuleCountExceeded()
        {
            var max = CalculateInt("Limits.ModuleCount.Max");

            // A module count equal to the maximum is allowed; only one more than the maximum
            // counts as exceeded.
            return CalculateInt("Limits.ModuleCount.Current") > max;
        }

        protected override void OnModulePlugged(Module module)
        {
            // Plugging any module outside the Cpu article group leaves the slot layout unchanged.
            if (!ServiceWrapper.IsMemberOfArticleGroup(module.Mlfb, "Cpu"))
            {
                return;
            }

            // SkipWhile on the sorted list yields exactly the positions that CreateSlots left out,
            // those behind the CPU slot.
            var filteredSlotsFromRackCatalog = ServiceWrapper.ProductService.GetSlotTypes(_rack.Mlfb, DeviceInfo.DeviceType.Name)
                .OrderBy(slot => slot.SlotPositionInRack)
                .SkipWhile(slot => slot.SlotPositionInRack <= ServiceWrapper.S71200SlotPositionOfCpuSlot);

            var slotCountMaximum = ServiceWrapper.GetIntPropertyValue(module.Mlfb, "MaxModuleCount");

            // Take caps the added slots at the CPU's MaxModuleCount. With a value of 8 and 10
            // catalog slots behind the CPU, the first 8 by position are added; a value of 0 adds
            // none.
            foreach (var slot in filteredSlotsFromRackCatalog.Take(slotCountMaximum).Select(SolutionFactory.CreateSlot))
            {
                RackHelper.AddSlot(SolutionGraph, _rack, slot);
            }
        }
    }
}
