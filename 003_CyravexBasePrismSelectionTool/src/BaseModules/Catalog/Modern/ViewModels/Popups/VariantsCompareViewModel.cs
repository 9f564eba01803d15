using Cyravex.Base.Services;
using Cyravex.Base.VersionCompare;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Windows.Prism.Popup;
using System;
using System.Data;
using System.Diagnostics;
using static Cyravex.Business.GlobalConstants;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels.Popups
{
    internal class VariantsCompareViewModel : BasePopupViewModel
    {
        #region Constants
        /// <summary>
        /// The tst cloud hyperlink text id
        /// </summary>
        private const string TstCloudHyperlinkId = "PortView.PORTSTART.TstCloudHyperlink";
        #endregion Constants

        #region Fields
        /// <summary>
        /// The uri to the tst cloudn link
        /// </summary>
        private readonly string _tstCloudUri;

        /// <summary>
        /// The apps version compare service
        /// </summary>
        private IAppVersionCompareService _appVersionCompareService;

        /// <summary>
        /// The statistics service
        /// </summary>
        private IStatisticsService _statisticsService;

        /// <summary>
        /// The text provider
        /// </summary>
        private ITextProvider<string> _textProvider;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VariantsCompareViewModel"/> class.
        /// </summary>
        public VariantsCompareViewModel()
        {
            // The version table and the link text are read once, when the popup is created.
            DefineServices();
            AppVersionCompare = _appVersionCompareService.GetCompareAsDataTable();
            _tstCloudUri = _textProvider.GetText(TstCloudHyperlinkId);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the apps version compare
        /// </summary>
        public DataTable AppVersionCompare { get; private set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Defines the services.
        /// </summary>
        private void DefineServices()
        {
            var serviceLocator = ServiceLocator.Current;
            if (serviceLocator == null) return;
            _appVersionCompareService = serviceLocator.GetInstance<IAppVersionCompareService>();
            _statisticsService = serviceLocator.GetInstance<IStatisticsService>();
            _textProvider = serviceLocator.GetInstance<ITextProvider<string>>();
        }

        /// <summary>Executes the OkCommand.</summary>
        protected override void OnOkCommandExecute()
        {
            // An empty or missing link text means the OK command does nothing, and the popup stays
            // open.
            if (string.IsNullOrEmpty(_tstCloudUri))
            {
                return;
            }

            try
            {
                // Usage is recorded and the popup closed only after the browser was started; if
                // that start fails, the popup is closed with the wrapped exception.
                Process.Start(_tstCloudUri);
                _statisticsService.RecordAsync(StatisticsEventIds.OpenTstCloudFromVersionCompare);
                base.OnOkCommandExecute();
            }
            catch (Exception ex)
            {
                CloseByException(new Exception("could not open browser for TIA Selection Tool cloud",ex));
            }
        }

        #endregion Methods
    }
}
