/*
 * The top-level view model of the import configurator. Each Refresh builds a fresh selection core
 * around a newly created local device, then hands that core to the base class, which uses GetPages
 * to create the five pages in a fixed order. The ServiceWrapper given to the constructor is shared
 * with the conversion, unknown-device and result pages, and it supplies most of the core's
 * services.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Program.TiaPortalOpenness.Core;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.ImportConfigurator.ViewModels
{
    public class ImportConfiguratorMainViewModel : UserSelectionConfiguratorMainViewModel
    {
        /// <summary>
        /// The same ServiceWrapper instance is passed on to the pages that need it, so state they
        /// store in it is shared among them.
        /// </summary>
        public readonly ServiceWrapper ServiceWrapper;

        public ImportConfiguratorMainViewModel(string moduleNameId, IUserSelectionService userSelectionService,
                                               ServiceWrapper serviceWrapper)
            : base(moduleNameId, userSelectionService)
        {
            ServiceWrapper = serviceWrapper;
            ShowDescription = true;
        }

        public IUserSelectionConfiguratorCore Core { get; private set; }

        private void CreateCore()
        {
            var importConfiguratorFactory = new ImportConfiguratorFactory(ServiceWrapper);

            // A new device and new local persistence and selection services are created on every
            // call. The core therefore never keeps state from an earlier Refresh.
            Device device = SolutionFactory.CreateDevice("userSelectionDevice", "OtherDevice");
            var persiManager = new LocalPersistenceManager(device);
            var selectionService = new LocalUserSelectionService(device);

            // The one factory fills two separate constructor parameters of the core.
            Core = new UserSelectionConfiguratorCore(persiManager, ServiceWrapper.ChangeTrackingService, importConfiguratorFactory,
                                                     importConfiguratorFactory, ServiceWrapper.TextAppComponent,
                                                     ServiceWrapper.CommercialService, ServiceWrapper.InfoWaitingPopUpService,
                                                     ServiceWrapper.LocaleAppComponent, ServiceWrapper.DialogService, selectionService);
        }

        /// <summary>
        /// Pages are yielded lazily in this order: conflict, MLFB conversion, accessory, unknown
        /// devices, result. Each page looks up its composition by a fixed page key.
        /// </summary>
        protected override IEnumerable<PageViewModel> GetPages(IUserSelectionConfiguratorCore core)
        {
            yield return new ConflictPageViewModel(core, core.GetPage("ConflictPage"));
            yield return new MlfbConvertPageViewModel(core, core.GetPage("MlfbConvertPage"), ServiceWrapper);
            yield return new AccessoryPageViewModel(core, core.GetPage("AccessoryPage"));
            yield return new UnknownDevicesPageViewModel(core, core.GetPage("UnknownDevicesPage"), ServiceWrapper);
            yield return new ResultPageViewModel(core, core.GetPage("ResultPage"), ServiceWrapper);
        }

        public override void Refresh()
        {
            base.Refresh();

            // CreateCore must run before Refresh(Core), because Core is null until it has been
            // created. Loaded is set only after the pages have been refreshed with the new core.
            CreateCore();
            Refresh(Core);
            Loaded = true;
        }
    }
}
