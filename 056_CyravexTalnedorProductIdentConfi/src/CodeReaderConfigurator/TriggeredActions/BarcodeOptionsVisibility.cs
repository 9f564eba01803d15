/*
 * Shows the barcode line size and barcode quality options only while barcode identification is
 * both visible and switched on.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
  internal class BarcodeOptionsVisibility : IdentTriggeredActionBase
  {
    public BarcodeOptionsVisibility(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
    {
    }

    public override IEnumerable<string> Triggers
    {
      get
      {
        yield return "IdentifyBarcode";
      }
    }

    public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
    {
      var identifyBarcodeOption = CodeReaderStructureHelper.GetIdentifyBarcodeOption(model);
      // A hidden identify-barcode option counts as off even if its stored value is true, so both
      // dependent options hide along with it.
      var identifyBarcode = identifyBarcodeOption.Visible && identifyBarcodeOption.ValueIsEqualTo(true);

      CodeReaderStructureHelper.GetBarcodeLineSizeOption(model).Visible = identifyBarcode;
      CodeReaderStructureHelper.GetCodeQualityBarcodeOption(model).Visible = identifyBarcode;
    }
  }
}
