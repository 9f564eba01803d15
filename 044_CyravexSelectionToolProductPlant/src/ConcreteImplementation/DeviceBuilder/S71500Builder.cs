/*
 * Builds the central rack of an S7-1500 device. The constructor adds the failsafe property and
 * creates one rack, whose slots CreateSlots fills with every catalog slot of its rack type in
 * position order. A module goes into the first slot by position that passes both the base check
 * and the catalog filter. Communication processors are limited by the plugged CPU's
 * MaxCommunicationProcessorCount, the load-power limit comes from a helper named for both S7-1500
 * and ET200MP, and the module count is compared against a calculated maximum.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.DeviceBuilder
{
    internal class S71500Builder : BuilderBase
    {
        private readonly Rack _rack;

        public S71500Builder(ServiceWrapper serviceWrapper, ISolutionGraph solutionGraph, DeviceInfo deviceInfo, Project parent)
            : base(serviceWrapper, solutionGraph, deviceInfo, parent)
        {
            AddFailsafeProperty();
            _rack = CreateRack(true, "Central");
        }

        protected override int RackOrderQuantity
        {
            get { return 1; }
        }

        /// <summary>
        /// A module that is not a communication processor is never refused by this check.
        /// </summary>
        protected override bool CanPlugModule(string mlfb)
        {
            if (!ServiceWrapper.IsCommunicationProcessor(mlfb))
            {
                return true;
            }

            var cpu = Modules.FirstOrDefault(module => ServiceWrapper.IsMemberOfArticleGroup(module.Mlfb, "Cpu"));

            // Before a CPU is plugged there is no limit to compare against, so communication
            // processors are accepted.
            if (null == cpu)
            {
                return true;
            }

            // The count includes only communication processors already plugged, not the one being
            // asked about.
            var communicationProcessorCount = Modules
                .Select(module => module.Mlfb)
                .Count(mlfb1 => ServiceWrapper.IsCommunicationProcessor(mlfb1));

            var maxModuleCount = ServiceWrapper.GetIntPropertyValue(cpu.Mlfb, "MaxCommunicationProcessorCount");

            // The comparison is strict: with a maximum of 4 and 3 already plugged, a fourth is
            // accepted and a fifth is refused.
            return communicationProcessorCount < maxModuleCount;
        }

        protected override bool CanPlugWithAdditionalPlugRestrictions(Slot slot, Module module)
        {
            // Adds the catalog filter on top of the base slot compatibility check.
            return CatalogFilter.CanPlugInto(slot, module);
        }

        protected override void CreateSlots(Rack rack)
        {
            // Unlike the S7-1200 builder, every slot type is created up front, and the rack type
            // is passed to the catalog lookup.
            foreach (var slot in ServiceWrapper.ProductService.GetSlotTypes(rack.Mlfb, DeviceInfo.DeviceType.Name, rack.RackType)
                .OrderBy(slot => slot.SlotPositionInRack)
                .Select(SolutionFactory.CreateSlot))
            {
                RackHelper.AddSlot(SolutionGraph, rack, slot);
            }
        }

        protected override Slot GetPlugableSlot(Module module)
        {
            // Modules fill the lowest free compatible position first.
            return RackHelper.GetSlots(SolutionGraph, _rack)
                .OrderBy(slot => slot.SlotPositionInRack)
                .FirstOrDefault(slot => CanPlugInto(slot, module));
        }

        protected override bool LoadPowerExceeded()
        {
            return PlantConfiguratorCalculationHelper.LoadPowerExceededS71500Et200Mp(CalculationService, SolutionGraph, Device);
        }

        protected override bool ModuleCountExceeded()
        {
            var maximum = CalculationService.CalculateValueWithUnit("Limits.ModuleCount.Max", Device, SolutionGraph).AsInt();

            // The plugged modules are counted directly against the calculated maximum, so a count
            // equal to the maximum is still allowed.
            return Modules.Count > maximum;
        }
    }
}
