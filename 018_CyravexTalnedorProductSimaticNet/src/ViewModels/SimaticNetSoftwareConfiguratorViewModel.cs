/*
 * Top-level view model that the module registers for navigation. It builds its page and its core
 * on demand through the delegates it receives, so every Refresh works on the device that is
 * selected at that moment.
 */
using Cyravex.Business.Model;
using Cyravex.ComponentModel;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Windows.Prism;
using System;
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.ViewModels
{
    public class SimaticNetSoftwareConfiguratorViewModel : UserSelectionConfiguratorMainViewModel
    {
        /// <summary>
        /// Must match the string the module compares against in IsThisModule; the module also
        /// registers this view model under this name.
        /// </summary>
        public const string ApplicationModuleName = "SimaticNetSoftwareConfigurator";

        private readonly Func<IUserSelectionConfiguratorCore> _createCore;
        private readonly Func<Device> _getSelectedDevice;

        private MainPageViewModel _mainPageViewModel;

        public SimaticNetSoftwareConfiguratorViewModel(Func<IUserSelectionConfiguratorCore> createCore, Func<Device> getSelectedDevice, IUserSelectionService userSelectionService)
            :base(ApplicationModuleName, userSelectionService)
        {
            _createCore = createCore;
            _getSelectedDevice = getSelectedDevice;
        }

        public MainPageViewModel MainPageViewModel
        {
            get { return _mainPageViewModel; }
            set
            {
                // Assigning the same instance does nothing. A new page is refreshed before
                // PropertyChanged is raised, so bound views get it already filled.
                if (Equals(value, _mainPageViewModel)) return;
                _mainPageViewModel = value;
                _mainPageViewModel?.Refresh();
                RaisePropertyChanged(() => MainPageViewModel);
            }
        }

        /// <summary>
        /// As an iterator, this body runs only when the result is enumerated. With no device it
        /// yields nothing; otherwise it builds a new page, stores it in MainPageViewModel and
        /// yields it.
        /// </summary>
        protected override IEnumerable<PageViewModel> GetPages(IUserSelectionConfiguratorCore core)
        {
            var device = _getSelectedDevice();
            if (null == device) yield break;

            MainPageViewModel = new MainPageViewModel(core);

            yield return MainPageViewModel;
        }

        public override void Refresh()
        {
            base.Refresh();

            var device = _getSelectedDevice();
            // With no device there is nothing to configure: the view is marked loaded, flagged as
            // having no current identifiable, and no core is built.
            if (null == device)
            {
                Loaded = true;
                HasNoCurrentIdentifiable = true;
                return;
            }

            // A new core is built on each refresh. If none is returned, the method exits without
            // resetting the view or marking it loaded.
            var core = _createCore();
            if (null == core) return;

            Reset();
            Loaded = true;

            Refresh(core);
        }
    }
}
