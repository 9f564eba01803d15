namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Printing.ValueObjects
{
  /// <summary>
  /// Represents an ipc option for the ipc group.
  /// </summary>
  public class IpcOptionObject
  {
    /// <summary>
    /// Gets or sets the according mlfb digit off the ipc option.
    /// </summary>
    public string MlfbDigit { get; set; }

    /// <summary>
    /// Gets or sets the ipc option text.
    /// </summary>
    public string Option { get; set; }

    /// <summary>
    /// Gets or sets the price of the ipc option.
    /// </summary>
    public string Price { get; set; }

    /// <summary>
    /// Gets or sets the price of the ipc option with discount.
    /// </summary>
    public string PriceWithDiscount { get; set; }
  }
}
