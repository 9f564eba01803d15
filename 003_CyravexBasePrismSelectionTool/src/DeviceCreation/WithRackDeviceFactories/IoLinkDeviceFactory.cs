/*
 * Builds IoLink devices and places articles by slot position. CreateDeviceInternal adds an ordered
 * device to the project. AddRackWithSlotsInternal gives a device that has no rack one unordered
 * rack with slots "0" to "3". AddArticle plugs modules into the slot whose position matches the
 * slot name, puts other articles straight on the device, and sets the article's IoLink interface
 * to device mode. Plugging is never restricted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation.WithRackDeviceFactories
{
    internal class IoLinkDeviceFactory : WithRackDeviceFactory
    {
        #region Constructors

        public IoLinkDeviceFactory(ILocaleAppComponent localeAppComponent, IAccessoryTypeService accessoryTypeService, IProductService productService, ISolutionGraph solutionGraph, bool modifyExistingDevice)
            : base(localeAppComponent, accessoryTypeService, productService, solutionGraph, modifyExistingDevice)
        {
        }

        #endregion

        #region Properties

        protected override string DeviceType
        {
            get { return "IoLink"; }
        }
        #endregion

        #region public Methods

        public override Article AddArticle(Rack rack, string slotName, string mlfb)
        {
            var article = SolutionProductHelper.CreateArticle(mlfb, ProductService, DeviceType);
            article.IsOrder = Device.IsOrder;

            AddArticleToDevice(SolutionGraph, article, slotName);

            // Interfaces and ports are attached before the lookup below, which reads the article's
            // interfaces from the graph.
            SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(article, SolutionGraph, ProductService);

            var ioLinkInterface = NetworkHelper.GetNetworkInterfaces(SolutionGraph, article, NetworkHelper.ConnectionMode.All)
                                               .FirstOrDefault(nInterface => nInterface.NetworkType == "IoLink");

            // An article without an IoLink interface is returned with its interfaces unchanged.
            if (null != ioLinkInterface)
            {
                ioLinkInterface.RunningMode = "IoLinkDevice";
            }

            return article;
        }

        private void AddArticleToDevice(ISolutionGraph graph, Article article, string slotName)
        {
            // First throws when the device has no rack, so the rack must exist before any article
            // is added.
            var rack = DeviceHelper.GetRacks(graph, Device).First();
            // A rack with zero or one slot gets slots "1" to "4" added. Example: a rack holding
            // only "0" ends up with "0" to "4".
            if (RackHelper.GetSlots(graph, rack).Count() <= 1)
            {
                AddMissingSlots(graph, rack);
            }

            var slot = GetPlugableSlot(graph, rack, slotName);

            // Articles that are not modules go on the device itself, not into a slot.
            if (article is Module && null != slot)
            {
                SlotHelper.AddArticle(graph, slot, article);
            }
            else
            {
                DeviceHelper.AddArticle(graph, Device, article);
            }
        }

        private static void AddMissingSlots(ISolutionGraph graph, Rack rack)
        {
            graph.CreateSlots(rack, CreateSlotNames(true));
        }

        protected override void AddRackWithSlotsInternal(Device device)
        {
            // A device that already has a rack is left alone, so a second call adds no second
            // rack.
            if (!SolutionGraph.GetRacks(device).ToList().Any())
            {
                CreateNewRack(device);
            }
        }

        protected override bool CanPlugInto(Device device, Slot slot, Module module)
        {
            return true;
        }

        public override Device CreateDeviceInternal(Project project, string name)
        {
            var device = SolutionFactory.CreateDevice(name, DeviceType);
            ProjectHelper.AddDevice(SolutionGraph, project, device);
            // The device is ordered. The rack created for it is not, and articles copy the
            // device's flag.
            device.IsOrder = true;
            return device;
        }
        #endregion

        #region private Methods
        private void CreateNewRack(Device device)
        {
            // Only the first rack number the product service lists for the device type is used.
            var rackMlfb = Mlfbs.GetRacksForDeviceType(device.DeviceTypeId, ProductService).FirstOrDefault();
            var newRack = SolutionGraph.CreateRack(device, rackMlfb);
            // The rack is kept out of the order: quantity 0 and IsOrder false.
            newRack.ProposedOrderQuantity = 0;
            newRack.IsOrder = false;
            newRack.Properties.Add("RackLength", "Auto");

            CreateSlots(SolutionGraph, newRack);
        }

        private static IEnumerable<string> CreateSlotNames(bool missing = false)
        {
            if (!missing)
            {
                // Range(0, 4) yields "0", "1", "2", "3"; with missing set, Range(1, 4) yields "1"
                // to "4". The "d" format writes the plain integer.
                return Enumerable.Range(0, 4).Select(slotPosition => $"{slotPosition:d}");
            }

            return Enumerable.Range(1, 4).Select(slotPosition => $"{slotPosition:d}");
        }

        private static void CreateSlots(ISolutionGraph solutionGraph, Rack newRack)
        {
            // A rack that already has any slot keeps its slots unchanged.
            if (RackHelper.GetSlots(solutionGraph, newRack).Any())
                return;

            solutionGraph.CreateSlots(newRack, CreateSlotNames());
        }

        private static Slot GetPlugableSlot(ISolutionGraph graph, Rack rack, string slotName)
        {
            // Convert.ToInt32 throws on a name that is not a number and reads a null name as 0.
            // First throws when no slot has that position, so any slot returned is non-null.
            return RackHelper.GetSlots(graph, rack).First(item => item.SlotPositionInRack == Convert.ToInt32(slotName));
        }
        #endregion
    }
}
