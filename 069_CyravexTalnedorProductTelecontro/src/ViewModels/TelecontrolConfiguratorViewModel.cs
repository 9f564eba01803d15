/*
 * Top-level view model of the telecontrol configurator. It supplies the System, NetworkComponents
 * and Result pages in that order. `Refresh` asks for the selected device and, only when one
 * exists, creates a new core and resets and refreshes the pages with it.
 */
using System;
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Core;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.ViewModels
{
    public class TelecontrolConfiguratorViewModel : UserSelectionConfiguratorMainViewModel
    {
        #region Fields

        public const string ApplicationModuleName = "TelecontrolConfigurator";

        /// <summary>
        /// The factories are called on each `Refresh`, so every refresh with a device uses a newly
        /// created core.
        /// </summary>
        private readonly Func<IUserSelectionConfiguratorCore> _createCore;
        private readonly Func<Device> _getSelectedDevice;
        private readonly ServiceWrapper _serviceWrapper;

        #endregion

        #region Constructor

        public TelecontrolConfiguratorViewModel(Func<IUserSelectionConfiguratorCore> createCore, Func<Device> getSelectedDevice, ServiceWrapper serviceWrapper,
            IUserSelectionService userSelectionService)
            : base(ApplicationModuleName, userSelectionService)
        {
            _createCore = createCore;
            _getSelectedDevice = getSelectedDevice;
            _serviceWrapper = serviceWrapper;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// An iterator, so the pages are created only when enumerated, and each enumeration builds
        /// new instances.
        /// </summary>
        protected override IEnumerable<PageViewModel> GetPages(IUserSelectionConfiguratorCore core)
        {
            yield return new SystemPageViewModel(core, _serviceWrapper);
            yield return new NetworkComponentsPageViewModel(core);
            yield return new ResultPageViewModel(core, _serviceWrapper);
        }

        #endregion

        #region Methods

        public override void Refresh()
        {
            //Refresh has to be called first, to ensure the current Device is refreshed as well
            base.Refresh();
            var selectedDevice = _getSelectedDevice.Invoke();

            // With no selected device the view is marked loaded and flagged as having nothing to
            // configure, and the existing core is left in place.
            if (null == selectedDevice)
            {
                Loaded = true;
                HasNoCurrentIdentifiable = true;
                return;
            }

            var core = _createCore.Invoke();
            // A null core ends the refresh before `Reset`, leaving `Loaded` and the pages as they
            // were.
            if (core == null)
                {return;}

            // Resetting first clears the old state, and `Loaded` is set before the pages are
            // refreshed with the new core.
            Reset();
            Loaded = true;
            Refresh(core);
        }

        #endregion
    }
}
