namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Printing.ValueObjects
{
  /// <summary>
  /// Represents an ipc for printing.
  /// </summary>
  public class IpcPrintObject
  {
    /// <summary>
    /// Gets or sets an device image which represents the ipc.
    /// </summary>
    public byte[] DeviceImage { get; set; }

    /// <summary>
    /// Gets or sets the original calculated mlfb-articles list price.
    /// </summary>
    public string DevicePrice { get; set; }

    /// <summary>
    /// Gets or sets the translated <see cref="Cyravex.Base.Locale.AppComponents.Header.DevicePrice"/> text.
    /// </summary>
    public string DevicePriceText { get; set; }

    /// <summary>
    /// Gets or sets the device type id text off the ipc.
    /// </summary>
    public string DeviceType { get; set; }

    /// <summary>
    /// Gets or sets the ipc list price.
    /// </summary>
    public string EditIpcPrice { get; set; }

    /// <summary>
    /// Gets or sets the translated <see cref="Cyravex.Base.Locale.AppComponents.Header.DevicePricePlusCombinationPrice"/> text.
    /// </summary>
    public string EditIpcPriceText { get; set; }

    /// <summary>
    /// Gets or sets an ipc configuration for printing.
    /// </summary>
    public IpcConfigurationPrintObject IpcConfigurationPrintObject { get; set; }

    /// <summary>
    /// Gets or sets the according ipc mlfb.
    /// </summary>
    public string Mlfb { get; set; }

    /// <summary>
    /// Gets or sets the translated <see cref="Cyravex.Base.Locale.AppComponents.Header.WarrentyHeader"/> text.
    /// </summary>
    public string WarrentyHeaderText { get; set; }

    /// <summary>
    /// Gets or sets the warrenty text information of the ipc article.
    /// </summary>
    public string WarrentyText { get; set; }
  }
}
