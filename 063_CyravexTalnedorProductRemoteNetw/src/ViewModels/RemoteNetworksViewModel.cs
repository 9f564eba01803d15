/*
 * Hosts the remote-networks configurator as three pages, system, networks and result, built in
 * that order and all given the same core. Refresh first runs the base refresh, then asks for the
 * selected device. Without a device it marks itself loaded with no current item and stops.
 * Otherwise it builds a fresh core, resets, marks itself loaded and refreshes with that core.
 */
namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.ViewModels
{
    using System;
    using System.Collections.Generic;
    using Business.SelectionTool.Model;
    using Core;
    using Talnedor.Base.UserSelection.Engine.Core;
    using Talnedor.Base.UserSelection.Engine.ViewModels;

    public class RemoteNetworksViewModel : UserSelectionConfiguratorMainViewModel
    {
        #region Constructors and Destructors

        public const string ApplicationModuleName = "RemoteNetworksConfigurator";

        /// <summary>
        /// Both are factories from the caller, and Refresh invokes them each time it runs, so a
        /// selected device means a new core on every refresh.
        /// </summary>
        readonly Func<IUserSelectionConfiguratorCore> _createCore;
        readonly Func<Device> _getSelectedDevice;
        readonly ServiceWrapper _serviceWrapper;

        public RemoteNetworksViewModel(
            Func<IUserSelectionConfiguratorCore> createCore, Func<Device> getSelectedDevice, ServiceWrapper serviceWrapper,
            IUserSelectionService userSelectionService) : base(ApplicationModuleName, userSelectionService)
        {
            _createCore = createCore;
            _getSelectedDevice = getSelectedDevice;
            _serviceWrapper = serviceWrapper;
        }

        protected override IEnumerable<PageViewModel> GetPages(IUserSelectionConfiguratorCore core)
        {
            yield return new SystemPageViewModel(core, _serviceWrapper);
            yield return new NetworksPageViewModel(core);
            yield return new ResultPageViewModel(core, _serviceWrapper);
        }

        #endregion

        #region Public Methods and Operators

        public override void Refresh()
        {
            base.Refresh();

            Device selectedDevice = _getSelectedDevice.Invoke();
            if (null == selectedDevice)
            {
                Loaded = true;
                HasNoCurrentIdentifiable = true;
                return;
            }

            IUserSelectionConfiguratorCore core = _createCore.Invoke();
            // A null core leaves the view as it was: Reset is skipped and Loaded keeps its
            // previous value.
            if (core == null) return;

            Reset();
            Loaded = true;

            Refresh(core);
        }

        #endregion
    }
}
