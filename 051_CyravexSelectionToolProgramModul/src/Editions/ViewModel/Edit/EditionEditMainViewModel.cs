/*
 * Coordinates editing of one edition through six page view models that all work on the same
 * edition object, starting on the general page. Save first requires a non-empty name from the
 * general page and prepares the edition directories. It then saves each page that reports changes,
 * or every page when an existing edition's name was changed. Only if some page saved does it stamp
 * the modification time, persist the edition, delete the directory under the old name when its
 * path differs, and reselect the edition if it was the active one. Cancel and Save both end by
 * raising Finished with whether anything was saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.ComponentModel;
using Cyravex.DesignPatterns;
using Cyravex.Logging;
using Cyravex.SelectionTool.Program.Modules.Editions.ValueObject;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Program.Modules.Editions.ViewModel.Edit
{
  class EditionEditMainViewModel : ViewModelBase
  {
    #region Constructors

    public EditionEditMainViewModel(Cyravex.Business.SelectionTool.Services.Editions.Edition edition)
    {
      _edition = edition;

      RegistCommands();

      Views = CreateViewModelList();
      // The general page is first in the list, so the editor opens on it. CreateViewModelList also
      // assigns the three page properties.
      ActualView = Views.First();
      }

    #endregion

    #region Properties

    public EditionEditViewModelBase ActualView
    {
      get { return _actualView; }
      set
      {
        if (Equals(value, _actualView)) return;
        _actualView = value;
        RaisePropertyChanged(() => ActualView);
      }
    }

    public ArticlesViewModel ArticlesViewModel
    {
      get; 
      private set;
    }

    #endregion

    #region Properties

    public DelegateCommand CancelCommand
    {
      get;
      private set;
    }

    public DeviceTypesViewModel DeviceTypesViewModel { get; private set; }

    public GeneralViewModel GeneralViewModel
    {
      get; 
      private set;
    }

    /// <summary>
    /// The new name is the general page's current input. The edition object's own Name still gives
    /// the previous name until the pages are saved.
    /// </summary>
    private string NewEditionName => GeneralViewModel.Name;

    public DelegateCommand SaveCommand
    {
      get;
      private set;
    }

    public IEnumerable<EditionEditViewModelBase> Views
    {
      get { return _views; }
      set
      {
        if (Equals(value, _views)) return;
        _views = value;
        RaisePropertyChanged(() => Views);
      }
    }

    #endregion

    #region Eventhandling

    public event Action<bool> Finished;

    #endregion

    #region Methods

    /// <summary>
    /// Returns false after showing an error box when the name is null or empty. A name of only
    /// whitespace passes.
    /// </summary>
    private bool CheckNewEditionName()
    {
      if (!string.IsNullOrEmpty(NewEditionName))
        return true;

      var textProvider = ServiceLocator.Current.GetInstance<ITextProvider<string>>();
      var errorMessage = textProvider.GetText("Editions.EditionNameNullError.Message");
      var errorTitle = textProvider.GetText("Editions.EditionNameNullError.Title");
      var dialogService = ServiceLocator.Current.GetInstance<IDialogService>();
      dialogService.ShowMessageBox(errorMessage, errorTitle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
      return false;
    }

    private IEnumerable<EditionEditViewModelBase> CreateViewModelList()
    {
      // Every page receives the same edition instance, so pages saved in turn all write into one
      // object.
      GeneralViewModel = new GeneralViewModel(_edition);
      ArticlesViewModel = new ArticlesViewModel(_edition);
      DeviceTypesViewModel = new DeviceTypesViewModel(_edition);
      var allViews = new List<EditionEditViewModelBase>
      {
        GeneralViewModel,
        ArticlesViewModel,
        DeviceTypesViewModel,
        new GraphicsViewModel(_edition),
        new TextsViewModel(_edition),
        new ModulesViewModel(_edition)
      };
      return allViews;
    }

    public override void Dispose()
    {
      // Disposing only clears the two command references through Reset.
      Reset();
    }

    private void OnCancelCommandExecute()
    {
      OnFinished(false);
    }

    protected virtual void OnFinished(bool changed)
    {
      Finished?.Invoke(changed);
    }

    private void OnSaveCommandExecute()
    {
      if (!CheckNewEditionName())
        return;

      // This is the edition's name before saving, read before any page writes to the edition.
      var oldEditionsDirectoryName = _edition.Name;
      // For example, an old name "A" and a new name "B" give true, and every page is then saved
      // below even if it has no own changes. A null or empty old name always gives false.
      var hasEditionNameChanged = !string.IsNullOrEmpty(oldEditionsDirectoryName) && NewEditionName != oldEditionsDirectoryName;
      // If the directories cannot be prepared, the save stops here without raising Finished.
      if (!EditionHelper.CreateMainEditionDirectoryAndEditionDirectory(NewEditionName, oldEditionsDirectoryName))
        return;

      var hasViewModelsChanges = false;
      // Every page is visited. The flag becomes true as soon as any page saves.
      foreach (var view in Views)
      {
        if (hasEditionNameChanged || view.HasChanges())
        {
          hasViewModelsChanges = true;
          view.Save();
        }
      }
      if (hasViewModelsChanges)
      {
        var editionsService = ServiceLocator.Current.GetInstance<IEditionsService>();
        var localeApp = ServiceLocator.Current.GetInstance<Base.Locale.ILocaleAppComponent>();
        var appSettings = ServiceLocator.Current.GetInstance<IAppSettings>();

        // The timestamp is formatted with the culture reported by the locale component.
        _edition.ModifiedDateTime = DateTime.Now.ToString(localeApp.CurrentCulture);
        editionsService.SaveEdition(_edition, oldEditionsDirectoryName);

        // if the edition name is renamed, delete the edition directory with the old name
        if (
          !string.IsNullOrEmpty(oldEditionsDirectoryName) &&
          EditionHelper.GetEditionDirectoryPath(_edition.Name) != EditionHelper.GetEditionDirectoryPath(oldEditionsDirectoryName))
          editionsService.DeleteEdition(oldEditionsDirectoryName, false);

        // This runs whenever the old name was the active edition, so with an unchanged name the
        // same edition is set active again.
        if (!string.IsNullOrEmpty(oldEditionsDirectoryName) && appSettings.ActualEdition == oldEditionsDirectoryName)
          editionsService.SetActualEdition(_edition.Name, ChangeEditionReason.Manually);
      }
      // False here means no page had changes, the same value Cancel sends.
      OnFinished(hasViewModelsChanges);
    }

    public void RegistCommands()
    {
      SaveCommand = new DelegateCommand(OnSaveCommandExecute);
      CancelCommand = new DelegateCommand(OnCancelCommandExecute);
    }

    public override void Reset()
    {
      // After this, both commands are null until RegistCommands is called again.
      SaveCommand = null;
      CancelCommand = null;
    }

    #endregion

    #region Members

    private EditionEditViewModelBase _actualView;
    private readonly Cyravex.Business.SelectionTool.Services.Editions.Edition _edition;

    private IEnumerable<EditionEditViewModelBase> _views;

    #endregion
  }
}
