namespace Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels
{
  using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
  using Cyravex.SelectionTool.Product.PlantConfigurator.ValueObjects;
  using Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels.Popups;
  using Cyravex.SelectionTool.Product.PlantConfigurator.Views.Popups;
  using Cyravex.ServiceLocation;
  using Cyravex.Talnedor.Base.UserSelection.Engine;
  using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
  using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
  using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
  using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
  using Cyravex.Windows.Prism.Popup;
  using Microsoft.Practices.Prism.Commands;
  using System.ComponentModel;

  public class CentralModulesPageViewModel : PageViewModel
  {
    #region Fields (4) 

    private string _communicationType;
    private IPopupService _popupService;

    private bool _modifyingArticle;
    private readonly object _modifyArticleLock = new object();

    #endregion Fields 

    #region Constructors (1) 

    public CentralModulesPageViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition pageModel) : base(core, pageModel, "PlantConfigurator", "/Product.PlantConfigurator;component/Views/Icons/")
    {
      PanelOptions = new PanelOptionsViewModel(Core, CompositionModel);

      OnModelChanged();
      DefineServices();

      ModifyArticleCommand = new DelegateCommand<ModuleRowViewModel>(OnModifyArticleCommandExecute);
      RemoveArticleCommand = new DelegateCommand<ModuleRowViewModel>(OnRemoveArticleCommandExecute);
    }

    #endregion Constructors 

    #region Properties (12) 

    [UserSelectionTextOption("FrontPlug", OptionStringDisplayTypes.ErrorWarningHint, false)]
    public TextOptionViewModel FrontPlugOption { get; set; }

    public string CommunicationType
    {
      get
      {
        return _communicationType;
      }
      private set
      {
        if (value == _communicationType)
        {
          return;
        }
        _communicationType = value;
        RaisePropertyChanged(() => CommunicationType);
      }
    }

    public override bool DisableIfInvisible => false;

    public DelegateCommand<ModuleRowViewModel> ModifyArticleCommand { get; }

    public PanelOptionsViewModel PanelOptions { get; }

    public DelegateCommand<ModuleRowViewModel> RemoveArticleCommand { get; }

    public override bool ShowDescription
    {
      get
      {
        return base.ShowDescription;
      }

      set
      {
        base.ShowDescription = value;
        PanelOptions.ShowDescription = base.ShowDescription;
        RaisePropertyChanged(() => ShowDescription);
      }
    }

    /// <summary>
    /// Depends on the front plug selection, so OnOptionChanged raises its change notification after
    /// every option change.
    /// </summary>
    public bool ShowScrewContactsInfo => FrontPlugOption.SelectedValue == "ScrewContacts";

    [UserSelectionList("Modules")]
    public ObservableUserSelectionList Modules { get; set; }

    #endregion Properties 

    #region Methods (11) 

    private void DefineServices()
    {
      ////Check if the service locator was initialized (e.g. in the viewmodel consumer tests it is not).
      var serviceLocator = ServiceLocator.Current;
      if (serviceLocator == null)
      {
        return;
      }

      _popupService = serviceLocator.GetInstance<IPopupService>();
    }

    private void OnModelChanged()
    {
      // CommunicationType keeps its last value when the model has no communication option.
      var communicationOption = StructureHelper.GetCommunicationOption(Core.Model);
      if (communicationOption.HasValue)
      {
        CommunicationType = communicationOption.Value;
      }
    }

    /// <summary>
    /// Opens the article chooser for an existing row, or for a new row when module is null.
    /// </summary>
    private void OnModifyArticleCommandExecute(ModuleRowViewModel module)
    {
      //Limit to one selection at a time
      lock (_modifyArticleLock)
      {
        // A second call while the chooser is open returns at once, so only one chooser is shown at
        // a time.
        if (_modifyingArticle)
        {
          return;
        }

        _modifyingArticle = true;
      }


      //open a transaction only there to be sure that the already selected values are not overwritten.
      //Next boolean technology modules with default ports are added and other tech modules with a selected back plane bus get it default value.
      Core.OpenTransaction();

      // Taken before the chooser can change anything, so Cancel can restore the earlier values;
      // null for a new row.
      var backup = module?.GetBackup();

      var isNew = false;
      // A new element is created in the list first so the chooser has a row to edit; Cancel
      // removes it again.
      if (module == null)
      {
        module = new ModuleRowViewModel(Core, Modules.CreateNewElement());
        module.Refresh();
        isNew = true;
      }

      var articleChooserViewModel = new ArticleChooserViewModel(module, ArticleChooserTypes.CentralModules);
      // Throws when DefineServices found no service locator, because _popupService then stays
      // null.
      var result = _popupService.ShowModal<ArticleChooserPopupView>(articleChooserViewModel).ResultState;
      if (result == PopupCloseStates.Cancel)
      {
        if (isNew)
        {
          Core.RemoveListElement(module.ListElementModel);
        }
        else
        {
          module.SetBackup(backup);
        }
      }

      // The transaction is closed on both Cancel and accept, so every opened transaction is also
      // closed.
      Core.CloseTransaction();

      //Reset altereted module because selected article might have changed its data -> compositions are not reflected to the UI View Model (only calculated values are reflected).
      if (isNew)
      {
        module.Reset();
      }

      // Reached only when no exception occurred; an exception leaves the flag set and blocks later
      // calls.
      lock (_modifyArticleLock)
      {
        _modifyingArticle = false;
      }
    }

    private void OnRemoveArticleCommandExecute(ModuleRowViewModel module)
    {
      // A null row is ignored, unlike the modify command where null means add a new row.
      if (module == null)
      {
        return;
      }

      //The modules have to be removed before resetting (in ArticleViewModel), because resetting can change the quantity, which raises the listchanged event and accesses the parent module -> which is null
      Core.RemoveListElement(module.ListElementModel);
      module.Reset();
    }

    protected override void OnOptionChanged(object sender, PropertyChangedEventArgs e)
    {
      base.OnOptionChanged(sender, e);
      RaisePropertyChanged(() => ShowScrewContactsInfo);
    }

    #endregion Methods 

    #region Interfaces

    /// <inheritdoc />
    public override void Refresh()
    {
      base.Refresh();
      PanelOptions.Refresh();

      // Subscribed on every Refresh and removed in Reset; a second Refresh without a Reset in
      // between adds the handler twice.
      Core.ModelChanged += OnModelChanged;
    }

    /// <inheritdoc />
    public override void Reset()
    {
      // Unsubscribed before the children are reset so model changes during the reset do not update
      // CommunicationType.
      Core.ModelChanged -= OnModelChanged;

      PanelOptions.Reset();
      base.Reset();
    }

    #endregion
  }
}
