using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups
{
  /// <summary>
  /// ViewModel für das Fehlermeldungs- Popup.
  /// </summary>
  public class ErrorViewModel : BasePopupViewModel
  {
    #region Construction

    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="core"></param>
    public ErrorViewModel(ConfiguratorCore core) : base(core, PopupTypes.Error)
    {
    }

    #endregion
  }
}
