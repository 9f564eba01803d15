using System.Collections.Generic;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Printing.ValueObjects
{
  /// <summary>
  /// Represents an ipc configuration for printing.
  /// </summary>
  public class IpcConfigurationPrintObject
  {
    /// <summary>
    /// Gets or sets the selected ipc options grouped by there according ipc groups.
    /// </summary>
    public IList<IpcGroupObject> Groups { get; set; }

    /// <summary>
    /// Gets or sets the translated <see cref="Cyravex.Base.Locale.AppComponents.Header.Group"/> text.
    /// </summary>
    public string GroupText { get; set; }

    /// <summary>
    /// Gets or sets the translated <see cref="Cyravex.Base.Locale.AppComponents.Header.Option"/> text.
    /// </summary>
    public string OptionText { get; set; }

    /// <summary>
    /// Gets or sets the translated <see cref="Cyravex.Base.Locale.AppComponents.Header.Price"/> text.
    /// </summary>
    public string PriceText { get; set; }

    /// <summary>
    /// Gets or sets the translated <see cref="Cyravex.Base.Locale.AppComponents.Header.PriceWithDiscount"/> text.
    /// </summary>
    public string PriceWithDiscountText { get; set; }
  }
}
