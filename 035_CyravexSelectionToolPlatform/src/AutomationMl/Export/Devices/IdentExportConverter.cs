using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Platform.AutomationMl.Helpers;
using Cyravex.SelectionTool.Platform.AutomationMl.Model;
using Cyravex.SelectionTool.Platform.AutomationMl.Model.AutomationMl;
using Cyravex.Collections;
using Device = Cyravex.Business.SelectionTool.Model.Device;

namespace Cyravex.SelectionTool.Platform.AutomationMl.Export.Devices
{
   /// <summary>
   /// Ident devices - especially mobile ones like MV440 - must be exported as single physical devices with an amount of 1.
   /// So they need their own export converter.
   /// </summary>
   internal class IdentExportConverter : ExportConverterBase
   {
      #region Constants and Fields

      // ReSharper disable InconsistentNaming
      private const string CentralRackName = @"Rack";
      /// <summary>
      /// The central rack is always exported as rack 0 named "Rack". Only this one rack is ever
      /// created.
      /// </summary>
      private const int CentralRackNumber = 0;
      // ReSharper restore InconsistentNaming

      #endregion

      /// <summary>
      /// Initializes a new instance of the <see cref="T:IdentExportConverter"/> class.
      /// </summary>
      /// <param name="solutionGraph">The solution graph.</param>
      /// <param name="productService">The product service.</param>
      /// <param name="profibusSystemCounter">The actual instance of ProfibusSystemCounter to recognize redundant Profibus systems.</param>
      public IdentExportConverter(ISolutionGraph solutionGraph, IProductService productService, ProfibusSystemCounter profibusSystemCounter)
         : base(solutionGraph, productService, profibusSystemCounter)
      {
      }

      /// <summary>
      /// Creates the rack item.
      /// </summary>
      /// <param name="article">The article which should be exported.</param>
      /// <returns>A new <see cref="DeviceItem"/> with the rack properties of the specified device.</returns>
      private DeviceItem CreateRackItem(Article article)
      {
         DeviceItem deviceItem = AutomationMlFactory.CreateDeviceItem(CentralRackName);

         AutomationMlAttributesHelper.AddRackPropertyValues(this.ProductService, article, CentralRackNumber, deviceItem);

         string amlRackTypeIdentifier = AutomationMlStructureHelper.GetAmlRackTypeIdentifier(article.Mlfb, this.ProductService);

         // An empty identifier keeps the type identifier set by the factory instead of clearing
         // it.
         if (!string.IsNullOrEmpty(amlRackTypeIdentifier))
         {
            deviceItem.TypeIdentifier = amlRackTypeIdentifier;
         }

         return deviceItem;
      }

      /// <summary>
      /// Gets the rack device items - from the highest rack down to the "last" rack.
      /// </summary>
      /// <param name="device">The device.</param>
      /// <param name="exportAccessories">if set to <see langword="true" />, accessories will be exported.</param>
      /// <returns>
      /// A sequence with all rack items as <see cref="DeviceItem"/>.
      /// </returns>
      protected override IEnumerable<DeviceItem> GetRackDeviceItems(Device device, bool exportAccessories)
      {
         // The central rack of an Ident device is the only device supported at the moment. (15.12.2014)
         Article centralRack = this.GetSupportedArticle(device);

         // If the device has no article from a supported group, no rack and no module are exported
         // for it.
         if (null == centralRack)
         {
            return Enumerable.Empty<DeviceItem>();
         }

         DeviceItem centralRackItem = this.CreateRackItem(centralRack);

         // Copying the existing elements keeps what the rack item already holds. The module item
         // is appended, not put in their place.
         var rackElements = centralRackItem.Elements.ToList();

         // The same article is exported twice: as the rack and as the single module inside it.
         DeviceItem centralRackModuleItem = this.CreateModuleItem(device, centralRack);

         this.AddAccessories(device, centralRack, centralRackModuleItem, exportAccessories);

         rackElements.Add(centralRackModuleItem);

         // Elements was only copied into a list, so the combined list must be written back here
         // for the module to appear.
         centralRackItem.InternalElement = rackElements.ToArray();

         // The result is a single-item sequence, because this converter produces exactly one rack.
         return centralRackItem.Yield();
      }

      /// <summary>
      /// Gets a supported article for the identchip export.
      /// For the first version of MV440 this is only the central rack.
      /// </summary>
      /// <param name="device">The device.</param>
      /// <returns>The supported <see cref="Article"/> if available; otherwise <see langword="null"/>.</returns>
      private Article GetSupportedArticle(Device device)
      {
         // The result is the first article, in GetArticles order, that belongs to any of these
         // groups. Other matching articles on the device are ignored. Null means nothing is
         // exported.
         return
            this.SolutionGraph.GetArticles(device).FirstOrDefault(
               art =>
               this.ProductService.IsMemberOfArticleGroup(art.Mlfb, "ReaderMv440") || 
               this.ProductService.IsMemberOfArticleGroup(art.Mlfb, "ReaderMv420") ||
               this.ProductService.IsMemberOfArticleGroup(art.Mlfb, "CommunicationModuleAsm456") ||
               this.ProductService.IsMemberOfArticleGroup(art.Mlfb, "ReaderRf680") ||
               this.ProductService.IsMemberOfArticleGroup(art.Mlfb, "ReaderRf685") ||
               this.ProductService.IsMemberOfArticleGroup(art.Mlfb, "ReaderRf200") ||
               this.ProductService.IsMemberOfArticleGroup(art.Mlfb, "ReaderRf300") ||
               this.ProductService.IsMemberOfArticleGroup(art.Mlfb, "ReaderRf600"));
      }
   }
}
