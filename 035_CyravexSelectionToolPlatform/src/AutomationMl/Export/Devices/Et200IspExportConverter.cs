using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.IoSystems.Isp;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Device = Cyravex.Business.SelectionTool.Model.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Export.Devices
{
   /// <summary>
   /// Et200iSP devices - like other ET200 devices - will be exported with extended CommunicationInterface instances
   /// which must contain the logical endpoint and the two ports.
   /// </summary>
   internal class Et200IspExportConverter : ExportConverterBase
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="T:Et200IspExportConverter" /> class.
      /// </summary>
      /// <param name="solutionGraph">The solution graph.</param>
      /// <param name="productService">The product service.</param>
      /// <param name="profibusSystemCounter">The actual instance of ProfibusSystemCounter to recognize redundant Profibus systems.</param>
      public Et200IspExportConverter(ISolutionGraph solutionGraph, IProductService productService, ProfibusSystemCounter profibusSystemCounter)
         : base(solutionGraph, productService, profibusSystemCounter)
      {
      }

      /// <summary>
      /// Creates the device items for the <paramref name="rack" /> modules.
      /// </summary>
      /// <param name="device">The device.</param>
      /// <param name="rack">The rack.</param>
      /// <param name="exportAccessories">if set to <see langword="true" />, accessories will be exported.</param>
      /// <returns>
      /// A sequence of exported DeviceItems.
      /// </returns>
      protected override IEnumerable<DeviceItem> CreateRackModuleItems(Device device, Rack rack, bool exportAccessories)
      {
         // Only visible slots are exported, in the order RackHelper returns them.
         var slots = RackHelper.GetSlots(this.SolutionGraph, rack).Where(s => s.Visible);

         var moduleItems = new List<DeviceItem>();

         foreach (Slot slot in slots)
         {
            Module module = SlotHelper.GetModule(this.SolutionGraph, slot);

            if (null == module || Helper.IsPowerSupply(this.ProductService, module.Mlfb))
            {
               // empty slots and power supplies are not exported
               continue;
            }

            // Interface modules are exported as CommunicationInterface items and other modules as
            // plain device items. Both kinds then get accessories and are added to the same list.
            var moduleItem = Helper.IsInterfaceModule(this.ProductService, module.Mlfb) ? this.GetInterfaceModuleItem(device, module) : this.CreateModuleItem(device, module);

            this.AddAccessories(device, module, moduleItem, exportAccessories);

            moduleItems.Add(moduleItem);
         }

         return moduleItems;
      }

      /// <summary>
      /// Creates the interface module item for the given module, since interface modules must be exported as instances of the CLASS CommunicationInterfaces.
      /// </summary>
      /// <param name="device">The device.</param>
      /// <param name="module">The module.</param>
      /// <returns>A new <see cref="DeviceItem"/>.</returns>
      protected CommunicationInterface GetInterfaceModuleItem(Device device, Article module)
      {
         // Only the first network interface of the module is used. This is null when the module
         // has none, and that null is passed on to the factory, node and port creation.
         var networkInterface = this.GetNetworkInterfaces(module).FirstOrDefault();

         CommunicationInterface interfaceItem = AutomationMlFactory.CreateCommunicationInterface(networkInterface);

         AutomationMlAttributesHelper.AddModulePropertyValues(this.SolutionGraph, this.ProductService, interfaceItem, module);
         // This runs before Elements is copied below. Anything it adds to the item is therefore in
         // the copy and survives the reassignment at the end.
         CreateCommunicationInterfaceLogicalEndpoint(interfaceItem);

         var elements = interfaceItem.Elements.ToList();

         // The node and the ports are appended to the local list. They reach the item only through
         // the assignment that follows.
         AddNode(interfaceItem, elements, networkInterface);
         AddPorts(elements, networkInterface);

         interfaceItem.InternalElement = elements.ToArray();

         return interfaceItem;
      }
   }
}
