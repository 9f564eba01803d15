/*
 * Builds an ET 200MP device on one central rack with 33 slots, placing each module in the
 * lowest-positioned free slot that the base checks and the catalog filter allow. The failsafe
 * property is set, and the rack is created, as soon as the device exists. Load power is checked
 * with the shared S7-1500/ET 200MP calculation, and power supply upgrades are turned off for
 * Profibus devices.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using MpHelper = Cyravex.Business.SelectionTool.Specific.IoSystems.Mp.Helper;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.DeviceBuilder
{
    internal class Et200MpBuilder : BuilderBase
    {
        private readonly Rack _rack;

        public Et200MpBuilder(ServiceWrapper serviceWrapper, ISolutionGraph solutionGraph, DeviceInfo deviceInfo,
            Project parent)
            : base(serviceWrapper, solutionGraph, deviceInfo, parent)
        {
            AddFailsafeProperty();
            // The rack must exist before any AddModule call, because GetPlugableSlot searches only
            // this rack.
            _rack = CreateRack();
        }

        protected override int RackOrderQuantity
        {
            get { return 1; }
        }

        protected override bool CanPlugWithAdditionalPlugRestrictions(Slot slot, Module module)
        {
            return CatalogFilter.CanPlugInto(slot, module);
        }

        protected override bool CanUpgradePowerSupply()
        {
            // On Profibus, an exceeded load power rejects the module right away instead of trying
            // a larger power module.
            return DeviceInfo.NetworkType != "Profibus";
        }

        protected override void CreateSlots(Rack rack)
        {
            var slotNames = MpHelper.CreateSlotNames(33);
            SolutionGraph.CreateSlots(rack, slotNames);
        }

        protected override Slot GetPlugableSlot(Module module)
        {
            // Slots are tried in ascending position, so modules fill the rack from the left with
            // no gaps.
            var slots = RackHelper.GetSlots(SolutionGraph, _rack).OrderBy(slot => slot.SlotPositionInRack);
            return slots.FirstOrDefault(slot => CanPlugInto(slot, module));
        }

        protected override bool LoadPowerExceeded()
        {
            return PlantConfiguratorCalculationHelper.LoadPowerExceededS71500Et200Mp(CalculationService, SolutionGraph,
                Device);
        }
    }
}
