/*
 * Drives the print popup. It lists every print provider and marks each one enabled if it can print
 * the devices taken from the current solution. The user picks providers and a format, and can open
 * an order list optimization panel. Refresh must run before the popup is shown: it sets the mode,
 * builds the command, resets the panels and rebuilds the list. Accepting publishes a
 * PrintDialogResultTechMessage with the chosen providers, mode and options, then closes the popup.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Cyravex.Base.Printing;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OptimizeOrderList;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OptimizeOrderList.Models;
using Cyravex.Base.Prism.SelectionTool.Printing.Utility;
using Cyravex.Base.SelectionTool.Message;
using Cyravex.Base.SelectionTool.Printing;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.DesignPatterns;
using Cyravex.Messaging;
using Cyravex.ServiceLocation;
using Cyravex.State;
using Cyravex.Windows.Prism;
using Cyravex.Windows.Prism.Popup;
using Microsoft.Practices.Prism.Commands;
using PrintingHelper = Cyravex.Base.Prism.SelectionTool.Printing.Utility.PrintingHelper;

namespace Cyravex.SelectionTool.Program.Modules.PrintDialog.ViewModel
{
    public class PrintPopupViewModel : BasePopupViewModel
    {
        #region Consts

        /// <summary>
        /// Same value as the module string that PrintDialogModule filters its state subscription
        /// on.
        /// </summary>
        public const string ApplicationModuleName = "PrintDialog";

        private readonly IMessenger _messenger;
        private readonly IOrderItemsService _orderItemsService;
        private readonly IPrintingService _printingService;
        private readonly IProductService _productService;
        private readonly ISolutionGraph _solutionGraph;
        private readonly IStateMachineClientBusiness _stateMachineClientBusiness;
        private readonly ITextAppComponent _textAppComponent;

        private PrintFormats _chosenPrintFormat;
        private IOptimizeOrderListPresenter _optimizeOrderListPresenter;
        private Visibility _optimizeOrderListVisibility;
        private ObservableCollection<PrintObjectViewModel> _printObjects;
        private Visibility _printViewVisibility;
        private bool _showOptimizeOrderListButton;
        private IStateMachineClientApplication _stateMachineClientApplication;

        public PrintPopupViewModel()
        {
            _messenger = ServiceLocator.Current.GetInstance<IMessenger>();
            _stateMachineClientBusiness = ServiceLocator.Current.GetInstance<IStateMachineClientBusiness>();
            _orderItemsService = ServiceLocator.Current.GetInstance<IOrderItemsService>();
            _solutionGraph = ServiceLocator.Current.GetInstance<ISolutionGraph>();
            _productService = ServiceLocator.Current.GetInstance<IProductService>();
            _textAppComponent = ServiceLocator.Current.GetInstance<ITextAppComponent>();
            _printingService = ServiceLocator.Current.GetInstance<IPrintingService>();
            _stateMachineClientApplication = ServiceLocator.Current.GetInstance<IStateMachineClientApplication>();
        }

        #endregion

        #region Properties

        public string ButtonContent
        {
            // Returns text keys, not display text. Any mode other than Electronical yields the Xps
            // key; for example Mode Pdf gives "PrintDialog.Button.Xps". Header and Title follow
            // the same mapping.
            get { return (Mode != PrintDialogResultTechMessage.Modes.Electronical) ? "PrintDialog.Button.Xps" : "PrintDialog.Button.Print"; }
        }

        /// <summary>
        ///     Gets or sets the chosen print format.
        /// </summary>
        /// <value>
        ///     The chosen print format.
        /// </value>
        public PrintFormats ChosenPrintFormat
        {
            get { return _chosenPrintFormat; }
            set
            {
                // The equality guard skips a notification when the format has not changed.
                if (value == _chosenPrintFormat)
                    return;

                _chosenPrintFormat = value;

                RaisePropertyChanged(() => ChosenPrintFormat);
            }
        }

        public string Header
        {
            get { return (Mode != PrintDialogResultTechMessage.Modes.Electronical) ? "PrintDialog.Header.Xps" : "PrintDialog.Header.Print"; }
        }

        /// <summary>
        ///     Gets or sets the mode.
        /// </summary>
        /// <value>
        ///     The mode.
        /// </value>
        private PrintDialogResultTechMessage.Modes Mode { get; set; }

        public DelegateCommand OptimizeOrderListCommand { get; set; }

        /// <summary>
        ///     Gets the optimize order list presenter.
        /// </summary>
        /// <value>
        ///     The optimize order list presenter.
        /// </value>
        public IOptimizeOrderListPresenter OptimizeOrderListPresenter
        {
            get { return _optimizeOrderListPresenter; }
            set
            {
                _optimizeOrderListPresenter = value;
                RaisePropertyChanged(() => OptimizeOrderListPresenter);
            }
        }

        public Visibility OptimizeOrderListVisibility
        {
            get { return _optimizeOrderListVisibility; }
            set
            {
                _optimizeOrderListVisibility = value;
                RaisePropertyChanged(() => OptimizeOrderListVisibility);
            }
        }

        protected override bool OnAcceptCommandCanExecute()
        {
            // Counts any selected object, including disabled ones; the accept handler filters by
            // IsEnabled again.
            return PrintObjects?.Any(item => item.IsSelected) == true;
        }

        protected override void OnAcceptCommandExecute()
        {
            // Selected optimizations are applied first, so OptimizedOrderItems read further down
            // reflects them.
            OptimizeOrderListPresenter?.ExecuteSelectedOptimizations();

            var printOptions = GetPrintOptions();
            // Deferred LINQ query: it is not run here but whenever the message's receiver
            // enumerates it, against PrintObjects as they are at that time.
            var selectedObjects = from printObject in PrintObjects
                                  where printObject.IsSelected && printObject.IsEnabled
                                  select printObject.Provider;

            PrintDialogResultTechMessage.Modes mode;

            // Print, Pdf and Json all map to Modes.Pdf, and Electronical maps to
            // Modes.Electronical; any other format throws ArgumentOutOfRangeException.
            switch (printOptions.TargetFormat)
            {
                case PrintFormats.Print:
                case PrintFormats.Pdf:
                case PrintFormats.Json:
                    mode = PrintDialogResultTechMessage.Modes.Pdf;
                    break;
                case PrintFormats.Electronical:
                    mode = PrintDialogResultTechMessage.Modes.Electronical;
                    break;
                default:
                    throw new ArgumentOutOfRangeException($"target format '{printOptions.TargetFormat}' of print is not supported.");
            }

            // Optimized items are used only when there are some; ToList copies them before the
            // presenter is reset on the next step.
            if (_optimizeOrderListPresenter != null && _optimizeOrderListPresenter.OptimizedOrderItems.Any())
            {
                printOptions.OptimizedOrderItems = _optimizeOrderListPresenter.OptimizedOrderItems.ToList();
                printOptions.UseOptimizeOrderListItems = true;
            }

            OptimizeOrderListPresenter?.Reset();

            _messenger.Publish(new PrintDialogResultTechMessage(this,
                                                                selectedObjects,
                                                                mode,
                                                                printOptions));

            // The result message is published before the popup closes.
            ClosePopup(PopupCloseStates.ViaAcceptCommand);
        }

        /// <summary>
        ///     Gets the print objects as a collection of outputs.
        /// </summary>
        public ObservableCollection<PrintObjectViewModel> PrintObjects
        {
            // Created on first read. ResetFields nulls the field, so the next read makes a fresh
            // empty collection, which CreatePrintObjects then fills.
            get { return _printObjects ?? (_printObjects = new ObservableCollection<PrintObjectViewModel>()); }
        }

        public Visibility PrintViewVisibility
        {
            get { return _printViewVisibility; }
            set
            {
                _printViewVisibility = value;
                RaisePropertyChanged(() => PrintViewVisibility);
            }
        }

        public bool ShowOptimizeOrderListButton
        {
            // The stored flag alone is not enough: the helper must also allow optimizing for the
            // current solution. The command's CanExecute reads this same value.
            get { return _showOptimizeOrderListButton && OptimizeOrderListHelper.CanOptimizeOrderlist(_solutionGraph, _productService); }
            set
            {
                _showOptimizeOrderListButton = value;
                RaisePropertyChanged(() => ShowOptimizeOrderListButton);
            }
        }

        public string Title
        {
            get { return (Mode != PrintDialogResultTechMessage.Modes.Electronical) ? "PrintDialog.Title.Xps" : "PrintDialog.Title.Print"; }
        }

        #endregion

        #region Methods

        private static bool CheckIfProviderIsEnabled(IPrintProvider printProvider,
                                                     IEnumerable<Identifiable> devicelist)
        {
            // A single-content provider is enabled if it can print at least one device, so an
            // empty device list disables it. A multi-content provider judges the whole list
            // itself. Any other provider type is disabled.
            if (printProvider is ISingleContentPrintProvider)
            {
                var singleContentPrintProvider = (ISingleContentPrintProvider) printProvider;

                return devicelist.Any(device => singleContentPrintProvider.CanPrint(device));
            }

            if (printProvider is IMultiContentPrintProvider)
                return ((IMultiContentPrintProvider) printProvider).CanPrint(devicelist);

            return false;
        }

        private void CreateCommands()
        {
            // Refresh calls this on every opening, replacing the previous command object.
            OptimizeOrderListCommand = new DelegateCommand(OnOptimizeOrderListCommandExecute,
                                                           () => ShowOptimizeOrderListButton);
        }

        private void CreatePrintObjects()
        {
            // Providers are ordered by Sorting, ascending. The device list is built once here and
            // shared by every provider check.
            var outputs = _printingService.Manager.GetProviders().OrderBy(item => item.Sorting);
            IEnumerable<Identifiable> devicelist = PrintingHelper.GetPrintingIdentifiables(_solutionGraph,
                                                                                       _stateMachineClientBusiness, _stateMachineClientApplication);

            foreach (var output in outputs)
            {
                bool isEnabled = CheckIfProviderIsEnabled(output, devicelist);
                string outputText = _textAppComponent.GetText(output.ProviderId);
                var printObjectViewModel =
                    new PrintObjectViewModel(output, outputText, isEnabled) { IsSelected = isEnabled && output.IsDefaultSelected() };

                PrintObjects.Add(printObjectViewModel);
            }
        }

        private PrintOptions GetPrintOptions()
        {
            // Page numbers are always on; the format comes from ChosenPrintFormat.
            var printOptions = new PrintOptions(true, true) { TargetFormat = ChosenPrintFormat, PrintPageNumbers = true };

            return printOptions;
        }

        private void OnOptimizeOrderListCommandExecute()
        {
            IEnumerable<OrderItem> orderedItems = _orderItemsService.GetAllOrderItems(_solutionGraph, null);

            // Each use builds a new presenter from all current order items. The print view is then
            // swapped for the optimization panel, and the button is hidden.
            OptimizeOrderListPresenter = OptimizeOrderListPresenterFactory.GetOrderListPresenter(_solutionGraph, _productService, orderedItems);
            OptimizeOrderListPresenter.Refresh();
            PrintViewVisibility = Visibility.Collapsed;
            OptimizeOrderListVisibility = Visibility.Visible;
            ShowOptimizeOrderListButton = false;
        }

        /// <summary>
        ///     Prepares the view model.
        /// </summary>
        public void Refresh(object additionalInformation, string callingAppModule)
        {
            // Only a boxed Modes value sets the mode; anything else, null included, falls back to
            // Electronical.
            if(additionalInformation is PrintDialogResultTechMessage.Modes)
                Mode = (PrintDialogResultTechMessage.Modes) additionalInformation;
            else
                Mode = PrintDialogResultTechMessage.Modes.Electronical;

            // CreatePrintObjects must run after ResetFields, because ResetFields discards the
            // list; the other order would clear the freshly built objects.
            CreateCommands();
            ResetFields();
            CreatePrintObjects();
        }

        /// <summary>
        ///     Resets the fields.
        /// </summary>
        private void ResetFields()
        {
            ShowOptimizeOrderListButton = false;
            OptimizeOrderListVisibility = Visibility.Collapsed;
            PrintViewVisibility = Visibility.Visible;
            // For example, Refresh with Modes.Pdf leaves Mode at Pdf and picks PrintFormats.Print,
            // which the accept handler maps back to Modes.Pdf.
            ChosenPrintFormat = Mode == PrintDialogResultTechMessage.Modes.Electronical ? PrintFormats.Electronical : PrintFormats.Print;
            _printObjects = null;
            // Nulling the field and then notifying makes bindings read PrintObjects again, which
            // returns a new empty collection.
            RaisePropertyChanged(() => PrintObjects);
        }

        #endregion
    }
}
