/*
 * Backs a dialog that shows a given title and text plus, optionally, the name of a result file.
 * Its command opens Windows Explorer with that file selected. The command is enabled only while
 * the path is non-empty and the file exists. The handler checks this again before starting the
 * process and logs any failure instead of rethrowing it.
 */
using System;
using System.IO;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Logging;
using Cyravex.Text;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Program.Modules.Editions.ViewModel.Dialogs
{
  public class ImportResultDialogViewModel : ViewModelBase
  {
    #region Constructors

    public ImportResultDialogViewModel(ILogger logger, string dialogTitle, string dialogText, string filePath)
    {
      _logger = logger;
      DialogTitle = dialogTitle;
      DialogText = dialogText;
      _filePath = filePath;

      OpenFilePathCommand = new DelegateCommand(OnOpenFilePathCommandExecute, OnOpenFilePathCommandCanExecute);
    }
    #endregion

    #region Properties

    public string DialogText
    {
      get;
      private set;
    }

    public string DialogTitle
    {
      get;
      private set;
    }

    public string FileName
    {
      get
      {
        // Path.GetFileName drops the directories, for example "C:\\logs\\x.txt" gives "x.txt". A
        // null or empty path yields null.
        return !string.IsNullOrEmpty(_filePath) ? Path.GetFileName(_filePath) : null;
      }
    }

    public DelegateCommand OpenFilePathCommand
    {
      get;
      private set;
    }

    #endregion

    #region Functions

    private bool OnOpenFilePathCommandCanExecute()
    {
      return !string.IsNullOrEmpty(_filePath) && File.Exists(_filePath);
    }

    private void OnOpenFilePathCommandExecute()
    {
      // This is checked again because the file can disappear after the command's enabled state was
      // last evaluated.
      if (!OnOpenFilePathCommandCanExecute())
        return;

      try
      {
        // The /select switch opens the containing folder with the file highlighted. The quotes
        // keep a path with spaces as one argument.
        System.Diagnostics.Process.Start("explorer.exe", "/select,\"" + _filePath + "\"");
      }
      catch (Exception ex)
      {
        // The exception is wrapped and logged, so a failing Explorer start does not propagate out
        // of the command.
        _logger.Error(new EditionException("Could not open Edition log file.", ex), this);
      }
    }
    #endregion

    #region Preallocations

    private readonly ILogger _logger;
    private readonly string _filePath;

    #endregion
  }
}
