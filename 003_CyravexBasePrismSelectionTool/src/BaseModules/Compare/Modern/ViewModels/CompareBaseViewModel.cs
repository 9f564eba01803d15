/*
 * Abstract base view-model for comparing catalog items, which the view drives through commands and
 * bound collections. The constructor stores the meta infos, resolves services from the service
 * locator, creates the commands and then lets the subclass fill CompareItems through
 * DefineCompareItems. Removing an item calls the subclass's UpdateCompare and re-queries the
 * commands. Selecting an item, or confirming it in the info pop-up, hands its CatalogItem to
 * UseCompareItem subscribers. PDF export asks the view for a DataTable, prints it through a
 * template to the chosen file and opens the result. Dispose releases the commands and disposes and
 * empties both collections.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Cyravex.Base.Locale;
using Cyravex.Base.Printing;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern.Printing;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern.ViewModels.Details;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Information.Helper;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Windows.Prism;
using Cyravex.ServiceLocation;
using Cyravex.Logging;
using Cyravex.Text;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.Modern.ViewModels
{
    /// <summary>
    /// Base View-Model for compare function of standard-comparison
    /// </summary>
    internal abstract class CompareBaseViewModel : ViewModelBase, IComparePresenter
    {
        #region Constants

        /// <summary>
        /// Text id handed with TextProvider to the waiting pop-up that is shown while a PDF export
        /// runs.
        /// </summary>
        private const string InfoPopupTextId = "ArticleComparer.Titel";

        #endregion

        #region Private Fields

        /// <summary>
        /// Created lazily by CompareItems; Dispose reads the field directly only after the getter
        /// has run, so it is never null there.
        /// </summary>
        private ObservableCollection<CompareItemViewModel> _compareItems;

        /// <summary>
        /// Created lazily by CompareProperties; Dispose relies on the getter having run before it
        /// calls Clear on this field.
        /// </summary>
        private ObservableCollection<PropertyViewModel> _comparePorperties;

        private IDialogService _dialogService;

        private string _infoText;

        private IInfoWaitingPopUpService _infoWaitingPopUpService;

        private bool _isLoading;

        private ILogger _logger;

        private IPrintingService _printingService;

        #endregion

        #region Internal Fields

        /// <summary>
        /// These services are filled by DefineServices and stay null when no service locator is
        /// current, which the subclass's DefineCompareItems also depends on.
        /// </summary>
        internal ILocaleAppComponent LocaleAppComponent;

        /// <summary>
        /// Set before any service or item setup because the subclass reads its CompareItems in
        /// DefineCompareItems; Dispose sets it back to null.
        /// </summary>
        internal CompareMetaInfos MetaInfos;

        internal IProductService ProductService;

        internal ITextProvider<string> TextProvider;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor of the CompareBaseViewModel.
        /// </summary>
        /// <param name="metaInfos">
        /// The compare meta infos.
        /// </param>
        protected CompareBaseViewModel(CompareMetaInfos metaInfos)
        {
            // Order matters: meta infos and services must exist before DefineCompareItems uses
            // them. Being called from this constructor, the override runs before the subclass
            // constructor body.
            MetaInfos = metaInfos;

            DefineServices();
            RegistCommands();

            DefineCompareItems();
        }

        #endregion

        #region Commands

        #region Public Properties

        public DelegateCommand ExportClipboardCommand { get; private set; }

        /// <summary>
        /// The view supplies a function as the parameter; export reads only Item2, the DataTable,
        /// and ignores the bool in Item1.
        /// </summary>
        public DelegateCommand<Func<Tuple<bool, DataTable>>> PdfExportCommand { get; set; }

        public DelegateCommand<CompareItemViewModel> RemoveCommand { get; set; }

        public DelegateCommand<CompareItemViewModel> SelectItemCommand { get; set; }

        public DelegateCommand<CompareItemViewModel> ShowInfoCommand { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Last function passed to PdfExportCommand, reused by GetPrintData; it stays null until a
        /// PDF export has started.
        /// </summary>
        private Func<Tuple<bool, DataTable>> _exportContent;

        private void OnExportClipboardCommandExecute()
        {
        }

        /// <summary>
        /// The argument is ignored; export is enabled only while at least one item is compared, and
        /// RefreshCommands re-evaluates this after each removal.
        /// </summary>
        private bool OnPdfExportCommandCanExecute(Func<Tuple<bool, DataTable>> exportContentFunc)
        {
            return CompareItems.Any();
        }

        private void OnPdfExportCommandExecute(Func<Tuple<bool, DataTable>> exportContentFunc)
        {
            if (exportContentFunc == null)
            {
                return;
            }

            // Stored before the dialog opens, so GetPrintData can reach this content even when no
            // file is chosen.
            _exportContent = exportContentFunc;

            var saveFileDialog = _dialogService.CreateSaveFileDialog("pdf", string.Empty);
            saveFileDialog.ShowDialog();

            // Without a file name the method returns before the waiting pop-up starts, so nothing
            // is printed.
            if (string.IsNullOrEmpty(saveFileDialog.FileName))
            {
                return;
            }

            // Started only once a target path exists; the finally block stops it on every way out
            // of the try, including failures.
            _infoWaitingPopUpService.StartWaitingPopUp(InfoPopupTextId, TextProvider, null);

            try
            {
                var printOptions = new PrintOptions
                                   {
                                       TargetPath = saveFileDialog.FileName,
                                       TargetFormat = PrintFormats.Pdf
                                   };

                // Built by plain concatenation, so DataFolderPath must end with a separator for
                // this path to be valid.
                var templateFile = ConfigurationHelper.DataFolderPath +
                                   @"BaseModules\Compare.Modern\Printing\Templates\CompareTemplate.mrt";

                // The view's function is called here, on the command's thread, only after a target
                // file was chosen.
                var dataTable = exportContentFunc().Item2;

                var header = TextProvider.GetText("Comparer.Header");
                // The table and the localized header become the print data, passed under the name
                // CompareData with the template.
                var printData = new PrintData(ComparePrintHelper.CreateTechnicalComparisonData(dataTable, header),
                                              "CompareData", templateFile);

                _printingService.Manager.Print(printOptions, printData);

                // Opening the finished file has its own try, so a launch failure is logged wrapped
                // in a ComparePresenterException and leaves the written PDF in place.
                try
                {
                    if (!string.IsNullOrEmpty(printOptions.TargetPath) &&
                        printOptions.TargetFormat == PrintFormats.Pdf)
                    {
                        // Process.Start with a file path opens the PDF in the application
                        // associated with that file type.
                        Process.Start(printOptions.TargetPath);
                    }
                }
                catch (Exception exception)
                {
                    _logger.Error(new ComparePresenterException(
                                      string.Format("Show compare file failed. Look at inner exception: {0}",
                                                    exception), exception), this);
                }
            }
            catch (System.IO.IOException exception)
            {
                // Printing errors are logged and not rethrown, so the command returns normally to
                // the view whatever fails.
                _logger.Error(exception, this);
            }
            catch (Exception exception)
            {
                _logger.Error(exception, this);
            }
            finally
            {
                _infoWaitingPopUpService.StopWaitingPopUp();
            }
        }

        private void OnRemoveCommandExecute(CompareItemViewModel compareItem)
        {
            if (compareItem == null)
            {
                return;
            }

            // The subclass recomputes the comparison state for the remaining items, and the
            // refresh then lets PdfExportCommand turn off once the list is empty.
            CompareItems.Remove(compareItem);
            UpdateCompare();

            RefreshCommands();
        }

        private void OnSelectItemCommandExecute(CompareItemViewModel compareItem)
        {
            if (compareItem == null)
            {
                return;
            }

            // Selection forwards the underlying catalog item, not the view-model, to
            // UseCompareItem subscribers.
            RaiseUseCompareItem(compareItem.CompareItem);
        }

        private void OnShowInfoCommandExecute(CompareItemViewModel compareItem)
        {
            if (compareItem == null)
            {
                return;
            }

            // The item is forwarded like a selection only when the info pop-up returns true.
            if (InformationHelper.ShowCatalogItemPopupWithSelection(compareItem.CompareItem))
            {
                RaiseUseCompareItem(compareItem.CompareItem);
            }
        }

        /// <summary>
        /// Throws for a null item; with no subscribers the call does nothing.
        /// </summary>
        internal void RaiseUseCompareItem(CatalogItem compareItem)
        {
            if (null == compareItem)
            {
                throw new ArgumentNullException("compareItem");
            }

            if (null != UseCompareItem)
            {
                UseCompareItem(compareItem);
            }
        }

        /// <summary>
        /// The null checks let this run after UnregistCommands has cleared the commands.
        /// </summary>
        internal virtual void RefreshCommands()
        {
            if (ExportClipboardCommand != null)
            {
                ExportClipboardCommand.RaiseCanExecuteChanged();
            }

            if (ShowInfoCommand != null)
            {
                ShowInfoCommand.RaiseCanExecuteChanged();
            }

            if (SelectItemCommand != null)
            {
                SelectItemCommand.RaiseCanExecuteChanged();
            }

            if (RemoveCommand != null)
            {
                RemoveCommand.RaiseCanExecuteChanged();
            }

            if (PdfExportCommand != null)
            {
                PdfExportCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Every command except PdfExportCommand can always execute; the handlers guard against
        /// null arguments themselves.
        /// </summary>
        internal virtual void RegistCommands()
        {
            ExportClipboardCommand = new DelegateCommand(OnExportClipboardCommandExecute, () => true);

            ShowInfoCommand = new DelegateCommand<CompareItemViewModel>(OnShowInfoCommandExecute, (compareItem) => true);

            SelectItemCommand = new DelegateCommand<CompareItemViewModel>(OnSelectItemCommandExecute,
                                                                          (compareItem) => true);

            RemoveCommand = new DelegateCommand<CompareItemViewModel>(OnRemoveCommandExecute, (compareItem) => true);

            PdfExportCommand = new DelegateCommand<Func<Tuple<bool, DataTable>>>(
                                                                                 OnPdfExportCommandExecute,
                                                                                 OnPdfExportCommandCanExecute);
        }

        /// <summary>
        /// Only drops the command references; RefreshCommands tolerates the null values afterwards.
        /// </summary>
        internal virtual void UnregistCommands()
        {
            ExportClipboardCommand = null;
            ShowInfoCommand = null;
            SelectItemCommand = null;
            RemoveCommand = null;
            PdfExportCommand = null;
        }

        #endregion

        #endregion

        #region IComparePresenter Members

        public event Action<CatalogItem> UseCompareItem;

        #endregion

        #region IComparePresenter Members

        public ObservableCollection<CompareItemViewModel> CompareItems
        {
            get
            {
                return _compareItems ?? (_compareItems = new ObservableCollection<CompareItemViewModel>());
            }
        }

        public ObservableCollection<PropertyViewModel> CompareProperties
        {
            get
            {
                return _comparePorperties ?? (_comparePorperties = new ObservableCollection<PropertyViewModel>());
            }
        }

        public string InfoText
        {
            get
            {
                return _infoText;
            }
            set
            {
                _infoText = value;
                RaisePropertyChanged(() => InfoText);
            }
        }

        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Commands are released first, then each item of both collections is disposed and the
        /// collections are emptied; the getters guarantee both backing fields exist before Clear.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            UnregistCommands();

            CompareItems.ForEach(item =>
                                 {
                                     item.Dispose();
                                 });
            _compareItems.Clear();

            CompareProperties.ForEach(item =>
                                      {
                                          item.Dispose();
                                      });
            _comparePorperties.Clear();

            // Cleared last, after everything that could read it has been disposed.
            MetaInfos = null;
        }

        #endregion

        #region Abstract Methods

        /// <summary>
        /// Called once from the base constructor to fill CompareItems from MetaInfos.
        /// </summary>
        protected abstract void DefineCompareItems();

        /// <summary>
        /// Called after an item is removed, so that the comparison state matches the remaining
        /// items.
        /// </summary>
        protected abstract void UpdateCompare();

        #endregion

        #region Implementation of IPrintable

        /// <summary>
        /// Only the compare CSV and PDF print types return the stored export result; any other type
        /// returns null, and the business objects are ignored.
        /// </summary>
        public object GetPrintData(PrintTypes printType, params object[] businessObjects)
        {
            if (printType == PrintTypes.CompareCsv || printType == PrintTypes.ComparePdf)
            {
                return _exportContent();
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Each service is looked up once here; without a current locator the method returns and
        /// every service stays null.
        /// </summary>
        protected virtual void DefineServices()
        {
            var locator = ServiceLocator.Current;
            if (locator == null)
            {
                return;
            }

            ProductService = locator.GetInstance<IProductService>();
            TextProvider = locator.GetInstance<ITextProvider<string>>();
            LocaleAppComponent = locator.GetInstance<ILocaleAppComponent>();
            _printingService = locator.GetInstance<IPrintingService>();
            _infoWaitingPopUpService = locator.GetInstance<IInfoWaitingPopUpService>();
            _logger = locator.GetInstance<ILogger>();
            _dialogService = locator.GetInstance<IDialogService>();
        }
    }
}
