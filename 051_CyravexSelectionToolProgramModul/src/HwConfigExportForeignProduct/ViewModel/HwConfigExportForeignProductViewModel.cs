/*
 * View model for the export notice dialog. The constructor creates the commands and then builds
 * Message once from a localized template filled with three GSD file names from the product
 * service. Two link commands each open a fixed address, and LinkVisibility shows those links only
 * when foreign products are involved. The close command records a statistics event and sets
 * CloseSignal, and the owning module watches that property notification to dispose the dialog and
 * move on.
 */
using System.Linq.Expressions;
using System.Windows;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;
using Microsoft.Practices.Prism.Commands;
using System.Diagnostics;
using static Cyravex.Business.GlobalConstants;

namespace Cyravex.SelectionTool.Program.Modules.HwConfigExportForeignProduct.ViewModel
{
    public class HwConfigExportForeignProductViewModel : ModuleViewModelBase
    {
        /// <summary>
        /// The module's subscription filter and its state check compare AppModule against this
        /// value.
        /// </summary>
        public const string ApplikationModuleName = "HwConfigExportForeignProduct";

        /// <summary>
        /// Must equal the CloseSignal property name, because the module compares PropertyName
        /// against this constant.
        /// </summary>
        public const string CloseSignalChanged = "CloseSignal";

        private readonly IProductService _productService;
        private readonly ITextAppComponent _textAppComponent;
        private readonly IStatisticsService _statisticsService;
        private bool _closeSignal;

        public const string UrlCanOpen = "http://www.anybus.com/products/1sicanopen.shtml";
        public const string UrlDrive = "http://www.phytron.de/antrieb/";

        /// <summary>
        /// LinkVisibility is computed from this value, and neither raises a change notification, so
        /// it is meant to be set before binding.
        /// </summary>
        public bool HasForeignProduct { get; set; }
        public string Message { get; set; }

        public HwConfigExportForeignProductViewModel(IProductService productService, ITextAppComponent textAppComponent, IStatisticsService statisticsService, bool hasForeignProduct)
            : base(ApplikationModuleName)
        {
            HasForeignProduct = hasForeignProduct;
            _productService = productService;
            _textAppComponent = textAppComponent;
            _statisticsService = statisticsService;
            CreateCommands();
            SetDatas();
        }

        public DelegateCommand ButtonCloseCommand { get; private set; }

        /// <summary>
        /// The setter raises a notification on every assignment, even when the value does not
        /// change.
        /// </summary>
        public bool CloseSignal
        {
            get { return _closeSignal; }
            set
            {
                _closeSignal = value;
                RaisePropertyChanged(() => CloseSignal);
            }
        }

        private void CreateCommands()
        {
            LinkClickCommandCanOpen = new DelegateCommand(OnLinkClickCommandCanOpen);
            LinkClickCommandDrive = new DelegateCommand(OnLinkClickCommandDrive);
            ButtonCloseCommand = new DelegateCommand(OnButtonCloseCommandExecute, OnButtonCloseCommandCanExecute);
        }

        /// <summary>
        /// A failure to start the link is logged as a warning instead of being thrown, so the
        /// dialog stays usable.
        /// </summary>
        private void OnLinkClickCommandCanOpen()
        {
            try
            {
                Process.Start(new ProcessStartInfo(UrlCanOpen));
            }
            catch (System.Exception ex)
            {
                ServiceLocator.Current.GetInstance<Logging.ILogger>().Warning(ex, ex);
            }
        }

        private void OnLinkClickCommandDrive()
        {
            try
            {
                Process.Start(new ProcessStartInfo(UrlDrive));
            }
            catch (System.Exception ex)
            {
                ServiceLocator.Current.GetInstance<Logging.ILogger>().Warning(ex, ex);
            }
        }

        public DelegateCommand LinkClickCommandCanOpen { get; set; }

        public DelegateCommand LinkClickCommandDrive { get; set; }

        /// <summary>
        /// Disposal only drops the three commands; the services and Message are kept.
        /// </summary>
        public override void Dispose()
        {
            ButtonCloseCommand = null;
            LinkClickCommandCanOpen = null;
            LinkClickCommandDrive = null;
        }

        private static bool OnButtonCloseCommandCanExecute()
        {
            return true;
        }

        private void OnButtonCloseCommandExecute()
        {
            // RecordAsync is not awaited, so CloseSignal is raised without waiting for the
            // statistics call to finish.
            _statisticsService.RecordAsync(StatisticsEventIds.ExportCRL);
            CloseSignal = true;
        }

        private void SetDatas()
        {
            // Placeholders {0}, {1} and {2} receive the GSD files for "ET200_SP", "ET200_AL" and
            // "ET200_MP" in that order. Extra arguments are ignored, and a placeholder beyond {2}
            // makes string.Format throw a FormatException.
            Message = string.Format(_textAppComponent.GetText("HwConfig.ExportMessage.Text"), _productService.GetGsdFile("ET200_SP"),  _productService.GetGsdFile("ET200_AL"),  _productService.GetGsdFile("ET200_MP"));
        }

        public Visibility LinkVisibility
        {
            get
            {
                // For example, false gives Collapsed and true gives Visible.
                if (!HasForeignProduct) return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }
    }
}
