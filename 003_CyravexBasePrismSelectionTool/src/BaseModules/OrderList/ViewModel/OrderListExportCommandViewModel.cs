/*
 * Backs the order list's export toolbar. One string-keyed command sends each format (PDF, CSV,
 * EXCEL, CAX, SpecificationTexts, IndustryMall, IndustryConfiguration) to a private export method,
 * and a matching can-execute switch enables the buttons from the order list's content. Services
 * come from the service locator at construction, while PDF export and mail sending are handed back
 * to the owner through the actions passed to the constructor. CSV, Excel and industry-mall exports
 * first call GetOptimizedOrderItems, which may show a modal optimization dialog, and fall back to
 * the plain order list items when that returns nothing. A static content-changed event triggers
 * Refresh so the command states stay current, and Reset detaches it and clears the commands.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using C1.WPF.DataGrid;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OptimizeOrderList.Models;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Helper;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Model;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Recommendation.ViewModels;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Recommendation.Views;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.View.Dialog;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.ViewModel.Dialog;
using Cyravex.Base.Prism.SelectionTool.Commands.Helpers;
using Cyravex.Base.Prism.SelectionTool.Export;
using Cyravex.Base.Prism.SelectionTool.Printing.Utility;
using Cyravex.Base.SelectionTool;
using static Cyravex.Business.GlobalConstants;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Services.Editions;
using Cyravex.Collections;
using Cyravex.DesignPatterns;
using Cyravex.Graph;
using Cyravex.IO.Excel;
using Cyravex.MailInfo;
using Cyravex.Logging;
using Cyravex.Reflection;
using Cyravex.ServiceLocation;
using Cyravex.Windows.ApplicationTermination;
using Cyravex.Windows.Extensions;
using Cyravex.Windows.Prism;
using Cyravex.Windows.Prism.Popup;
using Cyravex.Windows.Prism.Popup.Controls;
using Cyravex.Base.Windows.Prism.Dialogs;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.ViewModel
{
    /// <summary>
    /// Overrides Refresh, Reset and Dispose from ViewModelBase; Dispose does nothing but call
    /// Reset.
    /// </summary>
    public class OrderListExportCommandViewModel : ViewModelBase
    {
        #region Private Constants


        #region Public Constants

        /// <summary>
        /// Localization keys for the export process dialog (header, PDF step, CSV step, summary);
        /// the values are text ids, not displayed text.
        /// </summary>
        public const string ExportProcessHeaderTextId                           = "OrderListExport.ProcessDialog.Header";
        public const string PdfExportProcessTextId                              = "OrderListExport.ProcessDialog.CreatePdf";
        public const string CsvExportProcessTextId                              = "OrderListExport.ProcessDialog.CreateCsv";
        public const string ExportProcessSummaryDataId                          = "OrderListExport.ProcessDialog.SummaryDatas";
        #endregion

        /// <summary>
        /// Private localization keys resolved through LocaleText.GetText; the values are lookup
        /// ids, not the text the user sees.
        /// </summary>
        private const string IndustryConfigurationText                          = "OrderList.IndustryConfigurationText";
        private const string SpecificationTextText = "OrderList.SpecificationText.Info";
        private const string SpecificationTextTitle = "OrderList.SpecificationTexts";
        /// <summary>
        /// Ca01Export and IndustryMallExport are the two labels CurrentCommericalExportText picks
        /// between, depending on the catalog mode.
        /// </summary>
        private const string Ca01Export                                         = "CommercialServiceCa01.export";
        private const string IndustryMallExport                                 = "CA.CC.1";
        private const string PreIndustryConfigurationText                       = "OrderList.PreIndustryConfigurationText";
        private const string SendOrderMailTia = "OrderList.SendOrderMailCommand.Tia";
        private const string SendOrderMailCsv = "OrderList.SendOrderMailCommand.Csv";
        private const string MailMessageSubject = "SendMailViewer.OrderList.Message.Subject";
        private const string MailMessageBody = "SendMailViewer.OrderList.Message.Body";
        /// <summary>
        /// A relative file name, so the CAX page is written to the process's current working
        /// directory and overwritten on each CAX export.
        /// </summary>
        private const string CaxFileName                                        = "CAxExport.html";
        public const string Ca01OrderListSuccess                               = "CommercialServiceCa01.OrderListSuccess";
        private const string Ca01OrderListSuccessClose                          = "CommercialServiceCa01.OrderListSuccessClose";
        private const string AppName                                           = "APP.Name";
        #endregion



        #region Private Fields

        /// <summary>
        /// Supplies every collaborator used below (locale text, services, popups, dialogs, logger,
        /// app settings) and the order list items; the constructor dereferences it, so it must not
        /// be null.
        /// </summary>
        private readonly OrderListModel _orderListModel;
        /// <summary>
        /// These service fields are filled by DefineServices and stay null when no service locator
        /// is current.
        /// </summary>
        private IEditionsService _editionsService;
        private IExcelFile _excelFile;
        /// <summary>
        /// Only adds to HideCax: the IsEghEdition flag makes HideCax true whatever this field
        /// holds.
        /// </summary>
        private bool _hideCax;
        private ISiemensIndustryConfigurationAppComponent _industryConfiguration;
        private IOrderExportService _orderExportService;
        private ObservableCollection<SendMailInfoViewModel> _sendMailInfos;
        private IApplicationTerminationService _terminationService;

        #endregion

        #region Ctors


        /// <summary>
        /// Only exportOrderAsPdf is checked for null. sendorderViaMail may be null, which makes
        /// ShowSendMailCommand false and disables the mail command.
        /// </summary>
        public OrderListExportCommandViewModel(Action exportOrderAsPdf,
            Action<SendMailInfo> sendorderViaMail,
            OrderListModel orderListModel)
        {
            if (exportOrderAsPdf == null)
            {
                throw new ArgumentNullException(nameof(exportOrderAsPdf));
            }
            ExportOrderAsPdf = exportOrderAsPdf;
            SendOrderViaMail = sendorderViaMail;
            _orderListModel = orderListModel;

            // Must run before DefineSendMailCommands, which calls _editionsService.
            DefineServices();
            ExportCommand = new DelegateCommand<string>(OnExportCommandExecute, OnExportCommandCanExecute);
            // The recommendations command is enabled through ShowRecommendationButton, which reads
            // RecommendationCount; that is set a few lines below and has no change notification of
            // its own.
            OpenRecommendationsPopup = new DelegateCommand(OnOpenRecommendationsPopupExecute,() => ShowRecommendationButton);

            // Static event subscription. Reset, which Dispose also calls, is the only place that
            // detaches this handler.
            DisplayedOrderItemHelper.OrderListContentChanged += OnOrderListContentChanged;
            SendOrderMailCommand = new DelegateCommand<SendMailInfoViewModel>(OnSendOrderMailCommandExecute, OnSendOrderMailCommandCanExecute);

            // Counted once here from the solution graph; nothing in this class recomputes it
            // later.
            RecommendationCount = _orderListModel.RecommendationService.GetRecommendationsCount(orderListModel.SolutionGraph);
            DefineSendMailCommands();
        }

        #endregion

        #region Implement Properties


        /// <summary>
        /// The catalog mode is read on every get: the CA01 mode yields the Ca01Export text, any
        /// other mode the IndustryMallExport text.
        /// </summary>
        public string CurrentCommericalExportText
            => _orderListModel.LocaleText.GetText(_orderListModel.CommercialService.GetCatalogMode() == "CA01" ? Ca01Export : IndustryMallExport);

        public DelegateCommand<string> ExportCommand { get; set; }
        
        /// <summary>
        /// Empty unless the industry configuration is active and has values. Otherwise it is the
        /// localized prefix, a space and the value of the caller's "name" attribute, e.g. prefix P
        /// and name N give "P N".
        /// </summary>
        public string ExportIndustryConfigurationText
        {
            get
            {
                if (!_industryConfiguration.IsActive ||
                    !_industryConfiguration.HasValues)
                {
                    return string.Empty;
                }

                // First throws InvalidOperationException if the caller attributes hold no "name"
                // key.
                var nameAttribute = _industryConfiguration.CallerAttributes.First(kvp => kvp.Key == @"name");
                return _orderListModel.LocaleText.GetText(PreIndustryConfigurationText) + @" " + nameAttribute.Value;
            }
        }

        public bool HideCax
        {
            get => _hideCax || _editionsService.IsEghEdition;
            set => _hideCax = value;
        }

        public bool IsExportIndustryMallVisible => !_editionsService.IsEghEdition;

        public DelegateCommand OpenRecommendationsPopup { get; private set; }
        public int RecommendationCount { get; set; }

        /// <summary>
        /// Equals on an ObservableCollection compares references, so assigning the same instance
        /// raises no notification, while a new collection always does.
        /// </summary>
        public ObservableCollection<SendMailInfoViewModel> SendMailInfos
        {
            get => _sendMailInfos;
            set
            {
                if (Equals(value, _sendMailInfos))
                {
                    return;
                }

                _sendMailInfos = value;
                RaisePropertyChanged(() => SendMailInfos);
            }
        }

        public DelegateCommand<SendMailInfoViewModel> SendOrderMailCommand { get; private set; }

        public bool ShowRecommendationButton => RecommendationCount > 0;

        public bool ShowSendMailCommand => SendOrderViaMail != null;

        #endregion
        /// <summary>
        /// Checks run in order: a missing editions service, then a missing industry configuration,
        /// each logged as a warning and reported as false. After that, the export is allowed only
        /// outside the Egh edition with an active configuration that has values. After Reset clears
        /// _industryConfiguration this returns false and logs a warning.
        /// </summary>
        private bool CanExportIndustryConfiguration()
        {
            if (null == _editionsService)
            {
                _orderListModel?.Logger?.Warning(new OrderListException($"{nameof(_editionsService)} is not set."), this);
                return false;
            }
            if (null == _industryConfiguration)
            {
                _orderListModel?.Logger?.Warning(new OrderListException($"{nameof(_industryConfiguration)} is not set."), this);
                return false;
            }

            return !_editionsService.IsEghEdition && 
                _industryConfiguration.IsActive &&
                _industryConfiguration.HasValues;
        }       

        /// <summary>
        /// Enabled when at least one non-foreign article number has a positive summed export
        /// quantity. Rows are grouped by ArticleMlfb first, so two rows of one MLFB with quantities
        /// 0 and 3 enable it (sum 3), while rows with 0 and 0 do not.
        /// </summary>
        private bool CanExportIndustryMall()
        {
            return _orderListModel.OrderListItems.Where(item => !item.IsForeignProduct).GroupBy(item => item.ArticleMlfb).Select(SumExportQuantities).Any(exportQuantity => exportQuantity > 0);
        }

        /// <summary>
        /// Finds a device type to create the article under, then creates it through
        /// CreateDeviceCommandHelper. Throws OrderListException when the product service knows no
        /// device type and the parent item is missing or not of CatalogItemType "DeviceType".
        /// </summary>
        private void CreateArticle(CatalogItem catalogItem)
        {
            List<DeviceType> devicesTypes = _orderListModel.ProductService.GetDeviceTypesForArticle(catalogItem.Id).ToList();

            if (!devicesTypes.Any())
            {
                var parentCatalogItem = catalogItem.ParentCatalogItem;
                if (null == parentCatalogItem || !String.Equals(parentCatalogItem.CatalogItemType, @"DeviceType"))
                {
                    throw new OrderListException($"No deviceType for article {catalogItem.Id} is not available.");
                }

                // The fallback list holds a DeviceType built from the parent item's Id.
                devicesTypes = parentCatalogItem.Yield().Select(parentItem => new DeviceType(parentItem.Id, null)).ToList();
            }

            // With one device type, the first entry is used as is. With several, the catalog
            // hierarchy is asked and wins only when it yields a non-empty value; otherwise the
            // first entry stays.
            string deviceType = devicesTypes.First().Name;
            if (devicesTypes.Count > 1)
            {
                string deviceTypeFromCatalog = GetDeviceTypeFromCatalog(catalogItem);
                if (!string.IsNullOrEmpty(deviceTypeFromCatalog))
                {
                    deviceType = deviceTypeFromCatalog;
                }
            }

            // Passes the device type name third and the article Id fourth, whereas CreateDevice
            // passes the catalog item's Id third and null fourth.
            CreateDeviceCommandHelper.ExecuteCreateDeviceCommand(_orderListModel.ProductService, null, deviceType, catalogItem.Id);
        }

        private void CreateDevice(CatalogItem catalogItem)
        {
            CreateDeviceCommandHelper.ExecuteCreateDeviceCommand(_orderListModel.ProductService, null, catalogItem.Id, null);
        }

        /// <summary>
        /// Builds the two default mail entries (all attachments, and CSV only) with shared subject
        /// and body keys. It passes them through _editionsService.EditSendMailInfos, whose result
        /// replaces the list, and wraps each remaining entry in a view model.
        /// </summary>
        private void DefineSendMailCommands()
        {
            // TIA
            var allSendMailInfos = new List<SendMailInfo>
            {
                new SendMailInfo(SendOrderMailTia, AttachmentTypes.All, MailMessageSubject, MailMessageBody),
                new SendMailInfo(SendOrderMailCsv, AttachmentTypes.Csv, MailMessageSubject, MailMessageBody)
            };
            allSendMailInfos = _editionsService.EditSendMailInfos(allSendMailInfos).ToList();
                        
            // The new collection is assigned first, so the property change fires once; the items
            // added afterwards are announced by the collection's own change events.
            SendMailInfos = new ObservableCollection<SendMailInfoViewModel>();
            foreach (var sendMailInfo in allSendMailInfos)
            {
                SendMailInfos.Add(new SendMailInfoViewModel(sendMailInfo));
            }
        }

        /// <summary>
        /// Returns early when ServiceLocator.Current is null, leaving every service field null.
        /// CanExportIndustryConfiguration checks for that, while DefineSendMailCommands and the
        /// export methods use the fields directly.
        /// </summary>
        private void DefineServices()
        {
            var serviceLocator = ServiceLocator.Current;
            if (null == serviceLocator)
            {
                return;
            }

            _orderExportService = serviceLocator.GetInstance<IOrderExportService>();
            _excelFile = serviceLocator.GetInstance<IExcelFile>();
            _editionsService = serviceLocator.GetInstance<IEditionsService>();
            _industryConfiguration = serviceLocator.GetInstance<ISiemensIndustryConfigurationAppComponent>();
            _terminationService = serviceLocator.GetInstance<IApplicationTerminationService>();
        }

        public override void Dispose()
        {
            Reset();
        }

        #region Export Methods

        /// <summary>
        /// Asks the commercial service for CAX content for the distinct non-foreign article numbers
        /// in the current culture, writes it to CaxFileName and opens that file. A null stream ends
        /// the export with no message. Write or start failures are rethrown as OrderListException,
        /// which OnExportCommandExecute logs.
        /// </summary>
        private void ExportCax()
        {
            var articleMlfbs = _orderListModel.OrderListItems
                .Where(item => !item.IsForeignProduct)
                .Select(orderItem => orderItem.ArticleMlfb)
                .Distinct()
                .ToList();

            Stream stream = _orderListModel.CommercialService.GetCaxContentStream(articleMlfbs, _orderListModel.LocaleAppComponent.CurrentCulture);
            if (null == stream)
            {
                return;
            }

            try
            {
                // FileMode.Create truncates an existing file. The using block closes it before
                // Process.Start, so the opened file is complete.
                using (var caxStream = new FileStream(CaxFileName, FileMode.Create, FileAccess.Write))
                {
                    stream.CopyTo(caxStream);
                }

                Process.Start(CaxFileName);
            }
            catch (Exception ex)
            {
                throw new OrderListException($"CAX export failed. Details: {ex}", ex);
            }
        }

        /// <summary>
        /// Returns false when the save dialog is cancelled, so OnExportCommandExecute records no
        /// statistics event, and true once the file is written. Optimized items are exported only
        /// when optimization is on and the dialog returned at least one; otherwise the whole order
        /// list is exported, sorted and grouped per the app settings.
        /// </summary>
        private bool ExportCsv()
        {
            // Runs before the save dialog, so with optimization on, the optimization dialog
            // appears before the file prompt.
            var orderItems = GetOptimizedOrderItems().ToList();
            var orderListSortOptions = new OrderListSortOptions(
                _orderListModel.AppSettings.OrderListSorting,
                _orderListModel.AppSettings.OrderListSortDirection,
                _orderListModel.AppSettings.OrderListGrouping);
            
            FileDialog saveFileDialog = _orderListModel.DialogService.CreateSaveFileDialog(@"csv", @"CSV-File");
            if (saveFileDialog.ShowDialog() != DialogResult.OK)
            {
                return false;
            }

            if (_orderListModel.OptimizeOrderList && orderItems.Any())
            {
                var orderItemsPairs = PrintingHelper.GetPlainOrSortedStructuredOrderItems(orderItems, orderListSortOptions, _orderListModel.ProductService, _orderListModel.LocaleAppComponent, _orderListModel.LocaleText);
                // The two branches differ only in the source items; grouping and the final true
                // argument are the same for both.
                _orderExportService.CreateOrderAsCsvFile(orderItemsPairs, saveFileDialog.FileName, _orderListModel.AppSettings.OrderListGrouping, true);
            }
            else
            {
                var orderItemsPairs = PrintingHelper.GetPlainOrSortedStructuredOrderItems(_orderListModel.OrderListItems, orderListSortOptions, _orderListModel.ProductService, _orderListModel.LocaleAppComponent, _orderListModel.LocaleText);
                _orderExportService.CreateOrderAsCsvFile(orderItemsPairs, saveFileDialog.FileName, _orderListModel.AppSettings.OrderListGrouping, true);
            }

            return true;
        }
       
        /// <summary>
        /// Chooses items the same way as ExportCsv, builds a DataTable named after the solution,
        /// and writes it as xlsx to the chosen path. Cancel returns false. Any exception, including
        /// from the dialog or the writer, is wrapped in OrderListException.
        /// </summary>
        private bool ExportExcel()
        {
            var orderItems = GetOptimizedOrderItems().ToList();

            try
            {
                FileDialog saveFileDialog = _orderListModel.DialogService.CreateSaveFileDialog(@"xlsx", @"Excel-File");
                if (saveFileDialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }

                string solutionName = _orderListModel.SolutionGraph.GetSolution().Name;

                var orderListSortOptions = new OrderListSortOptions(
                    _orderListModel.AppSettings.OrderListSorting,
                    _orderListModel.AppSettings.OrderListSortDirection,
                    _orderListModel.AppSettings.OrderListGrouping);

                List<KeyValuePair<string, List<OrderItem>>> orderItemsPairs;
                if (_orderListModel.OptimizeOrderList && orderItems.Any())
                {
                    orderItemsPairs = PrintingHelper.GetPlainOrSortedStructuredOrderItems(orderItems, orderListSortOptions, _orderListModel.ProductService, _orderListModel.LocaleAppComponent, _orderListModel.LocaleText);
                }
                else
                {
                    orderItemsPairs = PrintingHelper.GetPlainOrSortedStructuredOrderItems(_orderListModel.OrderListItems, orderListSortOptions, _orderListModel.ProductService, _orderListModel.LocaleAppComponent, _orderListModel.LocaleText);
                }

                var table = _orderExportService.CreateOrderAsDataTable(orderItemsPairs, _orderListModel.AppSettings.OrderListGrouping);
                // The table is named after the solution before it goes into WriteExcelSettings.
                table.TableName = solutionName;

                var writeExcelSettings = new WriteExcelSettings(FileType.Xlsx, table)
                {
                    TargetPath = saveFileDialog.FileName
                };

                _excelFile.Write(writeExcelSettings);

                // The file is opened only if it exists after writing; true is returned either way,
                // so the export is still counted.
                if (File.Exists(saveFileDialog.FileName))
                {
                    Process.Start(saveFileDialog.FileName);
                }

                return true;
            }
            catch (Exception e)
            {
                throw new OrderListException("Could not create excel stream. Look at inner exception", e);
            }
            
        }

        /// <summary>
        /// Asks a yes/no question titled with the localized text and showing
        /// ExportIndustryConfigurationText. Only Yes calls Close on the termination service. This
        /// path records no statistics event.
        /// </summary>
        private void ExportIndustryConfiguration()
        {
            var msg = _orderListModel.PopupService.ShowMessage(_orderListModel.LocaleText.GetText(IndustryConfigurationText), ExportIndustryConfigurationText, PopupButtons.YesNo, PopupIcon.Question);

            if (msg.ResultState == PopupCloseStates.Yes)
            {
                _terminationService.Close(null);
            }
        }

        /// <summary>
        /// Hands the non-foreign items, optimized when available and otherwise the plain list, to
        /// CreateOrderAsCommercialMall. A follow-up prompt appears only in the CA01 catalog mode,
        /// and Yes there calls Close on the termination service.
        /// </summary>
        private void ExportIndustryMall()
        {
            var orderItems = GetOptimizedOrderItems().ToList();

            List<OrderItem> orderItemsOptimized;
            if (_orderListModel.OptimizeOrderList && orderItems.Any())
            {
                orderItemsOptimized = orderItems.Where(orderItem => !orderItem.IsForeignProduct).ToList();
            }
            else
            {
                orderItemsOptimized = _orderListModel.OrderListItems.Where(orderItem => !orderItem.IsForeignProduct).ToList();
            }

            _orderExportService.CreateOrderAsCommercialMall(orderItemsOptimized);

            if (_orderListModel.CommercialService.GetCatalogMode() != "CA01")
            {
                return;
            }

            // The success text and the close prompt are joined by three line breaks into one
            // message.
            var message = $@"{_orderListModel.LocaleText.GetText(Ca01OrderListSuccess)}{"\n\n\n"}{_orderListModel.LocaleText.GetText(Ca01OrderListSuccessClose)}";

            var msg = _orderListModel.PopupService.ShowMessage(_orderListModel.LocaleText.GetText(AppName), message, PopupButtons.YesNo, PopupIcon.Question);

            if (msg.ResultState == PopupCloseStates.Yes)
            {
                _terminationService.Close(null);
            }
        }

        /// <summary>
        /// Shows an informational popup first. Afterwards it opens the specification URL from the
        /// model only when that URL is neither null nor empty.
        /// </summary>
        private void ExportSpecificationTexts()
        {
            var message = _orderListModel.LocaleText.GetText(SpecificationTextText);
            var title = _orderListModel.LocaleText.GetText(SpecificationTextTitle);
            _orderListModel.PopupService.ShowMessage(title, message, PopupButtons.Ok, PopupIcon.NoIcon);

            var specUrl = _orderListModel.GetSpecificationTextUrl();
            if (!string.IsNullOrEmpty(specUrl))
            {
                Process.Start(specUrl);
            }
        }

        #endregion

        /// <summary>
        /// Walks from the item up through its parents. It looks up the DeviceType article property
        /// under each item's Mlfb, or its Id when Mlfb is empty, and stops at the first non-empty
        /// value or at the root. Without a match it returns what the last lookup produced, which
        /// may be null or empty.
        /// </summary>
        private string GetDeviceTypeFromCatalog(CatalogItem catalogItem)
        {
            string deviceType = string.Empty;

            CatalogItem currentCatalogItem = catalogItem;

            while (string.IsNullOrEmpty(deviceType))
            {
                string mlfbField = currentCatalogItem.Mlfb;

                if (string.IsNullOrEmpty(mlfbField))
                {
                    mlfbField = currentCatalogItem.Id;
                }

                deviceType = _orderListModel.ProductService.GetArticlePropertyValue(mlfbField, @"DeviceType").AsString(null, false);

                if (null == currentCatalogItem.ParentCatalogItem)
                {
                    break;
                }

                currentCatalogItem = currentCatalogItem.ParentCatalogItem;
            }

            return deviceType;
        }

        /// <summary>
        /// Returns an empty sequence when optimization is off or its preconditions fail; callers
        /// read empty as "use the plain order list". Otherwise it shows the modal optimization
        /// dialog and returns the optimized items it produced.
        /// </summary>
        private IEnumerable<OrderItem> GetOptimizedOrderItems()
        {

            // when Order List is optimized at first the OrderListItems must be rearranged to be sure that
            // the mlfb and the quantity that are allocated to each row align properly
            // (because with optimized list they can change as well)
            if (_orderListModel.OptimizeOrderList)
            {
                // The waiting popup covers only the precondition check and is stopped on both
                // paths before the modal dialog opens.
                _orderListModel.WaitingPopUpService.StartWaitingPopUp(true);

                // only allow execution if all preconditions are given
                if (!OptimizeOrderListHelper.CanOptimizeOrderlist(_orderListModel.SolutionGraph, _orderListModel.ProductService))
                {
                    _orderListModel.WaitingPopUpService.StopWaitingPopUp();
                    return Enumerable.Empty<OrderItem>();
                }

                _orderListModel.WaitingPopUpService.StopWaitingPopUp();

                // execute the optimization
                var optimizeOrderListDialogViewModel = new OptimizeOrderListDialogViewModel(_orderListModel);
                optimizeOrderListDialogViewModel.Refresh();
                _orderListModel.DialogService.ShowModalDialog<OptimizeOrderListDialog>(this, optimizeOrderListDialogViewModel);
                // ToList copies the optimized items before Reset is called on the dialog view
                // model.
                var optimizedOrderItemsInOptimizeOrderListDialog = optimizeOrderListDialogViewModel.OptimizedOrderItems.ToList();
                optimizeOrderListDialogViewModel.Reset();
                
                return optimizedOrderItemsInOptimizeOrderListDialog;
                
            }

            return Enumerable.Empty<OrderItem>();
        }

        /// <summary>
        /// Format strings must match the command parameters exactly, case included. PDF, CSV and
        /// EXCEL follow DisplayedOrderItemHelper. Unknown formats are logged as errors and
        /// disabled.
        /// </summary>
        private bool OnExportCommandCanExecute(string format)
        {
            switch (format)
            {
                case "PDF":
                case "CSV":
                case "EXCEL":
                    return DisplayedOrderItemHelper.HasOrderListContent();
                case "CAX":
                case "SpecificationTexts":
                    // A null item list compares as null > 0, which is false, so CAX and
                    // SpecificationTexts are then disabled.
                    return _orderListModel.OrderListItems?.Count > 0;
                case "IndustryMall":
                    // Uses the plain OrderListItems, not the optimized items the export itself may
                    // use.
                    return CanExportIndustryMall();
                case "IndustryConfiguration":
                    return CanExportIndustryConfiguration();

                default:
                    _orderListModel.Logger.Error(new ArgumentOutOfRangeException(nameof(format), format, $"Invalid value of export format (VALUE: {format})"), this);
                    return false;
            }
        }

        /// <summary>
        /// Dispatches on the same format strings. Only CSV and EXCEL set a statistics event, and
        /// only when their export returned true. Any exception is logged, not rethrown, and clears
        /// the event, so the finally block records nothing for a failed run.
        /// </summary>
        private void OnExportCommandExecute(string format)
        {
            StatisticsEventIds? statEventId = null;

            try
            {
                switch (format)
                {
                    case "PDF":
                        {
                            if (ExportOrderAsPdf == null)
                            {
                                throw new ArgumentException($"The event '{nameof(ExportOrderAsPdf)}' is not set.");
                            }
                            ExportOrderAsPdf();
                            break;
                        }
                    case "CSV":
                        {
                            if (ExportCsv())
                            {
                                statEventId = StatisticsEventIds.OrderListExportCsv;
                            }
                        }
                        break;
                    case "EXCEL":
                        {
                            if (ExportExcel())
                            {
                                statEventId = StatisticsEventIds.OrderListExportExcel;
                            }
                        }
                        break;
                    case "CAX":
                        {
                            ExportCax();
                        }
                        break;
                    case "SpecificationTexts":
                        {
                            ExportSpecificationTexts();
                        }
                        break;
                    case "IndustryMall":
                        {
                            ExportIndustryMall();
                            break;
                        }
                    case "IndustryConfiguration":
                        {
                            ExportIndustryConfiguration();
                            break;
                        }
                    default:
                        throw new ArgumentOutOfRangeException(nameof(format), format, $"Invalid value of export format (VALUE: {format})");
                }
            }
            catch (Exception ex)
            {
                _orderListModel.Logger.Error(new OrderListException($"order list export failed. Details: {ex}", ex), this);
                statEventId = null;
            }
            finally
            {
                if (statEventId.HasValue)
                {
                    // The asynchronous record call is not awaited; the command returns without
                    // waiting for it.
                    _orderListModel.StatisticsService.RecordOrderListExportAsync(statEventId.Value);
                }
            }            
        }

        /// <summary>
        /// Listens for catalog item selection only around the modal recommendations popup, so items
        /// picked there reach OnSelectCatalogItemsMessage. Once the popup call returns, the view
        /// model is disposed and the handler removed.
        /// </summary>
        private void OnOpenRecommendationsPopupExecute()
        {
            _orderListModel.Messenger.Subscribe<SelectCatalogItemsMessage>(OnSelectCatalogItemsMessage);

            var recommendationViewModel = new RecommendationViewModel(_orderListModel.LocaleAppComponent, _orderListModel.RecommendationService, _orderListModel.Messenger, null);
            _orderListModel.PopupService.ShowModal<RecommendationPopup>(recommendationViewModel);


            // Recorded after the popup closes, whether or not anything was selected.
            _orderListModel.StatisticsService.RecordAsync(StatisticsEventIds.RecommendationsAction);
            recommendationViewModel.Dispose();

            _orderListModel.Messenger.Unsubscribe<SelectCatalogItemsMessage>(OnSelectCatalogItemsMessage);
        }

        /// <summary>
        /// Keeps both commands' enabled state in step with order list content changes raised by
        /// DisplayedOrderItemHelper.
        /// </summary>
        private void OnOrderListContentChanged()
        {
            Refresh();
        }

        /// <summary>
        /// Ignores a null message or item. IsArticle is checked first and leads to CreateArticle;
        /// otherwise a device type leads to CreateDevice, and any other item is ignored.
        /// </summary>
        private void OnSelectCatalogItemsMessage(SelectCatalogItemsMessage selectCatalogItemsMessage)
        {
            if (null == selectCatalogItemsMessage?.CatalogItem)
            {
                return;
            }

            if (selectCatalogItemsMessage.CatalogItem.IsArticle)
            {
                CreateArticle(selectCatalogItemsMessage.CatalogItem);
                return;
            }

            if (selectCatalogItemsMessage.CatalogItem.IsDeviceType)
            {
                CreateDevice(selectCatalogItemsMessage.CatalogItem);
            }
        }

        /// <summary>
        /// The parameter is not used, so every mail entry is enabled or disabled alike.
        /// </summary>
        private bool OnSendOrderMailCommandCanExecute(SendMailInfoViewModel sendMailInfoViewModel)
        {
            return ShowSendMailCommand && DisplayedOrderItemHelper.HasOrderListContent();
        }

        private void OnSendOrderMailCommandExecute(SendMailInfoViewModel sendMailInfoViewModel)
        {
            // With no mail callback, the null-conditional invoke does nothing.
            SendOrderViaMail?.Invoke(sendMailInfoViewModel.SendMailInfo);
        }


        /// <summary>
        /// Hold the owner's callbacks, assigned in the constructor; being private, only this class
        /// can raise them.
        /// </summary>
        private event Action ExportOrderAsPdf;
        private event Action<SendMailInfo> SendOrderViaMail;

        /// <summary>
        /// Re-queries both commands' can-execute state; the null checks cover calls made after
        /// Reset has cleared the commands.
        /// </summary>
        public override void Refresh()
        {
            ExportCommand?.RaiseCanExecuteChanged();
            SendOrderMailCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Detaches the static handler and clears the commands and the industry configuration.
        /// Afterwards Refresh does nothing, and CanExportIndustryConfiguration logs a warning and
        /// returns false.
        /// </summary>
        public override void Reset()
        {
            DisplayedOrderItemHelper.OrderListContentChanged -= OnOrderListContentChanged;
            ExportCommand = null;
            _industryConfiguration = null;
            SendOrderMailCommand = null;
        }

        /// <summary>
        /// Sums ExportQuantity within one MLFB group, e.g. rows with 2 and 3 give 5;
        /// DefaultIfEmpty(0) makes an empty group sum to 0.
        /// </summary>
        private static int SumExportQuantities(IGrouping<string, OrderItem> grouping)
        {
            return grouping.Select(item => item.ExportQuantity).DefaultIfEmpty(0).Sum();
        }
    }
}
