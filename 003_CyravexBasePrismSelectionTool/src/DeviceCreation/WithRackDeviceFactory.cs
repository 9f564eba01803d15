/*
 * Base for factories whose devices hold racks with slots. Creating a device adds it to the project
 * and at once adds a rack with slots through the subclass's AddRackWithSlotsInternal.
 * AddArticle(mlfb) decides placement: racks go straight onto the device, other non-module articles
 * and modules with no fitting slot go onto the device itself, and modules go into the
 * lowest-positioned slot of the first rack that the subclass's CanPlugInto accepts, a rack being
 * created first if the device has none. Each placed article then gets its own slots and network
 * interfaces.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Base.ValueObjects.ModuleAccessories;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation
{
    internal abstract class WithRackDeviceFactory : DeviceFactory
    {
        protected WithRackDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService, IProductService productService,
            ISolutionGraph solutionGraph, bool modifyExistingDevice)
            : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
        {
        }

        public override Article AddArticle(string mlfb)
        {
            FactoryHasDevice();

            // This article only decides placement for non-racks; the three-argument overload
            // creates a fresh article from the same order number, and that one is what gets added.
            var article = CreateArticle(mlfb, DeviceType);
            if (article is Rack)
            {
                AddRackToDevice(Device, article);
                return article;
            }
            
            if (!(article is Module))
            {
                return AddArticle(null, null, mlfb);
            }

            var racks = SolutionGraph.GetRacks(Device, false).ToList();

            // A device without racks gets one here, then racks are read again so the new rack is
            // searched too.
            if (!racks.Any())
            {
                AddRackWithSlots();
                racks = SolutionGraph.GetRacks(Device, false).ToList();
            }

            var slot = GetPlugableSlot(article as Module, racks);
            // No rack accepts the module, so it is added to the device without a slot.
            if (null == slot)
            {
                return AddArticle(null, null, mlfb);
            }

            var rack = SlotHelper.GetRack(SolutionGraph, slot);

            return AddArticle(rack, slot.Name, mlfb);
        }

        public override Article AddArticle(Rack rack, string slotName, string mlfb)
        {
            FactoryHasDevice();
            var newModule = CreateArticle(mlfb, DeviceType);
            // The new article takes over the device's order flag.
            newModule.IsOrder = Device.IsOrder;
            Slot slot = null;
            // A slot is looked up only when both rack and name are given; an unknown name also
            // leaves slot null, which places the article on the device.
            if (null != rack && !string.IsNullOrEmpty(slotName))
            {
                slot = SolutionGraph.GetSlots(rack).FirstOrDefault(r => r.Name == slotName);
            }

            AddArticleInSlotOrDevice(slot, newModule, Device);
            AddSlots(Device, newModule);

            AddNetworkInterfaces(newModule);
            return newModule;
        }

        protected void AddArticleInSlotOrDevice(Slot slot, Article article, Device device)
        {
            if (null == slot)
            {
                DeviceHelper.AddArticle(SolutionGraph, device, article);
            }
            else
            {
                SlotHelper.AddArticle(SolutionGraph, slot, article);
            }
        }

        public override void AddDefaultAccessories(Article article)
        {
            var accessoryTypeReader = AccessoryTypeService.GetAccessoryTypeReader(article.Mlfb);

            // Nothing is added when the reader is invalid or offers no accessory groups; past this
            // point the article must already sit in a device and in a slot.
            if (!accessoryTypeReader.IsValid || 0 == accessoryTypeReader.AccessoryGroups.Count)
            {
                return;
            }

            var device = SolutionGraph.GetDevice(article);
            if (null == device)
            {
                throw new DeviceFactoryException("Article is not in device.");
            }

            var slot = SolutionGraph.GetSlot(article);
            if (null == slot)
            {
                throw new DeviceFactoryException("Article is not in slot.");
            }

            accessoryTypeReader.Filter(SolutionGraph, device, slot);

            var item = new AccessoryTypeItem(accessoryTypeReader);
            // Only the first accessory group, after filtering for this device and slot, supplies
            // the default articles.
            item.SwitchAccessoryGroup(item.AccessoryGroups.First());

            var articles = item.GetArticles();
            AddAccessories(article, articles);
        }

        protected virtual void AddNetworkInterfaces(Article article)
        {
            SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(article, SolutionGraph, ProductService);
        }

        private void AddRackToDevice(Device device, Article article)
        {
            // The rack is attached to the device before its network interfaces and slots are
            // added.
            article.IsOrder = device.IsOrder;
            DeviceHelper.AddArticle(SolutionGraph, device, article);
            SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(article, SolutionGraph, ProductService);
            AddSlots(device, article);
        }

        /// <summary>
        /// Sealed so subclasses only supply AddRackWithSlotsInternal, which receives the factory's
        /// current Device.
        /// </summary>
        public sealed override void AddRackWithSlots()
        {
            AddRackWithSlotsInternal(Device);
        }

        protected abstract void AddRackWithSlotsInternal(Device device);

        protected void AddSlots(Device device, Article article)
        {
            ArticleHelper.AddSlots(SolutionGraph, ProductService, device, article);
        }

        public override Device CreateDeviceInternal(Project project, string name)
        {
            // Device is assigned before AddRackWithSlots, which reads it.
            Device = SolutionFactory.CreateDevice(name, DeviceType);
            ProjectHelper.AddDevice(SolutionGraph, project, Device);

            AddRackWithSlots();

            Device.IsOrder = true;
            return Device;
        }

        protected virtual Slot GetPlugableSlot(Module module, IEnumerable<Rack> racks)
        {
            foreach (var rack in racks)
            {
                // Racks are tried in the order given; within a rack slots are sorted by
                // SlotPositionInRack, so the lowest-positioned slot that CanPlugInto accepts wins.
                var pluggableSlot = SolutionGraph.GetSlots(rack).OrderBy(slot => slot.SlotPositionInRack).FirstOrDefault(slot => CanPlugInto(Device, slot, module));
                if (null != pluggableSlot)
                {
                    return pluggableSlot;
                }
            }

            return null;
        }
        
        internal bool IsSlotFree(Slot slot)
        {
            // A slot counts as free when no module is in it.
            return !SlotHelper.HasModule(SolutionGraph, slot);
        }

        protected abstract bool CanPlugInto(Device device, Slot slot, Module module);
    }
}
