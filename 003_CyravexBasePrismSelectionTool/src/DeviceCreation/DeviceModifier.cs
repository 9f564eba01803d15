/*
 * Implements the device-modifier contract by forwarding each call unchanged to the injected device
 * factory, which holds the actual state and logic. Results, exceptions and any validation come
 * directly from that factory, and nothing is checked or cached here. Behaviour therefore depends
 * on which factory was passed in, for example whether it was built to modify an existing device.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using System.Collections.Generic;

namespace Cyravex.Base.Prism.SelectionTool.DeviceCreation
{
    internal class DeviceModifier : IDeviceModifier
    {
        private readonly Device _device;
        private readonly IDeviceFactory _factory;
        private readonly IProductService _productService;

        public DeviceModifier(Device device, IDeviceFactory factory, IProductService productService)
        {
            _device = device;
            _factory = factory;
            _productService = productService;
        }

        public void AddAccessories(Article article, IEnumerable<string> accessoryMlfbs)
        {
            _factory.AddAccessories(article, accessoryMlfbs);
        }

        /// <summary>
        /// "Any slot" maps to the factory overload that takes no rack or slot, which leaves
        /// placement to the factory.
        /// </summary>
        public Article AddArticleToAnySlot(string mlfb)
        {
            return _factory.AddArticle(mlfb);
        }

        /// <summary>
        /// The argument order differs from the factory overload, which takes the rack and slot
        /// before the MLFB.
        /// </summary>
        public Article AddArticleToSpecificSlot(string mlfb, Rack rack, string slotName)
        {
            return _factory.AddArticle(rack, slotName, mlfb);
        }

        public void AddDefaultAccessories(Article article)
        {
            _factory.AddDefaultAccessories(article);
        }

        public void AddRackWithSlots()
        {
            _factory.AddRackWithSlots();
        }

        /// <summary>
        /// Returns whatever the factory decides; the SiriusAct factory, for example, always answers
        /// false.
        /// </summary>
        public bool CanAddArticle(string mlfb)
        {
            return _factory.CanAddArticle(mlfb);
        }

        public Connection CreateIncomingConnection(Device source, string connectionType)
        {
            return _factory.CreateIncomingConnection(source, connectionType);
        }

        public Connection CreateOutgoingConnection(Device target, string connectionType)
        {
            return _factory.CreateOutgoingConnection(target, connectionType);
        }

        public void CreateUserSelection()
        {
            _factory.CreateUserSelection();
        }
    }
}
