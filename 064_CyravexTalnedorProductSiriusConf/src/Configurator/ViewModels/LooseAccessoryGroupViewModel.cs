/*
 * Backs the loose-accessory group entry: the add command delegates to SiriusModel, and its enabled
 * state is re-queried whenever the core raises ModelChanged. The constructor subscribes to
 * ModelChanged, Refresh renews that subscription and Reset removes it.
 */
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;

using Microsoft.Practices.Prism.Commands;

using Cyravex.Talnedor.Product.SiriusConfigurator.Core;
using Cyravex.Windows.Prism;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Configurator.ViewModels
{
  public class LooseAccessoryGroupViewModel : ViewModelBase
  {
    private readonly IUserSelectionConfiguratorCore _core;
    private readonly SiriusModel _model;

    public LooseAccessoryGroupViewModel(IUserSelectionConfiguratorCore core, SiriusModel model, bool enabled)
    {
      _core = core;
      _core.ModelChanged += OnModelChanged;
      _model = model;
      Enabled = enabled;

      AddLooseAccessoryCommand = new DelegateCommand(OnAddLooseAccessoryCommandExecute, OnAddLooseAccessoryCommandCanExecute);
    }

    public DelegateCommand AddLooseAccessoryCommand { get; }

    public bool Enabled { get; }

    /// <summary>
    /// The getter always returns false. Setting the property only raises PropertyChanged, so a
    /// bound control reads false back.
    /// </summary>
    public bool Selected
    {
      get
      {
        return false;
      }
      set
      {
        RaisePropertyChanged(() => Selected);
      }
    }

    private bool OnAddLooseAccessoryCommandCanExecute()
    {
      return _model.CanAddLooseAccessory(_core);
    }

    private void OnAddLooseAccessoryCommandExecute()
    {
      _model.AddLooseAccessory(_core);
    }

    private void OnModelChanged()
    {
      AddLooseAccessoryCommand.RaiseCanExecuteChanged();
    }

    public override void Refresh()
    {
      base.Refresh();
      // Removing the handler before adding it keeps at most one handler from this instance, even
      // though the constructor already subscribed.
      _core.ModelChanged -= OnModelChanged;
      _core.ModelChanged += OnModelChanged;
    }

    public override void Reset()
    {
      // Unsubscribing stops the core from calling this view model's handler after the reset.
      _core.ModelChanged -= OnModelChanged;
      base.Reset();
    }
  }
}
