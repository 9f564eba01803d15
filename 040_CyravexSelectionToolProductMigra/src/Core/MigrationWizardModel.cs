/*
 * Holds the shared state of a migration wizard: the devices to migrate, each wrapped as a
 * MigratableDevice, plus the services the wizard pages use. It works as an event hub, where the
 * Publish and Request methods raise events that subscribers handle, so pages never call each other
 * directly. Assigning KeepProfibus raises ClearMigrationResults so that subscribers drop results
 * computed under the old setting. ResetEvents detaches only the MigrationFinished subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base;
using Cyravex.Base.Locale;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool;
using Cyravex.Business.SelectionTool.Migration.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.SelectionTool.Product.MigrationWizard.Core
{
    public class MigrationWizardModel : NotificationObject
    {
        public MigrationWizardModel( IEnumerable<Device> devices,
                                     ISolutionGraph solutionGraph,
                                     ILogger logger,
                                     IProductService productService,
                                     ITextAppComponent textAppComponent,
                                     IProductApplicationService productApplicationService,
                                     ILocaleAppComponent localeAppComponent,
                                     IDeviceFactoryService deviceFactoryService,
                                     IPopupService popupService )
        {
            Devices                  = devices;
            // The wrappers are built once, and ToList makes later enumerations return the same
            // MigratableDevice instances, so state kept on a wrapper persists; devices added to
            // the source sequence after construction are not picked up.
            MigratableDevices        = Devices.Select( device => new MigratableDevice( device ) ).ToList();
            SolutionGraph            = solutionGraph;
            Logger                   = logger;
            ProductService           = productService;
            TextAppComponent         = textAppComponent;
            ProductApplicationService = productApplicationService;
            LocaleAppComponent       = localeAppComponent;
            DeviceFactoryService     = deviceFactoryService;
            PopupService             = popupService;
            // Network migration is on by default, while KeepProfibus starts false without raising
            // ClearMigrationResults, because the constructor never touches it.
            MigrateNetworks          = true;
        }

        public IDeviceFactoryService DeviceFactoryService { get; set; }

        public IEnumerable<Device> Devices { get; }

        private bool _keepProfibus;

        public bool KeepProfibus
        {
            get { return _keepProfibus; }
            // There is no equality check, so assigning the current value again still invalidates
            // the results.
            set
            {
                _keepProfibus = value;
                InvalidateMigrationResults();
            }
        }

        public ILocaleAppComponent LocaleAppComponent { get; set; }

        public ILogger Logger { get; }

        public IEnumerable<MigratableDevice> MigratableDevices { get; private set; }

        public bool MigrateNetworks { get; set; }

        public IPopupService PopupService { get; set; }
        public IProductApplicationService ProductApplicationService { get; set; }

        public IProductService ProductService { get; private set; }

        /// <summary>
        ///     Graph of the working solution
        /// </summary>
        public ISolutionGraph SolutionGraph { get; private set; }

        public ITextAppComponent TextAppComponent { get; private set; }

        #region methods

        private void InvalidateMigrationResults()
        {
            // With no subscribers the null-conditional call does nothing, so this is harmless
            // before any page has subscribed.
            ClearMigrationResults?.Invoke();
        }

        public void PublishActiveMigrationPageChanged( object newMigrationPage )
        {
            ActiveMigrationPageChanged?.Invoke( newMigrationPage );
        }

        /// <summary>
        /// Because the parameter is params, a call with no arguments passes an empty array to
        /// subscribers, not null.
        /// </summary>
        public void PublishMigrationFinish( params Identifiable[] identifiables )
        {
            MigrationFinished?.Invoke( identifiables );
        }

        public void PublishSwitchToDeviceType( MigrationCandidate newMigrationArea )
        {
            SwitchToDeviceType?.Invoke( newMigrationArea );
        }

        /// <summary>
        /// The sequence is passed on as given and is not enumerated here, so any deferred query
        /// runs in the subscribers.
        /// </summary>
        public void RequestTechnicalCompare( IEnumerable<string> mlfbsToCompare, Option listOption )
        {
            TechnicalCompareRequested?.Invoke( mlfbsToCompare, listOption );
        }

        public void ResetEvents()
        {
            // Assigning null inside the declaring class removes every MigrationFinished handler at
            // once; ActiveMigrationPageChanged, ClearMigrationResults, SwitchToDeviceType and
            // TechnicalCompareRequested keep their subscribers.
            MigrationFinished = null;
        }

        #endregion

        #region events

        /// <summary>
        ///     This Event will be fired with the active migration page to the subcribers.
        /// </summary>
        public event Action<object> ActiveMigrationPageChanged;

        public event Action ClearMigrationResults;

        public event Action<Identifiable[]> MigrationFinished;

        public event Action<MigrationCandidate> SwitchToDeviceType;

        public event Action<IEnumerable<string>, Option> TechnicalCompareRequested;

        #endregion
    }
}
