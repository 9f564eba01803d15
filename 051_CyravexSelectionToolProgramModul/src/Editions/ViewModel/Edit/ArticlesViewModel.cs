/*
 * Edits which articles (MLFBs) of an edition are hidden, visible or undefined. The full list lives
 * in _allArticles, and a filtered copy in Articles is what the view shows. Load builds the full
 * list from the MLFBs the helper returns, taking each state from the edition's Mlfbs set. A CSV
 * import replaces the list, and Save writes it back to the edition. The three filter flags decide
 * through RefreshArticles what Articles shows. After the full list changes, the code raises
 * CanExecuteChanged on AllUndefinedToDefaultCommand and a HasUndefinedMlfbs notification so the
 * view stays in step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Data;
using Cyravex.IO;
using Cyravex.Logging;
using Cyravex.Reflection;
using Cyravex.SelectionTool.Program.Modules.Editions.ValueObject;
using Cyravex.SelectionTool.Program.Modules.Editions.View.Dialogs;
using Cyravex.SelectionTool.Program.Modules.Editions.ViewModel.Dialogs;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.SelectionTool.Program.Modules.Editions.ViewModel.Edit
{
    internal sealed class ArticlesViewModel : EditionEditViewModelBase
    {
        /// <summary>
        /// Text provider keys for the import result dialog: the dialog header, the three count
        /// lines and the log heading.
        /// </summary>
        private struct TextIds
        {
            #region Fields

            public const string ImportResultHeader = "Editions.Articles.CSV.ImportResultHeader";
            public const string ImportedMlfbCount = "Editions.Articles.CSV.ImportedMlfbCount";
            public const string UnknownMlfbCount = "Editions.Articles.CSV.UnknownMlfbCount";
            public const string DuplicateMlfbCount = "Editions.Articles.CSV.DuplicateMlfbCount";
            public const string InvalidFileFormat = "Editions.Articles.CSV.InvalidFileFormat";
            public const string ImportLog = "Editions.Articles.CSV.ImportLog";

            #endregion
        }

        #region Fields

        /// <summary>
        /// The import expects exactly two columns, MLFB then hidden state; GetCsvData rejects a
        /// file that still has any other count after the separator retry.
        /// </summary>
        private const int CsvColumnsCount = 2;
        private readonly ICsvService _csvService;
        private readonly IDialogService _dialogService;
        private readonly ITextProvider<string> _textProvider;

        /// <summary>
        /// Starts as an empty list rather than null because the filter setters called from Load run
        /// RefreshArticles before LoadAllArticlesFromEdition fills it.
        /// </summary>
        private IEnumerable<Article> _allArticles = new List<Article>();
        /// <summary>
        /// The filtered view of _allArticles, rebuilt as a new list by RefreshArticles.
        /// </summary>
        private IEnumerable<Article> _articles;

        private bool _isHiddenFilterEnable;
        private bool _isMlfbHiddenDefault;
        private bool _isUndefinedFilterEnable;
        private bool _isVisibleFilterEnable;

        #endregion

        /// <summary>
        /// The commands must exist before Load runs, because LoadAllArticlesFromEdition calls
        /// RaiseCanExecuteChanged on AllUndefinedToDefaultCommand.
        /// </summary>
        public ArticlesViewModel(Edition edition) : base(edition)
        {
            _textProvider = ServiceLocator.Current.GetInstance<ITextProvider<string>>();
            _dialogService = ServiceLocator.Current.GetInstance<IDialogService>();
            _csvService = ServiceLocator.Current.GetInstance<ICsvService>();

            ExportCommand = new DelegateCommand(OnExportCommandExecute);
            ImportCommand = new DelegateCommand(OnImportCommandExecute);
            AllUndefinedToDefaultCommand = new DelegateCommand(OnAllUndefinedToDefaultCommandExecute,
                                                               OnAllUndefinedToDefaultCommandCanExecute);

            Load();
        }

        #region Properties

        /// <summary>
        ///   Command to set all undefined items to hidden/visible (depends on the state of 'IsMlfbHiddenDefault').
        /// </summary>
        public DelegateCommand AllUndefinedToDefaultCommand { get; private set; }

        public IEnumerable<Article> Articles
        {
            get { return _articles; }
            set
            {
                // The comparison is by reference, and RefreshArticles always builds a new list, so
                // every refresh raises the notification.
                if (Equals(value, _articles)) return;
                _articles = value;
                RaisePropertyChanged(() => Articles);
            }
        }

        /// <summary>
        ///   Command to export articles in a CSV-File.
        /// </summary>
        public DelegateCommand ExportCommand { get; private set; }

        /// <summary>
        /// Computed on each read rather than stored, so the code that changes _allArticles raises
        /// the notification itself.
        /// </summary>
        public bool HasUndefinedMlfbs
        {
            get { return _allArticles.Any(article => !article.IsHidden.HasValue); }
        }

        /// <summary>
        ///   Command to import articles from a CSV-File.
        /// </summary>
        public DelegateCommand ImportCommand { get; private set; }

        /// <summary>
        /// Shows articles whose state is true; changing this or the other two filter flags rebuilds
        /// Articles at once.
        /// </summary>
        public bool IsHiddenFilterEnable
        {
            get { return _isHiddenFilterEnable; }
            set
            {
                if (value == _isHiddenFilterEnable) return;
                _isHiddenFilterEnable = value;
                RaisePropertyChanged(() => IsHiddenFilterEnable);
                RefreshArticles();
            }
        }

        /// <summary>
        /// AllUndefinedToDefaultCommand gives this value to undefined articles, and Save writes it
        /// to the edition; it filters nothing, so it does not refresh.
        /// </summary>
        public bool IsMlfbHiddenDefault
        {
            get { return _isMlfbHiddenDefault; }
            set
            {
                if (value == _isMlfbHiddenDefault) return;
                _isMlfbHiddenDefault = value;
                RaisePropertyChanged(() => IsMlfbHiddenDefault);
            }
        }

        public bool IsUndefinedFilterEnable
        {
            get { return _isUndefinedFilterEnable; }
            set
            {
                if (value == _isUndefinedFilterEnable) return;
                _isUndefinedFilterEnable = value;
                RaisePropertyChanged(() => IsUndefinedFilterEnable);
                RefreshArticles();
            }
        }

        public bool IsVisibleFilterEnable
        {
            get { return _isVisibleFilterEnable; }
            set
            {
                if (value == _isVisibleFilterEnable) return;
                _isVisibleFilterEnable = value;
                RaisePropertyChanged(() => IsVisibleFilterEnable);
                RefreshArticles();
            }
        }

        public override string ViewTextId
        {
            get { return ArticlesTextId; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Registers one writer column per header, reading the row cell of the same name as text.
        /// It then writes all rows, finishes the file as UTF-8 and opens it with the program the
        /// system associates with it.
        /// </summary>
        private void Export(string filePath)
        {
            var dataTable = GetExportData();

            var csvWriter = _csvService.CreateCsvWriter<DataRow>(filePath, true, null);
            foreach (var column in GetCsvColumns())
            {
                // A per-iteration copy, so each lambda reads its own column; with compilers before
                // C# 5 all lambdas would share the loop variable and read the last column.
                var capturedColumn = column;
                csvWriter.AddColumn(column, x => x[capturedColumn].ToString());
            }

            _csvService.WriteCsvFileContent(csvWriter, dataTable.Rows.ToList());
            _csvService.FinishCsvWriter(csvWriter, Encoding.UTF8);

            Process.Start(filePath);
        }

        /// <summary>
        /// Counts the results of type T and puts the count into the {0} placeholder of the
        /// looked-up text; three SuccessfulImport entries give that text with 3.
        /// </summary>
        private string GetCountText<T>(IEnumerable<ImportResult> importResults, string textId)
        {
            return string.Format(_textProvider.GetText(textId), importResults.OfType<T>().Count());
        }

        private IEnumerable<string> GetCsvColumns()
        {
            return new List<string>
            {
                _textProvider.GetText("Editions.Articles.CSV.Mlfb"),
                _textProvider.GetText("Editions.Articles.CSV.IsHidden")
            };
        }

        /// <summary>
        /// Builds one row per MLFB from the helper, whether or not an article exists for it. The
        /// state comes from _allArticles and stays null when no article matches. Import later
        /// parses that column with bool.TryParse, so any cell it can't parse comes back as
        /// undefined.
        /// </summary>
        private DataTable GetExportData()
        {
            var dataTable = new DataTable();

            foreach (var column in GetCsvColumns())
            {
                dataTable.Columns.Add(column, typeof(string));
            }

            foreach (var mlfb in EditionHelper.GetAllMlfbWithoutPseudoArticle())
            {
                bool? isHidden = null;

                var article = _allArticles.FirstOrDefault(a => a.Mlfb == mlfb);
                if (article != null)
                {
                    isHidden = article.IsHidden;
                }

                var newRow = dataTable.NewRow();
                newRow[0] = mlfb;
                newRow[1] = isHidden;

                dataTable.Rows.Add(newRow);
            }

            return dataTable;
        }

        /// <summary>
        /// Uses the sortable "s" format and replaces colons and the T with dashes, because colons
        /// are not allowed in Windows file names. This gives
        /// Edition_&lt;year&gt;-&lt;month&gt;-&lt;day&gt;-&lt;hour&gt;-&lt;minute&gt;-&lt;second&gt;.log
        /// in a Logging folder beside the entry assembly.
        /// </summary>
        private static string GetLogFileLocation()
        {
            var now = DateTime.Now.ToString("s", DateTimeFormatInfo.InvariantInfo).Replace(":", "-").Replace("T", "-");

            return Path.GetDirectoryName(AssemblyHelper.GetEntryAssembly().Location) +
                   string.Format("\\Logging\\Edition_{0}.log", now);
        }

        /// <summary>
        /// A count mismatch or a changed default is a change at once. Otherwise the method reports
        /// a change when the edition's set does not contain a pair of an article's MLFB and state.
        /// Because Load creates an article for every helper MLFB, an edition whose Mlfbs set holds
        /// a different number of entries shows changes right after loading.
        /// </summary>
        public override bool HasChanges()
        {
            if (_allArticles.Count() != Edition.Mlfbs.Count || Edition.IsMlfbHiddenDefault != IsMlfbHiddenDefault)
            {
                return true;
            }

            return _allArticles.Any(article => !Edition.Mlfbs.Contains(new HideableBusinessObject(article.Mlfb,
                                                                                                  article.IsHidden)));
        }

        /// <summary>
        /// If reading fails, the exception leaves _allArticles untouched, since only
        /// Import(DataTable) replaces it, and only at its end.
        /// </summary>
        private IEnumerable<ImportResult> Import(string filePath)
        {
            var dataTable = GetCsvData(filePath);

            var importResult = Import(dataTable);

            AllUndefinedToDefaultCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(() => HasUndefinedMlfbs);

            return importResult;
        }

        /// <summary>
        /// The first read passes a null separator. If that does not give two columns, the user
        /// picks a separator in a modal dialog and the file is read once more. If that also fails,
        /// the exception text reaches the user through the caller's message box.
        /// </summary>
        private DataTable GetCsvData(string filePath)
        {
            var dataTable = _csvService.CreateCsvReader(filePath, true, null).GetCsvContentFromCsvParser();

            if (dataTable.Columns.Count == CsvColumnsCount)
            {
                return dataTable;
            }

            var viewModel = new CsvSeparatorDialogViewModel();
            _dialogService.ShowModalDialog<CsvSeparatorDialog>(this, viewModel);
            var selectedSeparator = viewModel.SelectedSeparator;

            dataTable = _csvService.CreateCsvReader(filePath, true, selectedSeparator).GetCsvContentFromCsvParser();
            if (dataTable.Columns.Count == CsvColumnsCount)
            {
                return dataTable;
            }

            throw new EditionException(_textProvider.GetText("Editions.Articles.CSV.InvalidFileFormat"));
        }

        /// <summary>
        /// Known MLFBs come from the helper, and the MLFB cell is trimmed before lookup. The first
        /// row of a known MLFB is imported; later rows with it count as duplicates, and unknown
        /// MLFBs are skipped. Example with known A, B, C and rows A,true / X,false / A,false /
        /// B,maybe: A is hidden, X is unknown, the second A is a duplicate, and B is undefined
        /// because TryParse fails. C is appended as undefined. That gives two successes, one
        /// unknown and one duplicate.
        /// </summary>
        private IEnumerable<ImportResult> Import(DataTable dataTable)
        {
            var mlfbs = new HashSet<string>(EditionHelper.GetAllMlfbWithoutPseudoArticle());
            var importResults = new List<ImportResult>();
            var articles = new List<Article>();
            var encounteredMlfbs = new HashSet<string>();

            foreach (DataRow row in dataTable.Rows)
            {
                var mlfb = row[0].ToString().Trim();
                var isHiddenString = row[1].ToString();

                // MLFB is unknown to the Selection-Tool, skip it.
                if (!mlfbs.Contains(mlfb))
                {
                    importResults.Add(new UnknownMlfbError(_textProvider, mlfb));
                    continue;
                }

                // MLFB-duplicate in CSV-File, skip it.
                if (encounteredMlfbs.Contains(mlfb))
                {
                    importResults.Add(new DuplicateMlfbError(_textProvider, mlfb));
                    continue;
                }

                // Import MLFB.
                bool output;
                articles.Add(bool.TryParse(isHiddenString, out output)
                                 ? new Article(mlfb, output)
                                 : new Article(mlfb, null));

                encounteredMlfbs.Add(mlfb);
                importResults.Add(new SuccessfulImport(_textProvider, mlfb));
            }

            // Add all missing MLFBs with undefined status.
            articles.AddRange(mlfbs.Except(articles.Select(a => a.Mlfb)).Select(allowedMlfb => new Article(allowedMlfb, null)));

            // Update MLFB-list.
            _allArticles = articles;

            return importResults;
        }

        /// <summary>
        /// Turns all three filters on so every article is visible after loading; the final refresh
        /// covers the list loaded after those setters ran.
        /// </summary>
        public override void Load()
        {
            IsHiddenFilterEnable = true;
            IsVisibleFilterEnable = true;
            IsUndefinedFilterEnable = true;
            IsMlfbHiddenDefault = Edition.IsMlfbHiddenDefault;

            LoadAllArticlesFromEdition();

            RefreshArticles();
        }

        /// <summary>
        /// An edition with an empty name gets every MLFB as visible. Otherwise each MLFB takes the
        /// state stored in the edition, or null when the edition has no entry for it. Entries in
        /// the edition that the helper does not return are dropped from the list.
        /// </summary>
        private void LoadAllArticlesFromEdition()
        {
            var articles = new List<Article>();
            var dictMlfbs = Edition.Mlfbs.ToDictionary(mlfb => mlfb.Object);

            foreach (var mlfb in EditionHelper.GetAllMlfbWithoutPseudoArticle())
            {
                bool? isHidden = null;

                if (string.IsNullOrEmpty(Edition.Name))
                {
                    isHidden = false;
                }
                else if (dictMlfbs.ContainsKey(mlfb))
                {
                    isHidden = dictMlfbs[mlfb].IsHidden;
                }

                articles.Add(new Article(mlfb, isHidden));
            }

            _allArticles = articles;

            AllUndefinedToDefaultCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(() => HasUndefinedMlfbs);
        }

        private bool OnAllUndefinedToDefaultCommandCanExecute()
        {
            return _allArticles.Any(article => !article.IsHidden.HasValue);
        }

        /// <summary>
        /// After this runs no article is undefined, so the raised CanExecuteChanged lets the
        /// command report it cannot run.
        /// </summary>
        private void OnAllUndefinedToDefaultCommandExecute()
        {
            foreach (var article in _allArticles.Where(article => !article.IsHidden.HasValue))
            {
                article.IsHidden = IsMlfbHiddenDefault;
            }

            RefreshArticles();

            AllUndefinedToDefaultCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(() => HasUndefinedMlfbs);
        }

        /// <summary>
        /// A cancelled dialog does nothing; any export failure, including opening the file, is
        /// shown as a message box.
        /// </summary>
        private void OnExportCommandExecute()
        {
            var saveFileDialog = _dialogService.CreateSaveFileDialog("csv", "CSV-File");
            var result = saveFileDialog.ShowDialog();

            if (result != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            try
            {
                Export(saveFileDialog.FileName);
            }
            catch (Exception ex)
            {
                _dialogService.ShowMessageBox(this, ex.Message, "CSV-Export-Error", MessageBoxButton.OK,
                                              MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// The list is refreshed after the try block, so the view is rebuilt even when the import
        /// failed and _allArticles kept its old content.
        /// </summary>
        private void OnImportCommandExecute()
        {
            var openFileDialog = _dialogService.CreateOpenFileDialog("csv", "CSV-File");
            var result = openFileDialog.ShowDialog();

            if (result != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            try
            {
                var importResults = Import(openFileDialog.FileName).ToList();
                ShowImportResults(importResults);
            }
            catch (Exception ex)
            {
                _dialogService.ShowMessageBox(this, ex.Message, "CSV-Import-Error", MessageBoxButton.OK,
                                              MessageBoxImage.Hand);
            }

            RefreshArticles();
        }

        /// <summary>
        /// An article is shown when its state matches an enabled flag: true goes with the hidden
        /// flag, false with visible and null with undefined. With all three off the list is empty.
        /// </summary>
        private void RefreshArticles()
        {
            Articles =
                _allArticles.Where(
                    article =>
                    (IsHiddenFilterEnable && article.IsHidden.HasValue && article.IsHidden.Value) ||
                    (IsVisibleFilterEnable && article.IsHidden.HasValue && !article.IsHidden.Value) ||
                    (IsUndefinedFilterEnable && !article.IsHidden.HasValue)).ToList();
        }

        /// <summary>
        /// Replaces the edition's whole set, so MLFBs not in _allArticles are removed from the
        /// edition.
        /// </summary>
        public override void Save()
        {
            Edition.IsMlfbHiddenDefault = IsMlfbHiddenDefault;

            Edition.Mlfbs.Clear();
            Edition.Mlfbs.UnionWith(
                _allArticles.Select(article => new HideableBusinessObject(article.Mlfb, article.IsHidden)));
        }

        /// <summary>
        /// The dialog text holds the three counts, a blank line and the log heading. The full
        /// per-MLFB log is written to a file first so the dialog can be given its location.
        /// </summary>
        private void ShowImportResults(List<ImportResult> importResults)
        {
            // Log for the User
            var sb = new StringBuilder();
            sb.AppendLine(GetCountText<SuccessfulImport>(importResults, TextIds.ImportedMlfbCount));
            sb.AppendLine(GetCountText<UnknownMlfbError>(importResults, TextIds.UnknownMlfbCount));
            sb.AppendLine(GetCountText<DuplicateMlfbError>(importResults, TextIds.DuplicateMlfbCount));
            sb.AppendLine();
            sb.AppendLine(_textProvider.GetText(TextIds.ImportLog));

            var logFileLocation = GetLogFileLocation();
            WriteImportLog(importResults, logFileLocation);

            var logger = ServiceLocator.Current.GetInstance<ILogger>();
            var dialogHeader = _textProvider.GetText(TextIds.ImportResultHeader);
            var importResultDialogViewModel = new ImportResultDialogViewModel(logger, dialogHeader, sb.ToString(),
                                                                              logFileLocation);
            _dialogService.ShowModalDialog<ImportResultDialog>(this, importResultDialogViewModel);
        }

        /// <summary>
        /// FileMode.Create overwrites an existing file. Each result is written as one UTF-16 line
        /// from its ToString, in import order.
        /// </summary>
        private static void WriteImportLog(IEnumerable<ImportResult> importResults, string logFileLocation)
        {
            // Log for the IT-Department
            using (var f = File.Open(logFileLocation, FileMode.Create))
            {
                using (var sr = new StreamWriter(f, Encoding.Unicode))
                {
                    foreach (var result in importResults)
                    {
                        sr.WriteLine(result.ToString());
                    }
                }
            }
        }

        #endregion
    }
}
