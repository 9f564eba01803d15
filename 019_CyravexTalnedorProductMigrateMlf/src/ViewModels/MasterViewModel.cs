/*
 * Runs a wizard dialog that reads product codes from one column of an Excel sheet or CSV file,
 * asks the migration service for successor codes, and writes the results to a new file or back
 * into the source file. The source-file command loads sheet names and starts an asynchronous read
 * that fills TableNames, ColumnNames and _loadedResultTable. The start command gathers the
 * column's values and calls GetMappingsForMultibleMlfb. That callback combines the results with
 * the table on a background task, and the continuation hands the table to the file writer.
 * Commands exist only after RegistCommands and are nulled by Reset, and the two "Finished" flags
 * gate them through RefreshCanExecute.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;

using Microsoft.Practices.Prism.Commands;

using Cyravex.Base.Locale;
using Cyravex.Base.Windows.Prism;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;

using Mlfbs = Cyravex.Business.SelectionTool.Model.Mlfbs;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.Services;

using Cyravex.IO.Excel;

using Cyravex.SelectionTool.Platform.Data.XmlService;

using Cyravex.Talnedor.Product.MigrateMlfbsWizard.Helper;

using Cyravex.Windows;
using Cyravex.Windows.Prism;

namespace Cyravex.Talnedor.Product.MigrateMlfbsWizard.ViewModels
{
  public class MasterViewModel : DialogViewModelBase
  {
    #region Fields

    /// <summary>
    /// Passed to the base constructor as the module name.
    /// </summary>
    public const string ApplikationModuleName = "MigrateMlfbsWizard";

    private readonly MigrateMlfbsWizardModel _migrateMlfbsWizardModel;

    private const string XlsExtension = "xls";

    private const string XlsxExtension = "xlsx";

    /// <summary>
    /// These keys are resolved through TextAppComponent.GetText, and the resolved texts also serve
    /// as the result column headers. Column matching therefore depends on the texts of the current
    /// language.
    /// </summary>
    private const string SourceMlfbs = "MigrateMlfbsWizard.SourceMlfbs";

    private const string ResultMlfbs = "MigrateMlfbsWizard.ResultMlfbs";

    private const string ResultArticleText = "MigrateMlfbsWizard.ResultArticleText";

    private const string ResultComment = "MigrateMlfbsWizard.ResultComment";

    private const string MlfbNotFound = "MigrateMlfbsWizard.MlfbNotFound";

    private const string NoValidMlfb = "MigrateMlfbsWizard.NoValidMlfb";

    private const string FileIsInUseTitle = "MigrateMlfbsWizard.FileIsInUseTitle";

    private const string FileIsInUseMessage = "MigrateMlfbsWizard.FileIsInUseMessage";

    private const string CompetitionMigratorDescription = "CompetitionMigrator.Description";

    private const string CompetitionMigratorDescriptionUrl = "https://support.migration-portal.example/cs/document/85667836?caller=view&lc=de-WW";

    private const string CompetitionMigratorDirect = "CompetitionMigrator.Direct";

    /// <summary>
    /// The placeholder is filled with "de" or "en" by IntranetItems.
    /// </summary>
    private const string CompetitionMigratorDirectUrl = "http://www.migration-portal.example/ET200Migrator/member/ET200Migrator.aspx?lang={0}";

    private IEnumerable<string> _columnNames;

    /// <summary>
    /// Table last handed to the file writer, renamed to the selected sheet.
    /// </summary>
    private DataTable _combinedResult;

    /// <summary>
    /// Starts true so the start command can run before any migration; it is false while migrating
    /// and writing.
    /// </summary>
    private bool _migrationAndSavingOfFileFinished = true;

    /// <summary>
    /// New-file mode is the default, so a target path has to be chosen before starting.
    /// </summary>
    private bool _resultAsNewFile = true;

    private bool _selectionOfSourceFileFinished = true;

    private FileDialogFilterTuple _fileDialogFilterCsv;

    private FileDialogFilterTuple _fileDialogFilterExcel;

    private FileType _fileType;

    /// <summary>
    /// Table from the last successful read. It supplies the codes to migrate and, in in-place mode,
    /// is copied as the basis for the output.
    /// </summary>
    private DataTable _loadedResultTable;

    private IList<KeyValuePair<string, MigrationTargetInfo>> _migrationResult;

    private string _selectedColumnName;

    private string _selectedTableName;

    private bool _showMigrationStatusText;

    private string _sourceFilePath;

    private IEnumerable<string> _tableNames;

    private string _targetFilePath;

    private ILocaleAppComponent _localeAppComponent;

    #endregion

    #region Ctor

    /// <summary>
    /// The file filters are built here because they need the model's text component.
    /// </summary>
    public MasterViewModel(MigrateMlfbsWizardModel migrateMlfbsWizardModel, ILocaleAppComponent localeAppComponent) : base(ApplikationModuleName)
    {
      _migrateMlfbsWizardModel = migrateMlfbsWizardModel;
      _localeAppComponent = localeAppComponent;
      InitFileFilter();
    }

    #endregion

    #region Properties

    /// <summary>
    /// The Equals check only skips a reassignment of the same sequence. The setter calls Contains,
    /// so it expects a non-null sequence.
    /// </summary>
    public IEnumerable<string> ColumnNames
    {
      get
      {
        return _columnNames;
      }
      set
      {
        if (Equals(value, _columnNames))
        {
          return;
        }
        _columnNames = value;
        // When the chosen column is not in the new list, the selection is cleared. Going through
        // the setter also hides the status text and refreshes the commands.
        if (!_columnNames.Contains(SelectedColumnName))
        {
          SelectedColumnName = null;
        }
        RaisePropertyChanged(() => ColumnNames);
      }
    }

    public IEnumerable<IntranetItemViewModel> IntranetItems
    {
      get
      {
        // German cultures get "de" and every other culture gets "en"; a new list is built on each
        // get.
        var competitionMigratorUrl = string.Format(CompetitionMigratorDirectUrl, _localeAppComponent.CurrentCulture.TwoLetterISOLanguageName.Equals("de", StringComparison.CurrentCultureIgnoreCase) ? "de" : "en");

        return new List<IntranetItemViewModel>
               {
                 new IntranetItemViewModel(_migrateMlfbsWizardModel, CompetitionMigratorDirect, competitionMigratorUrl),
                 new IntranetItemViewModel(_migrateMlfbsWizardModel, CompetitionMigratorDescription, CompetitionMigratorDescriptionUrl)
               };
      }
    }

    public bool IsIntranet
    {
      get
      {
        return _migrateMlfbsWizardModel.CommercialService.IsSiemensIntranet;
      }
    }

    public bool MigrationAndSavingOfFileFinished
    {
      get
      {
        return _migrationAndSavingOfFileFinished;
      }
      set
      {
        _migrationAndSavingOfFileFinished = value;
        RaisePropertyChanged(() => MigrationAndSavingOfFileFinished);
      }
    }

    public bool ResultAsNewFile
    {
      get
      {
        return _resultAsNewFile;
      }
      set
      {
        _resultAsNewFile = value;
        // In-place mode points the target at the source, and new-file mode clears it so the user
        // must pick one. For example, unchecking with source C:\a.xlsx sets the target to
        // C:\a.xlsx.
        TargetFilePath = !value ? SourceFilePath : string.Empty;

        RefreshCanExecute();

        RaisePropertyChanged(() => ResultAsNewFile);

        ShowMigrationStatusText = false;
      }
    }

    public DelegateCommand SelectSourceFileCommand { get; private set; }

    public DelegateCommand SelectTargetFileCommand { get; private set; }

    public string SelectedColumnName
    {
      get
      {
        return _selectedColumnName;
      }
      set
      {
        _selectedColumnName = value;
        RaisePropertyChanged(() => SelectedColumnName);

        ShowMigrationStatusText = false;

        RefreshCanExecute();
      }
    }

    public string SelectedTableName
    {
      get
      {
        return _selectedTableName;
      }
      set
      {
        // Only a real change goes on, because each change starts a new asynchronous read of the
        // file.
        if (_selectedTableName == value)
        {
          return;
        }

        // The field is set before UpdateColumnNames because SetColumnNamesFromExcelFile reads
        // SelectedTableName to pick the sheet.
        _selectedTableName = value;
        UpdateColumnNames();
        RaisePropertyChanged(() => SelectedTableName);

        ShowMigrationStatusText = false;
      }
    }

    public bool SelectionOfSourceFileFinished
    {
      get
      {
        return _selectionOfSourceFileFinished;
      }
      set
      {
        _selectionOfSourceFileFinished = value;
        RaisePropertyChanged(() => SelectionOfSourceFileFinished);
      }
    }

    public bool ShowMigrationStatusText
    {
      get
      {
        return _showMigrationStatusText;
      }
      set
      {
        _showMigrationStatusText = value;
        RaisePropertyChanged(() => ShowMigrationStatusText);
      }
    }

    public bool SourceFileIsExcelTable
    {
      get
      {
        return FileIsExcelTable(SourceFilePath);
      }
    }

    public string SourceFilePath
    {
      get
      {
        return _sourceFilePath;
      }
      set
      {
        _sourceFilePath = value;
        RaisePropertyChanged(() => SourceFilePath);
      }
    }

    public DelegateCommand StartMigrationCommand { get; private set; }

    public IEnumerable<string> TableNames
    {
      get
      {
        return _tableNames;
      }
      set
      {
        // Same pattern as ColumnNames. Clearing a selection that is not in the list goes through
        // the SelectedTableName setter and starts a reread.
        if (Equals(value, _tableNames))
        {
          return;
        }
        _tableNames = value;
        if (!_tableNames.Contains(SelectedTableName))
        {
          SelectedTableName = null;
        }
        RaisePropertyChanged(() => TableNames);
      }
    }

    public string TargetFilePath
    {
      get
      {
        return _targetFilePath;
      }
      set
      {
        _targetFilePath = value;
        RaisePropertyChanged(() => TargetFilePath);
      }
    }

    #endregion

    #region Funktionen

    /// <summary>
    /// Prepares the columns of the output table. A new table gets the source-code column first, so
    /// index 0 holds the original code. Result columns are added only when missing, so a second
    /// in-place run on a file that already has them overwrites those columns.
    /// </summary>
    private void CheckAndSetResultTables(DataTable resultTableToEdit, bool resultAsNewFile)
    {
      var sourceMlfb = _migrateMlfbsWizardModel.TextAppComponent.GetText(SourceMlfbs);
      var resultMlfb = _migrateMlfbsWizardModel.TextAppComponent.GetText(ResultMlfbs);
      var resultArticleText = _migrateMlfbsWizardModel.TextAppComponent.GetText(ResultArticleText);
      var resultComment = _migrateMlfbsWizardModel.TextAppComponent.GetText(ResultComment);

      if (resultAsNewFile)
      {
        resultTableToEdit.Columns.Add(sourceMlfb);
      }
      if (!resultTableToEdit.Columns.Contains(resultMlfb))
      {
        resultTableToEdit.Columns.Add(resultMlfb);
      }
      if (!resultTableToEdit.Columns.Contains(resultArticleText))
      {
        resultTableToEdit.Columns.Add(resultArticleText);
      }
      if (!resultTableToEdit.Columns.Contains(resultComment))
      {
        resultTableToEdit.Columns.Add(resultComment);
      }
    }

    private void CombineResultTableWithMigratedData(IList<KeyValuePair<string, MigrationTargetInfo>> migrationResults, bool resultAsNewFile, Action<DataTable> callbackAction)
    {
      // Started here and stopped in the writing phase, or in the fault branch.
      StartWaitingPopup("MigrateMlfbsWizard.MigrationStatus.DataCombining");

      // Copy keeps _loadedResultTable unchanged, so a failed or repeated run still starts from the
      // file as it was read.
      var resultTableToEdit = resultAsNewFile ? new DataTable() : _loadedResultTable.Copy();

      CheckAndSetResultTables(resultTableToEdit, resultAsNewFile);

      var mlfbNotFoundComment = _migrateMlfbsWizardModel.TextAppComponent.GetText(MlfbNotFound);
      var noValidMlfbComment = _migrateMlfbsWizardModel.TextAppComponent.GetText(NoValidMlfb);

      // Column positions are looked up once on the calling thread, before the background loop
      // writes by index.
      var migratedMlfbIndex = resultTableToEdit.Columns.IndexOf(_migrateMlfbsWizardModel.TextAppComponent.GetText(ResultMlfbs));
      var migratedArticleTextIndex = resultTableToEdit.Columns.IndexOf(_migrateMlfbsWizardModel.TextAppComponent.GetText(ResultArticleText));
      var migratedCommentIndex = resultTableToEdit.Columns.IndexOf(_migrateMlfbsWizardModel.TextAppComponent.GetText(ResultComment));

      Task.Factory.StartNew(() =>
                            {
                              var countItems = migrationResults.Count;
                              var index = 1;

                              // The loop goes through every result pair, in the order the service
                              // returned them.
                              foreach (var migrationResult in migrationResults)
                              {
                                var mlfb = migrationResult.Key;
                                var migratedMlfb = GetMigratedMlfb(migrationResult, mlfb);

                                // The article text is looked up only when a successor was found.
                                var migratedArticleText = string.IsNullOrEmpty(migratedMlfb)
                                                          ? string.Empty
                                                          : _migrateMlfbsWizardModel.ProductService.GetIdText(migratedMlfb, _migrateMlfbsWizardModel.LocaleAppComponent.CurrentCulture);

                                // An invalid code gets the NoValidMlfb text, a valid code without
                                // a successor gets MlfbNotFound, and a found code gets an empty
                                // comment.
                                var migratedComment = Mlfbs.IsValidMlfb(mlfb) ? string.IsNullOrEmpty(migratedMlfb) ? mlfbNotFoundComment : string.Empty : noValidMlfbComment;

                                DataRow[] dataRows;

                                if (!resultAsNewFile)
                                {
                                  // The column name and code are escaped for a DataTable filter:
                                  // backslash and ']' inside brackets, and a single quote doubled.
                                  // For example, code O'X in column Code gives [Code] = 'O''X'.
                                  var escapedColumnName = (SelectedColumnName ?? string.Empty).Replace("\\", "\\\\").Replace("]", "\\]");
                                  var escapedMlfb = (mlfb ?? string.Empty).Replace("'", "''");
                                  var selectExpression = "[" + escapedColumnName + "] = '" + escapedMlfb + "'";

                                  // Every row whose cell equals the code is updated, so repeated
                                  // codes in the source all receive the same result.
                                  dataRows = resultTableToEdit.Select(selectExpression);
                                }
                                else
                                {
                                  // In new-file mode, each result becomes exactly one new row.
                                  dataRows = new[] { resultTableToEdit.NewRow() };
                                }

                                if (dataRows.Any())
                                {
                                  foreach (var dataRow in dataRows)
                                  {
                                    if (resultAsNewFile)
                                    {
                                      dataRow[0] = mlfb;
                                    }
                                    dataRow[migratedMlfbIndex] = migratedMlfb;
                                    dataRow[migratedArticleTextIndex] = migratedArticleText;
                                    dataRow[migratedCommentIndex] = migratedComment;

                                    if (resultAsNewFile)
                                    {
                                      resultTableToEdit.Rows.Add(dataRow);
                                    }
                                  }
                                }

                                OnItemsMigratedChanged(index += 1, countItems);
                              }
                            })
        .ContinueWith(result =>
                      {
                        // On a fault the error is logged, the progress handler is detached, the
                        // start command is enabled again and the popup is closed. The callback is
                        // not run, so nothing is written.
                        if (result.IsFaulted)
                        {
                          _migrateMlfbsWizardModel.Logger.Error(result.Exception, this);
                          _migrateMlfbsWizardModel.MigrationService.ItemsMigratedChanged -= OnItemsMigratedChanged;
                          MigrationAndSavingOfFileFinished = true;
                          StopWaitingPopup();
                          RefreshCanExecute();

                          return;
                        }

                        // On success the finished table goes to the callback, which is
                        // OnCombineResultTableWithMigratedDataFinished when called from
                        // OnGetMappingsForMultibleMlfbFinished.
                        callbackAction(resultTableToEdit);
                      });
    }

    /// <summary>
    /// A null or empty path counts as Excel, so the view shows Excel options before any file is
    /// chosen. Otherwise the file must exist and have a lowercase .xls or .xlsx extension. The
    /// comparison is case-sensitive, so data.XLSX is read as CSV.
    /// </summary>
    public bool FileIsExcelTable(string filePath)
    {
      if (string.IsNullOrEmpty(filePath))
      {
        return true;
      }

      var fileInfo = new FileInfo(filePath);

      return File.Exists(filePath) && (fileInfo.Extension == ("." + XlsExtension) || fileInfo.Extension == ("." + XlsxExtension));
    }

    /// <summary>
    /// Returns the first value of the first migration alternative. Each missing step logs a warning
    /// and returns an empty string, which later leads to the not-found comment. An empty
    /// alternatives dictionary yields a default pair with a null Key and is caught by the Key
    /// check.
    /// </summary>
    private string GetMigratedMlfb(KeyValuePair<string, MigrationTargetInfo> migrationResult, string mlfb)
    {
      var migrationTargetInfo = migrationResult.Value;

      if (migrationTargetInfo == null)
      {
        return WriteMigrationError("migrationResult.Value ist null", mlfb);
      }

      var migrationAlternatives = migrationTargetInfo.MigrationAlternatives;

      if (migrationAlternatives == null)
      {
        return WriteMigrationError("migrationTargetInfo.MigrationAlternatives ist null", mlfb);
      }

      var migrationAlternativeTarget = migrationAlternatives.FirstOrDefault();

      if (migrationAlternativeTarget.Key == null || migrationAlternativeTarget.Value == null)
      {
        return WriteMigrationError("migrationAlternative nicht komplett", mlfb);
      }

      var migrationValues = migrationAlternativeTarget.Value;

      if (!migrationValues.Any())
      {
        return WriteMigrationError("migrationValues empty", mlfb);
      }

      return migrationValues.FirstOrDefault();
    }

    /// <summary>
    /// An IOException, such as a locked file, shows the file-in-use message and returns an empty
    /// list. Assigning that to TableNames clears the sheet selection.
    /// </summary>
    private IEnumerable<string> GetSheetNamesFromExcelFile()
    {
      var readExcelSettings = new ReadExcelSettings(Formats.Table, _fileType, SourceFilePath);

      try
      {
        return _migrateMlfbsWizardModel.ExcelFile.GetSheetNames(readExcelSettings);
      }
      catch (IOException ex)
      {
        _migrateMlfbsWizardModel.Logger.Error(ex, this);

        _migrateMlfbsWizardModel.DialogService.ShowMessageBox(this, _migrateMlfbsWizardModel.TextAppComponent.GetText(FileIsInUseMessage), _migrateMlfbsWizardModel.TextAppComponent.GetText(FileIsInUseTitle), MessageBoxButton.OK, MessageBoxImage.Hand);
        return Enumerable.Empty<string>();
      }
    }

    private void InitFileFilter()
    {
      _fileDialogFilterCsv = new FileDialogFilterTuple(_migrateMlfbsWizardModel.TextAppComponent.GetText("MigrateMlfbsWizard.FileFilterCsv"), "csv");
      // One Excel filter entry covers both the .xls and .xlsx extensions.
      _fileDialogFilterExcel = new FileDialogFilterTuple(_migrateMlfbsWizardModel.TextAppComponent.GetText("MigrateMlfbsWizard.FileFilterExcel"), "xls;*.xlsx");
    }

    private bool OnCloseCommandCanExecute()
    {
      return true;
    }

    private void OnCloseCommandExecute()
    {
      RaiseCommandSignal(CommandSignals.Cancel);
    }

    private void OnCombineResultTableWithMigratedDataFinished(DataTable dataToWrite)
    {
      _combinedResult = dataToWrite;
      // Null for CSV sources, since no sheet is selected there.
      _combinedResult.TableName = SelectedTableName;

      // Migration progress is no longer needed once combining has finished.
      _migrateMlfbsWizardModel.MigrationService.ItemsMigratedChanged -= OnItemsMigratedChanged;

      StartWaitingPopup("MigrateMlfbsWizard.MigrationStatus.FileWriting");

      var excelFile = _migrateMlfbsWizardModel.ExcelFile;
      excelFile.WriteCellCounterChanged += OnWriteCellCounterChanged;

      // The output format follows the target path: a .xls or .xlsx file is written as Excel,
      // anything else as CSV.
      var targetExtension = Path.GetExtension(TargetFilePath);
      var writeExcelSettings = targetExtension == ("." + XlsExtension) || targetExtension == ("." + XlsxExtension)
                               ? new WriteExcelSettings(FileType.Excel, _combinedResult)
                               : new WriteExcelSettings(FileType.Csv, _combinedResult);

      // Tells the writer whether to create a new file or update the source file in place.
      writeExcelSettings.AsNewExcel = ResultAsNewFile;
      writeExcelSettings.TargetPath = TargetFilePath;

      excelFile.WriteMigratedDataToFile(writeExcelSettings, OnWriteMigratedDataToFileFinished);

      excelFile.WriteCellCounterChanged -= OnWriteCellCounterChanged;
    }

    /// <summary>
    /// Runs when the service returns the mappings. The migrating popup is closed before combining
    /// opens its own.
    /// </summary>
    private void OnGetMappingsForMultibleMlfbFinished(IList<KeyValuePair<string, MigrationTargetInfo>> migrationTargetInfos)
    {
      _migrationResult = migrationTargetInfos;
      StopWaitingPopup();
      CombineResultTableWithMigratedData(_migrationResult, ResultAsNewFile, OnCombineResultTableWithMigratedDataFinished);
    }

    private void OnItemsMigratedChanged(int migrationCounter, int maxMigrationCount)
    {
    }

    private void OnReadCellCounterChanged(int currentCounter, int maxCounter)
    {
    }

    /// <summary>
    /// Callback of ReadFileAsync. On failure the column list is cleared and the selection state is
    /// restored. An AggregateException is reported to the user as a duplicate-name problem.
    /// </summary>
    private void OnReadFileAsyncCompleted(ExcelResult excelResult)
    {
      if (excelResult == null || excelResult.ResultTable == null || excelResult.Exception != null)
      {
        ColumnNames = Enumerable.Empty<string>();

        if (excelResult != null && excelResult.Exception != null && excelResult.Exception is AggregateException)
        {
          _migrateMlfbsWizardModel.DialogService.ShowMessageBox(_migrateMlfbsWizardModel.TextAppComponent.GetText("MigrateMlfbsWizard.DublicateNameText"), _migrateMlfbsWizardModel.TextAppComponent.GetText("MigrateMlfbsWizard.DublicateNameHeader"), MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        SelectionOfSourceFileFinished = true;
        SelectedTableName = null;

        StopWaitingPopup();

        return;
      }

      // Each DataColumn's ToString gives its column name.
      var columnNames = excelResult.ResultTable.Columns.Cast<object>().Select(column => column.ToString()).ToList();

      // Stored before ColumnNames is set, so the table is in place by the time the column
      // selection and commands update.
      _loadedResultTable = excelResult.ResultTable;
      ColumnNames = columnNames;

      _migrateMlfbsWizardModel.ExcelFile.ReadCellCounterChanged -= OnReadCellCounterChanged;

      SelectionOfSourceFileFinished = true;

      StopWaitingPopup();

      RefreshCanExecute();
    }

    private bool OnSelectSourceFileCanExecute()
    {
      return SelectionOfSourceFileFinished;
    }

    private void OnSelectSourceFileExecute()
    {
      // Disables the source command while the dialog and the read are in progress.
      SelectionOfSourceFileFinished = false;
      RefreshCanExecute();

      var fileDialogFilterCsv = new List<FileDialogFilterTuple>
                                {
                                  _fileDialogFilterExcel,
                                  _fileDialogFilterCsv
                                };

      var fileDialog = _migrateMlfbsWizardModel.DialogService.CreateOpenFileDialog(fileDialogFilterCsv);

      if (fileDialog.ShowDialog() != DialogResult.OK)
      {
        SelectionOfSourceFileFinished = true;
        RefreshCanExecute();
        StopWaitingPopup();

        return;
      }

      // The field is cleared directly, bypassing the setter, so no reread of the old path starts
      // before the new path is set.
      _selectedTableName = null;
      RaisePropertyChanged(() => SelectedTableName);

      TableNames = Enumerable.Empty<string>();
      ColumnNames = Enumerable.Empty<string>();

      SourceFilePath = fileDialog.FileName;
      // In new-file mode the target is cleared, so a target has to be chosen again for each
      // source.
      TargetFilePath = ResultAsNewFile ? null : SourceFilePath;

      // The dialog is reset and disposed after its FileName has been read.
      fileDialog.Reset();
      fileDialog.Dispose();

      RaisePropertyChanged(() => SourceFileIsExcelTable);

      // For Excel, the sheet names are read synchronously first. The column read then runs with
      // SelectedTableName still null, because it was cleared above.
      if (FileIsExcelTable(SourceFilePath))
      {
        _fileType = FileType.Excel;
        TableNames = GetSheetNamesFromExcelFile();
        StartWaitingPopup("MigrateMlfbsWizard.MigrationStatus.FileLoading");
        SetColumnNamesFromExcelFile();
      }
      else
      {
        _fileType = FileType.Csv;
        TableNames = Enumerable.Empty<string>();
        StartWaitingPopup("MigrateMlfbsWizard.MigrationStatus.FileLoading");
        SetColumnNamesFromCsvFile();
      }

      RefreshCanExecute();

      ShowMigrationStatusText = false;
    }

    /// <summary>
    /// Choosing a target is only allowed in new-file mode; in-place mode writes to the source path.
    /// </summary>
    private bool OnSelectTargetFileCanExecute()
    {
      return ResultAsNewFile;
    }

    private void OnSelectTargetFileExecute()
    {
      if (!ResultAsNewFile)
      {
        return;
      }

      // The save dialog filter follows the source type.
      var filter = _fileType == FileType.Excel ? _fileDialogFilterExcel : _fileDialogFilterCsv;
      var saveFileDialog = _migrateMlfbsWizardModel.DialogService.CreateSaveFileDialog(filter.FileExtension, filter.FileType);

      if (saveFileDialog.ShowDialog() != DialogResult.OK)
      {
        return;
      }

      TargetFilePath = saveFileDialog.FileName;
      RefreshCanExecute();
      ShowMigrationStatusText = false;
    }

    private bool OnStartMigrationCanExecute()
    {
      // Requires a source path and a selected column, plus a target path when in new-file mode. It
      // also stays disabled while a migration is running.
      if (!string.IsNullOrEmpty(SourceFilePath) && (ResultAsNewFile && !string.IsNullOrEmpty(TargetFilePath)
                                                    || !ResultAsNewFile) && !string.IsNullOrEmpty(SelectedColumnName))
      {
        return MigrationAndSavingOfFileFinished;
      }

      return false;
    }

    private void OnStartMigrationExecute()
    {
      MigrationAndSavingOfFileFinished = false;
      StartWaitingPopup("MigrateMlfbsWizard.MigrationStatus.DataMigrating");
      RefreshCanExecute();

      // With no table loaded the run ends early. The migrating popup opened above is not closed on
      // this path.
      if (_loadedResultTable == null)
      {
        MigrationAndSavingOfFileFinished = true;
        RefreshCanExecute();

        return;
      }

      var mlfbIndex = _loadedResultTable.Columns.IndexOf(SelectedColumnName);
      // Cells are read by column position. Empty cells are skipped, and DBNull also gives an empty
      // string. For example, rows "A", "", "B" give ["A","B"], and duplicates are kept.
      var mlfbResults = _loadedResultTable.Rows.OfType<DataRow>().Select(row => row[mlfbIndex].ToString()).Where(columnValue => !string.IsNullOrEmpty(columnValue)).ToList();

      // The handler is detached again when combining finishes or fails.
      _migrateMlfbsWizardModel.MigrationService.ItemsMigratedChanged += OnItemsMigratedChanged;
      _migrateMlfbsWizardModel.MigrationService.GetMappingsForMultibleMlfb(mlfbResults, OnGetMappingsForMultibleMlfbFinished);
    }

    private void OnWriteCellCounterChanged(string sheetName, int migrationCounter, int maxMigrationCount)
    {
    }

    private void OnWriteMigratedDataToFileFinished(bool fileWroteSuccessfully)
    {
      // After a successful in-place write, the source is read again so the new result columns
      // appear in the column list.
      if (fileWroteSuccessfully && !ResultAsNewFile)
      {
        UpdateColumnNames();
      }

      MigrationAndSavingOfFileFinished = true;

      StopWaitingPopup();

      RefreshCanExecute();

      // The status text is shown only after a write finishes. Any later change of source, target,
      // sheet, column or mode hides it.
      ShowMigrationStatusText = true;
    }

    public override void Refresh()
    {
      base.Refresh();

      // The commands are created here, so RefreshCanExecute and the bindings only work after
      // Refresh.
      RegistCommands();

      RaisePropertyChanged(() => IsIntranet);
    }

    private void RefreshCanExecute()
    {
      SelectTargetFileCommand.RaiseCanExecuteChanged();
      SelectSourceFileCommand.RaiseCanExecuteChanged();
      StartMigrationCommand.RaiseCanExecuteChanged();
    }

    public override void RegistCommands()
    {
      base.RegistCommands();
      CloseCommand = new DelegateCommand(OnCloseCommandExecute, OnCloseCommandCanExecute);
      SelectSourceFileCommand = new DelegateCommand(OnSelectSourceFileExecute, OnSelectSourceFileCanExecute);
      SelectTargetFileCommand = new DelegateCommand(OnSelectTargetFileExecute, OnSelectTargetFileCanExecute);
      StartMigrationCommand = new DelegateCommand(OnStartMigrationExecute, OnStartMigrationCanExecute);
    }

    /// <summary>
    /// The commands are nulled before the base reset; RefreshCanExecute must not run between Reset
    /// and the next Refresh.
    /// </summary>
    public override void Reset()
    {
      ResetCommands();

      base.Reset();
    }

    private void ResetCommands()
    {
      CloseCommand = null;
      SelectSourceFileCommand = null;
      SelectTargetFileCommand = null;
      StartMigrationCommand = null;
    }

    /// <summary>
    /// Reads the whole CSV file; no sheet name applies.
    /// </summary>
    private void SetColumnNamesFromCsvFile()
    {
      var readExcelSettings = new ReadExcelSettings(Formats.Csv, _fileType, SourceFilePath);

      _migrateMlfbsWizardModel.ExcelFile.ReadCellCounterChanged += OnReadCellCounterChanged;
      _migrateMlfbsWizardModel.ExcelFile.ReadFileAsync(readExcelSettings, OnReadFileAsyncCompleted);
    }

    /// <summary>
    /// Reads the sheet named by SelectedTableName.
    /// </summary>
    private void SetColumnNamesFromExcelFile()
    {
      var readExcelSettings = new ReadExcelSettings(Formats.Table, _fileType, SourceFilePath, SelectedTableName);

      _migrateMlfbsWizardModel.ExcelFile.ReadCellCounterChanged += OnReadCellCounterChanged;
      _migrateMlfbsWizardModel.ExcelFile.ReadFileAsync(readExcelSettings, OnReadFileAsyncCompleted);
    }

    private void StartWaitingPopup(string message)
    {
      _migrateMlfbsWizardModel.InfoWaitingPopUpService.StartWaitingPopUp(_migrateMlfbsWizardModel.TextAppComponent.GetText(message),
                                                                         null,
                                                                         null);
    }

    private void StopWaitingPopup()
    {
      _migrateMlfbsWizardModel.InfoWaitingPopUpService.StopWaitingPopUp();
    }

    /// <summary>
    /// Starts the loading popup, which OnReadFileAsyncCompleted closes when the read reports back.
    /// </summary>
    private void UpdateColumnNames()
    {
      StartWaitingPopup("MigrateMlfbsWizard.MigrationStatus.FileLoading");

      if (FileIsExcelTable(SourceFilePath))
      {
        SetColumnNamesFromExcelFile();
      }
      else
      {
        SetColumnNamesFromCsvFile();
      }
    }

    /// <summary>
    /// Logs a warning with the code and the reason, and returns an empty string, which stands for
    /// "no successor".
    /// </summary>
    private string WriteMigrationError(string errorText, string mlfb)
    {
      _migrateMlfbsWizardModel.Logger.Warning("No migrated Mlfb found for " + mlfb, errorText);

      return string.Empty;
    }

    #endregion
  }
}
