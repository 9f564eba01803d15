using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.IoSystems.M;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Device = Cyravex.Business.SelectionTool.Model.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Export.Devices
{
   /// <summary>
   /// ET200M export converter which handles specific export conversions for ET200M devices.
   /// </summary>
   internal class Et200MExportConverter : ExportConverterBase
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="Et200MExportConverter"/> class.
      /// </summary>
      /// <param name="solutionGraph">The solution graph.</param>
      /// <param name="productService">The product service.</param>
      /// <param name="profibusSystemCounter">The actual instance of ProfibusSystemCounter to recognize redundant Profibus systems.</param>
      public Et200MExportConverter(ISolutionGraph solutionGraph, IProductService productService, ProfibusSystemCounter profibusSystemCounter)
         : base(solutionGraph, productService, profibusSystemCounter)
      {
      }

      /// <summary>
      /// Creates the device items for the <paramref name="rack"/> modules.
      /// </summary>
      /// <param name="device">The device.</param>
      /// <param name="rack">The rack.</param>
      /// <param name="exportAccessories">if set to <see langword="true" />, accessories will be exported.</param>
      /// <returns>
      /// A sequence of exported DeviceItems.
      /// </returns>
      protected override IEnumerable<DeviceItem> CreateRackModuleItems(Device device, Rack rack, bool exportAccessories)
      {
         // A null rack gives an empty sequence rather than an exception, so a device without this
         // rack exports no module items.
         if (null == rack)
         {
            return Enumerable.Empty<DeviceItem>();
         }

         // Only visible slots are exported, in the order RackHelper returns them. That order
         // decides which redundant-bundle module counts as the first.
         var slots = RackHelper.GetSlots(this.SolutionGraph, rack).Where(s => s.Visible);

         var moduleItems = new List<DeviceItem>();

         // Without accessories, only the first module of the "RedundantBundle" article group in
         // slot order is processed. Every later member is skipped in that case.
         bool redundantAlreadyInserted = false;

         foreach (Slot slot in slots)
         {
            Module module = SlotHelper.GetModule(this.SolutionGraph, slot);

            if (null == module || Helper.IsPowerSupply(this.ProductService, module.Mlfb))
            {
               // empty slots and power supplies are not exported
               continue;
            }

            var redundantModule = this.ProductService.IsMemberOfArticleGroup(module.Mlfb, "RedundantBundle");

            if (redundantModule && !exportAccessories)
            {
               if(redundantAlreadyInserted)
               {
                  continue;
               }
               else
               {
                  redundantAlreadyInserted = true;
               }
            }

            // Both operands are plain bools, so the non-short-circuit & gives the same result as
            // &&.
            if (!exportAccessories & redundantModule)
            {
               // For the redundant bundle without accessories there should be only one ET200M in the aml-file
               var moduleItem = this.CreateRedundantModuleItem(device, module);

               // A null item adds nothing for the bundle. Because the flag is already set, later
               // bundle modules are not tried either, and the bundle is missing from the output.
               if (moduleItem != null)
               {
                  moduleItems.Add(moduleItem);
               }
            }
            else
            {
               // For the redundant bundle with both accessories necessary the ET200M are exported as single ET200M's
               var moduleItem = this.CreateModuleItem(device, module);
               this.AddAccessories(device, module, moduleItem, exportAccessories);

               moduleItems.Add(moduleItem);
            }
         }

         return moduleItems;
      }

      /// <summary>
      /// Create the module item for an ET200M device that represents the redundant bundle. 
      /// This item must have all the properties og the head module as defined in the initial "Et200m_ScalanceS_Redundant.aml". 
      /// This is necessary for the SistemaPlanungsdaten_Exchange in the automation system later.
      /// </summary>
      /// <param name="device">The device.</param>
      /// <param name="module">The module.</param>      
      /// <returns>A new <see cref="DeviceItem"/>. Or <see langword="null"/> if no mlfd of a head module could be created.</returns>
      public DeviceItem CreateRedundantModuleItem(Device device, Article module)
      {
         // The article's "AmlTypeIdentifier" property supplies the article number used for the
         // exported head-module attributes. Missing or empty means the bundle cannot be
         // represented.
         string amlMlfd = this.ProductService.GetArticlePropertyValue(module.Mlfb, @"AmlTypeIdentifier").AsString(null, false);

         if(string.IsNullOrEmpty(amlMlfd))
         {
            return null;
         }

         DeviceItem moduleItem = AutomationMlFactory.CreateDeviceItem(module.Name);

         // The number is swapped on a clone, so the attributes are read for the AML type
         // identifier while module itself is not modified here.
         var fakeHeadModule = module.Clone() as Module;

         // The parameter type is Article. A clone that is not a Module gives null, and the method
         // returns null.
         if (null == fakeHeadModule)
         {
            return null;
         }

         fakeHeadModule.Mlfb = amlMlfd;

         AutomationMlAttributesHelper.AddModulePropertyValues(this.SolutionGraph, this.ProductService, moduleItem, fakeHeadModule);

         // Only a  Et200M head module has all relevant attributes like "RACK_NO" or "SLOT_NO".
         if (AutomationMlStructureHelper.IsHeadModule(this.ProductService, module))
         {
            // The head-module test uses the real module, but the attribute values come from the
            // clone carrying the replaced number.
            AutomationMlAttributesHelper.AddHeadModulePropertyValues(this.ProductService, device, moduleItem, fakeHeadModule);
         }

         // Network interfaces and the IO system come from the real module, not the clone.
         var networkInterfaces = this.GetNetworkInterfaces(module).ToList();

         this.AddModuleIoSystem(device, moduleItem, networkInterfaces);

         return moduleItem;
      }
   }
}
