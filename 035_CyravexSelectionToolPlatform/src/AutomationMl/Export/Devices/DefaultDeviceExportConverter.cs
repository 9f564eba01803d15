namespace Cyravex.SelectionTool.Platform.AutomationMl.Export.Devices
{
   #region Using Directives

   using Cyravex.Business.SelectionTool.Model;
   using Cyravex.Business.SelectionTool.Services;

   #endregion

   /// <summary>
   /// The default device export converter - which does not handle any specific export conversions.
   /// </summary>
   internal class DefaultDeviceExportConverter : ExportConverterBase
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="DefaultDeviceExportConverter"/> class.
      /// </summary>
      /// <param name="solutionGraph">The solution graph.</param>
      /// <param name="productService">The product service.</param>
      /// <param name="profibusSystemCounter">The actual instance of ProfibusSystemCounter to recognize redundant Profibus systems.</param>
      public DefaultDeviceExportConverter(ISolutionGraph solutionGraph, IProductService productService, ProfibusSystemCounter profibusSystemCounter)
         : base(solutionGraph, productService, profibusSystemCounter)
      {
      }
   }
}
