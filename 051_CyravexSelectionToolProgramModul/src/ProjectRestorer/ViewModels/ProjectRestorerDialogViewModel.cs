/*
 * Backs the modal restore dialog. It takes its own presenter from the restorer factory, and both
 * the presenter's close request and the close button command end in setting CloseSignal. The
 * owning module listens for the change notification of CloseSignal to tear the dialog down.
 * Dispose unhooks from the presenter, disposes it and then resets.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectRestorer;
using Cyravex.Base.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Program.Modules.ProjectRestorer.ViewModels
{
  public class ProjectRestorerDialogViewModel : ModuleViewModelBase
  {
    #region Constructors

    public ProjectRestorerDialogViewModel() : base(ApplikationModuleName)
    {
      ProjectRestorerPresenter = ProjectRestorerFactory.GetProjectRestorerPresenter();
      // The presenter can request closing by itself. This subscription lasts until Dispose removes
      // it.
      ProjectRestorerPresenter.RaiseCloseDialog += OnButtonCloseCommandExecute;
      OnButtonCloseCommand = new DelegateCommand(OnButtonCloseCommandExecute);
    }

    #endregion

    #region Properties

    public bool CloseSignal
    {
      get { return _closeSignal; }
      set
      {
        // There is no equality check, so setting true again still raises a change notification.
        _closeSignal = value;
        RaisePropertyChanged(() => CloseSignal);
      }
    }

    public DelegateCommand OnButtonCloseCommand
    {
      get; 
      set;
    }

    public IProjectRestorerPresenter ProjectRestorerPresenter
    {
      get; 
      set;
    }

    public string Title
    {
      get { return _title; }
      set
      {
        if (_title == value) return;
        _title = value;
        RaisePropertyChanged(() => Title);
      }
    }

    #endregion

    #region Methods

    public override void Dispose()
    {
      base.Dispose();

      // The null check covers a presenter property that was replaced with null through its public
      // setter.
      if (ProjectRestorerPresenter != null)
      {
        ProjectRestorerPresenter.RaiseCloseDialog -= OnButtonCloseCommandExecute;
        ProjectRestorerPresenter.Dispose();
      }

      Reset();
    }

    private void OnButtonCloseCommandExecute()
    {
      CloseSignal = true;
    }

    #endregion

    #region Constants

    public const string ApplikationModuleName = "ProjectRestorer";
    /// <summary>
    /// Listeners compare a changed property name against this value, so renaming CloseSignal keeps
    /// them matching.
    /// </summary>
    internal const string CloseSignalChanged = nameof(CloseSignal);

    #endregion

    #region Members

    private bool _closeSignal;
    private string _title;

    #endregion
  }
}
