namespace Cyravex.SelectionTool.Platform.AutomationMl.Export.Devices
{
   #region Using Directives

   using System.Collections.Generic;
   using System.Linq;
   using Cyravex.Business.SelectionTool.Model;
   using Cyravex.Business.SelectionTool.Services;
   using Cyravex.Business.SelectionTool.Specific.IoSystems.Pro;
   using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
   using Device = Cyravex.Business.SelectionTool.Model.Device;

   #endregion

   /// <summary>
   /// ET200Pro export converter which handles specific export conversions for ET200Pro devices.
   /// </summary>
   internal class Et200ProExportConverter : ExportConverterBase
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="Et200ProExportConverter"/> class.
      /// </summary>
      /// <param name="solutionGraph">The solution graph.</param>
      /// <param name="productService">The product service.</param>
      /// <param name="profibusSystemCounter">The actual instance of ProfibusSystemCounter to recognize redundant Profibus systems.</param>
      public Et200ProExportConverter(ISolutionGraph solutionGraph, IProductService productService, ProfibusSystemCounter profibusSystemCounter)
         : base(solutionGraph, productService, profibusSystemCounter)
      {
      }

      /// <summary>
      /// Adds the attribute 'deviceItemTypename' with the value 'CPU' to the device item of an IM 153 CPU.
      /// </summary>
      /// <param name="moduleItem">The module item.</param>
      private static void AddCpuDeviceItemTypeName(Model.Abstract.IDeviceItem moduleItem)
      {
         // This overwrites any type name the item already had.
         moduleItem.DeviceItemType = @"CPU";
      }

      /// <summary>
      /// Creates the device items for the <paramref name="rack" /> modules.
      /// ET200Pro uses the USB interface of a head module to connect with another m module in right order.
      /// </summary>
      /// <param name="device">The device.</param>
      /// <param name="rack">The rack.</param>
      /// <param name="exportAccessories">if set to <see langword="true"/>, accessories will be exported.</param>
      /// <returns>
      /// A sequence of exported DeviceItems.
      /// </returns>
      protected override IEnumerable<DeviceItem> CreateRackModuleItems(Device device, Rack rack, bool exportAccessories)
      {
         // A null rack gives an empty sequence instead of an exception.
         if (null == rack)
         {
            return Enumerable.Empty<DeviceItem>();
         }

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

            DeviceItem moduleItem = this.CreateModuleItem(device, module);

            // Only an interface module with CPU, recognised by its Mlfb, is marked as "CPU". All
            // other modules keep the type set by CreateModuleItem.
            if (Helper.IsImWitchCpu(this.ProductService, module.Mlfb))
            {
               AddCpuDeviceItemTypeName(moduleItem);
            }

            this.AddAccessories(device, module, moduleItem, exportAccessories);

            moduleItems.Add(moduleItem);
         }

         return moduleItems;
      }
   }
}
