/*
 * Builds ET200_SP devices and places articles in them, including ET200AL modules that go into an
 * extension rack. AddArticle creates the article and picks a slot by name, either in the given
 * rack or, for ET200AL modules, in the device's Extension rack. It then places the article and
 * adds its slots and network interfaces; after a BaSend module it also creates the ET200AL rack
 * and slots. The plug check follows the ET200S order: occupied or rejected slots fail, an empty
 * left neighbour decides directly, and otherwise the catalog filter decides.
 */
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific;
using Cyravex.Business.SelectionTool.Specific.IoSystems.Sp;


namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories
{
    internal class Et200SpDeviceFactory : WithRackDeviceFactory
    {
        public Et200SpDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService, 
            IProductService productService, ISolutionGraph solutionGraph, bool modifyExistingDevice)
            : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
        {
        }

        protected override string DeviceType
        {
            get { return "ET200_SP"; }
        }

        public override Article AddArticle(Rack rack, string slotName, string mlfb)
        {
            FactoryHasDevice();

            var article = CreateArticle(mlfb, DeviceType);
            // The article takes on the order flag of the device it joins.
            article.IsOrder = Device.IsOrder;

            Slot selectedSlot = null;

            // With no rack or an empty slot name, selectedSlot stays null and the article goes to
            // AddArticleInSlotOrDevice without a slot.
            if (null != rack && !string.IsNullOrEmpty(slotName))
            {
                selectedSlot = RackHelper.GetSlots(SolutionGraph, rack)
                        .FirstOrDefault(r => r.Name == slotName);
            }

            if (Et200SpHelper.IsEt200AlModule(ProductService, mlfb))
            {
                // ET200AL modules look the name up in the Extension rack instead. If there is no
                // such rack or no name, the slot found above is kept.
                selectedSlot = GetEt200AlSlot(slotName, selectedSlot);
            }

            AddArticleInSlotOrDevice(selectedSlot, article, Device);

            AddSlots(Device, article);

            // The ET200AL rack and slots are created only after the BaSend article has been placed
            // and given its own slots.
            if (Et200SpHelper.IsBaSendModule(ProductService, mlfb))
            {
                CreateEt200AlRackAndSlots();
            }

            AddNetworkInterfaces(article);

            return article;
        }

        protected override void AddRackWithSlotsInternal(Device device)
        {
            Et200SpHelper.CreateRackAndSlots(device, SolutionGraph);
        }

        protected override bool CanPlugInto(Device device, Slot slot, Module module)
        {
            if (SlotHelper.HasModule(SolutionGraph, slot))
                return false;

            if (!ProductService.AllowToSelectSlot(slot, module.Mlfb, true, DeviceType, SolutionGraph))
                return false;

            if (slot.SlotPositionInRack > 0)
            {
                var rack = SolutionGraph.GetParent<Rack>(slot);
                var previousSlot = RackHelper.GetSlots(SolutionGraph, rack).FirstOrDefault(s => s.SlotPositionInRack == slot.SlotPositionInRack - 1);

                // Unlike ET200S, motor starters get no exception here. Any module next to an empty
                // left slot is decided at this point, and it is refused only when it is in both
                // the Interfacemodule and Cpu groups.
                if (null != previousSlot && !SlotHelper.HasModule(SolutionGraph, previousSlot))
                {
                    return !(ProductService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule") && ProductService.IsMemberOfArticleGroup(module.Mlfb, "Cpu"));
                }
            }

            return new CatalogFilterWrapper(ProductService, SolutionGraph, device).CanPlugInto(slot, module);
        }

        private void CreateEt200AlRackAndSlots()
        {
            Et200SpHelper.CreateEt200AlRackAndSlots(SolutionGraph, Device);
        }
        
        private Slot GetEt200AlSlot(string slotName, Slot selectedSlot)
        {
            // Only the first rack whose RackType is "Extension" is searched.
            var extensionRack = DeviceHelper.GetRacks(SolutionGraph, Device, false)
                .FirstOrDefault(rackItem => rackItem.RackType == "Extension");

            if (null != extensionRack && !string.IsNullOrEmpty(slotName))
            {
                selectedSlot = RackHelper.GetSlots(SolutionGraph, extensionRack)
                    .FirstOrDefault(r => r.Name == slotName);
            }
            return selectedSlot;
        }
        
    }
}
