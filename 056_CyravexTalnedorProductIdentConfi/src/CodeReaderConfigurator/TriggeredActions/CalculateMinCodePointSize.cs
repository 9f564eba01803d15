/*
 * Sets the minimum code point size to the smallest of five size options on the system page, and
 * recomputes whenever any of those options changes.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator.TriggeredActions
{
  internal class CalculateMinCodePointSize : IdentTriggeredActionBase
  {
    public CalculateMinCodePointSize(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) : base(serviceWrapper, modelInitializer)
    {
    }

    public override IEnumerable<string> Triggers
    {
      get
      {
        yield return "CodePointSizeDmc";
        yield return "BarcodeLineSize";
        yield return "TextSize";
        yield return "CodePointSizeVerification";
        yield return "MinStructureSizePatternMatching";
      }
    }

    public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
    {
      var minCodePointSize = CodeReaderStructureHelper.GetMinCodePointSizeOption(model);

      // Reuses the trigger names as option names, so every added trigger also joins the minimum.
      // Five values mean Min never sees an empty sequence. Example: visible DMC 0.25, hidden
      // barcode, visible but unset text, and the others hidden give min(0.25, 1000, 1000, 1000,
      // 1000) = 0.25.
      var minPixelPerDot =
        (from trigger in Triggers
         let option = UserSelectionStructureHelper.GetOptionOnPage(model, "SystemPage", trigger)
         select GetPixelPerDot(option)
        ).Min();

      minCodePointSize.Value = minPixelPerDot;
    }

    /// <summary>
    /// Uses 1000 as a ceiling for options that should not count: hidden, unset, or neither int nor
    /// double. Int values widen to double. If all five options are excluded this way, the result is
    /// 1000.
    /// </summary>
    private static double GetPixelPerDot(UserSelectionConfiguratorBusinessObject option)
    {
      if (!option.Visible)
        return 1000;

      var intValue = option as UserSelectionConfiguratorOptionalInt;
      if (null != intValue)
        return intValue.GetValueOrDefault(1000);

      var doubleValue = option as UserSelectionConfiguratorOptionalDouble;
      if (null != doubleValue)
        return doubleValue.GetValueOrDefault(1000.0);

      return 1000;
    }
  }
}
