/*
 * Holds eleven service references, received once through the constructor and exposed read-only, so
 * callers reach logging, dialogs, the Excel file, locale, text, product, migration and commercial
 * services through one object.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.IO.Excel;
using Cyravex.Logging;
using Cyravex.SelectionTool.Platform.Data.XmlService;

namespace Cyravex.Talnedor.Product.MigrateMlfbsWizard.Helper
{
    /// <summary>
    /// Derives from NotificationObject, but these auto-properties raise no change notifications;
    /// their values are set only in the constructor.
    /// </summary>
    public class MigrateMlfbsWizardModel : NotificationObject
    {
        /// <summary>
        /// Each argument is copied straight to its property with no null check, so a null argument
        /// stays null until a caller uses that service.
        /// </summary>
        public MigrateMlfbsWizardModel(ISolutionGraph solutionGraph, ILogger logger,
            IProductService productService, ITextAppComponent textAppComponent,
            IProductApplicationService productApplicationService, ILocaleAppComponent localeAppComponent,
            IDialogService dialogService, IExcelFile excelFile, IDeviceMigrationService migrationService, IInfoWaitingPopUpService infoWaitingPopUpService, ICommercialService commercialService)
        {
            SolutionGraph = solutionGraph;
            Logger = logger;
            ProductService = productService;
            TextAppComponent = textAppComponent;
            ProductApplicationService = productApplicationService;
            LocaleAppComponent = localeAppComponent;
            DialogService = dialogService;
            ExcelFile = excelFile;
            MigrationService = migrationService;
            InfoWaitingPopUpService = infoWaitingPopUpService;
            CommercialService = commercialService;
        }

        /// <summary>
        /// The private setters are used only by the constructor, so each service reference stays
        /// the same for the object's lifetime.
        /// </summary>
        public ICommercialService CommercialService { get; private set; }

        public IDialogService DialogService { get; private set; }
        public IExcelFile ExcelFile { get; private set; }

        public IInfoWaitingPopUpService InfoWaitingPopUpService { get; private set; }

        public ILocaleAppComponent LocaleAppComponent { get; private set; }

        public ILogger Logger { get; private set; }
        public IDeviceMigrationService MigrationService { get; private set; }
        public IProductApplicationService ProductApplicationService { get; private set; }
        public IProductService ProductService { get; private set; }
        public ISolutionGraph SolutionGraph { get; private set; }
        public ITextAppComponent TextAppComponent { get; private set; }
    }
}
