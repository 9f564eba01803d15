/*
 * Backs a dialog that picks a separator character. Four check flags, with semicolon preset to
 * true, are reduced to one separator string. The close command sets ToBeClosed, the only property
 * here that raises a change notification.
 */
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Program.Modules.Editions.ViewModel.Dialogs
{
  public class CsvSeparatorDialogViewModel : ViewModelBase
  {
    #region Constructors

    public CsvSeparatorDialogViewModel()
    {
      SemicolonChecked = true;

      CloseCommand = new DelegateCommand(OnCloseCommandExecute);
    }

    #endregion

    #region Properties

    public DelegateCommand CloseCommand
    {
      get; 
      private set;
    }

    public bool CommaChecked
    {
      get; 
      set;
    }

    public string SelectedSeparator
    {
      // The flags are read in a fixed priority: space, then tab, then comma. If none of those is
      // set, the result is a semicolon even when SemicolonChecked is false. For example,
      // TabChecked and CommaChecked both true give a tab.
      get
      {
        if (SpaceChecked)
          return " ";
        else if (TabChecked)
          return "\t";
        else if (CommaChecked)
          return ",";
        else
          return ";";
      }
    }

    public bool SemicolonChecked
    {
      get; 
      set;
    }

    public bool SpaceChecked
    {
      get; 
      set;
    }

    public bool TabChecked
    {
      get; 
      set;
    }

    public bool ToBeClosed
    {
      get { return _toBeClosed; }
      set
      {
        // Setting true a second time raises no further notification, so listeners see the close
        // request once.
        if (value.Equals(_toBeClosed)) return;
        _toBeClosed = value;
        RaisePropertyChanged(() => ToBeClosed);
      }
    }

    #endregion

    #region Methods

    private void OnCloseCommandExecute()
    {
      ToBeClosed = true;
    }

    #endregion

    #region Members

    private bool _toBeClosed;

    #endregion
  }
}
