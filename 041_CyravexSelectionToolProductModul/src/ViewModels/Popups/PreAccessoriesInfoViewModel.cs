using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups
{
  /// <summary>
  /// Viewmodel für die Popup-Ansicht des PreAccessories
  /// </summary>
  public class PreAccessoriesInfoViewModel : SimpleInformationViewModel
  {
    #region Private Fields

    private bool _oldShowPreAccessoriesInfo;
    private bool _showPreAccessoriesInfo;

    #endregion

    #region Construction

    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="core"></param>
    public PreAccessoriesInfoViewModel(ConfiguratorCore core) : base(core, PopupTypes.PreAccessoriesInfo)
    {
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Spiegelt die Settings: PreAccessoriesInfo (_showPreAccessoriesInfo)
    /// </summary>
    public bool ShowPreAccessoriesInfo
    {
      get { return _showPreAccessoriesInfo; }
      set
      {
        _showPreAccessoriesInfo = value;
        RaisePropertyChanged(() => ShowPreAccessoriesInfo);
      }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Liest den Wert aus den Application-Settings und führt anschließend das Apply-Command aus,
    /// wenn die Information nicht mehr angezeigt werden soll.
    /// </summary>
    private void DefineMetaDatas()
    {
      // The stored setting is taken as the baseline so that closing without a change writes the
      // same value back.
      _oldShowPreAccessoriesInfo = ServiceHelper.AppSettings.ShowPreAccessoriesInfo;
      ShowPreAccessoriesInfo = _oldShowPreAccessoriesInfo;
      // Once the user chose not to see this information again, Apply runs immediately on refresh,
      // so the popup closes again right after it was opened and the flow goes on at once.
      if (!ShowPreAccessoriesInfo)
      {
        OnApplyCommandExecute();
      }
    }

    /// <summary>
    /// Kann das Apply-Command ausgeführt werden? (immer)
    /// </summary>
    /// <returns></returns>
    protected override bool OnApplyCommandCanExecute()
    {
      return true;
    }

    /// <summary>
    /// Führt die Handlung aus
    /// indem der alte Wert gesetzt wird
    /// </summary>
    protected override async void OnApplyCommandExecute()
    {
      // Only here is the checkbox value committed; a close that does not pass through Apply writes
      // back the value read at refresh instead.
      _oldShowPreAccessoriesInfo = ShowPreAccessoriesInfo;

      var task = ClosePopupCommand?.Execute(AdditionalInfos);
      if (task != null)
      {
        await task;
      }
    }

    /// <summary>
    /// Schließt das Popup
    /// </summary>
    /// <param name="obj"></param>
    internal override void OnClosePopupCommandExecute(object obj)
    {
      // The setting is written on every close, from the committed value rather than from the live
      // checkbox.
      ServiceHelper.AppSettings.ShowPreAccessoriesInfo = _oldShowPreAccessoriesInfo;
      base.OnClosePopupCommandExecute(obj);
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Initaliziert das ViewModel neu.
    /// </summary>
    public override void Refresh(object additionalInfos)
    {
      base.Refresh(additionalInfos);
      DefineMetaDatas();
    }

    #endregion
  }
}
