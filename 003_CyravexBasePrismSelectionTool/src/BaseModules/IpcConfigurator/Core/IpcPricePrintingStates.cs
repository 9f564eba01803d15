namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.Core
{
  /// <summary>
  /// Which prices the IPC export and print show.
  /// </summary>
  public enum IpcPricePrintingStates
  {
    #region Public Fields

    /// <summary>
    /// No price at all.
    /// </summary>
    NoPrices,

    /// <summary>
    /// Only the total price, no single option prices.
    /// </summary>
    OnlyTotalPrice,

    /// <summary>
    /// The total price and the single option prices.
    /// </summary>
    All,

    /// <summary>
    /// The total price and the single option prices, as All.
    /// </summary>
    Both,

    /// <summary>
    /// No price at all, as NoPrices.
    /// </summary>
    Nothing

    #endregion Public Fields
  }
}
