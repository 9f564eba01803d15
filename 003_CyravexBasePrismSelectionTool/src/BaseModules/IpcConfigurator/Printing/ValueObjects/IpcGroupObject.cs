using System.Collections.Generic;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Printing.ValueObjects
{
  /// <summary>
  /// Represents a group for the ipc printing object.
  /// </summary>
  public class IpcGroupObject
  {
    /// <summary>
    /// Gets or sets the header for the ipc group.
    /// </summary>
    public string Header { get; set; }

    /// <summary>
    /// Gets or sets the available ipc options off the ipc group.
    /// </summary>
    public IList<IpcOptionObject> IpcOptions { get; set; }

    /// <summary>
    /// Gets or sets a string of all mlfb position texts seperated by a comma.
    /// 
    /// <code>A,B,4</code>
    /// </summary>
    public string MlfbPositionsText { get; set; }

    /// <summary>
    /// Gets or sets the price of the ipc group, with discount when one exists.
    /// </summary>
    public string Price { get; set; }

    /// <summary>
    /// Gets or sets the price of the ipc group with out discount, set only when a discount exists
    /// (the column headed by <see cref="IpcConfigurationPrintObject.PriceWithDiscountText"/>).
    /// </summary>
    public string PriceWithDiscount { get; set; }

    /// <summary>
    /// Gets or sets the selected ipc option text.
    /// </summary>
    public string SelectedOption { get; set; }
  }
}
