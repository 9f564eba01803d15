/*
 * Main view model for the products configurator, choosing one page view model per device type. It
 * receives delegates for the selected device and for creating a configurator core, and calls them
 * on each Refresh so the result reflects the state at that moment. Refresh publishes the device
 * into the shared meta infos. With no device, it marks the model loaded with no current
 * identifiable; otherwise it creates a core, resets, and hands the core to the base class.
 * GetPages builds the page for the device type and stores it in MainPageViewModel, which refreshes
 * each new page assigned to it.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Cyravex.Base.Locale;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.ProductsConfigurator.MobilePanel2ndConfigurator.ViewModels;
using Cyravex.Talnedor.Product.ProductsConfigurator.OpenDevelopmentKitConfigurator.ViewModels;
using Cyravex.Talnedor.Product.ProductsConfigurator.SoftwareControllerConfigurator.ViewModels;
using Cyravex.Talnedor.Product.ProductsConfigurator.ValueObjects;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.ViewModels
{
    public class ProductsConfiguratorMainViewModel : UserSelectionConfiguratorMainViewModel
    {
        #region Constants

        /// <summary>
        /// Used both as the navigation registration name and as the filter value for selection
        /// states and messages in the module, so both sides must match exactly.
        /// </summary>
        public const string ApplikationModuleName = "ProductsConfigurator";

        #endregion


        #region Constructors and Destructors

        public ProductsConfiguratorMainViewModel(Func<IUserSelectionConfiguratorCore> userSelectionConfiguratorCore,
            Func<Device> selectedDevice, ProductsConfiguratorMetaInfos metaInfos, IUserSelectionService userSelectionService)
            : base(ApplikationModuleName, userSelectionService)
        {
            _userSelectionConfiguratorCore = userSelectionConfiguratorCore;
            _selectedDevice = selectedDevice;
            _metaInfos = metaInfos;
        }

        #endregion


        #region Properties

        public PageViewModel MainPageViewModel
        {
            get { return _mainPageViewModel; }
            set
            {
                // Assigning the same instance again does nothing, so it is not refreshed twice; a
                // new instance is refreshed before the change notification is raised.
                if (Equals(value, _mainPageViewModel))
                {
                    return;
                }

                _mainPageViewModel = value;
                _mainPageViewModel.Refresh();
                RaisePropertyChanged(() => MainPageViewModel);
            }
        }

        /// <summary>
        /// An iterator: none of its body, including the unsupported-type exception, runs until the
        /// result is enumerated, and each enumeration creates a new page view model.
        /// </summary>
        protected override IEnumerable<PageViewModel> GetPages(IUserSelectionConfiguratorCore core)
        {
            var device = _selectedDevice();

            if (null == device)
            {
                yield break; // nothing to do if no Device selected
            }
            if (device.DeviceTypeId == "MobilePanel2nd")
            {
                MainPageViewModel = new MobilePanel2ndConfigurator.ViewModels.MainPageViewModel(core, _metaInfos);
                yield return MainPageViewModel;
            }
            else if (device.DeviceTypeId == "S7_1500_Software_Controller")
            {
                MainPageViewModel = new SoftwareControllerConfigurator.ViewModels.MainPageViewModel(core, _metaInfos);
                yield return MainPageViewModel;
            }
            else if (device.DeviceTypeId == "OpenDevelopmentKit")
            {
                MainPageViewModel = new OpenDevelopmentKitConfigurator.ViewModels.MainPageViewModel(core, _metaInfos);
                yield return MainPageViewModel;
            }
            else
            {
                throw new ProductsConfiguratorException(string.Format("DeviceType {0} is not supported.",device.DeviceTypeId));

            }

        }

        #endregion


        #region Public Methods and Operators

        public override void Refresh()
        {
            base.Refresh();

            var device = _selectedDevice();
            // Written before the null check, so a missing device also clears any device left from
            // an earlier refresh.
            _metaInfos.SelectedDevice = device;

            if (null == device)
            {
                Loaded = true;
                HasNoCurrentIdentifiable = true;
                return;
            }

            var core = _userSelectionConfiguratorCore();

            // A null core leaves the model as base.Refresh left it, without Reset, Loaded or the
            // core refresh.
            if (core == null)
            {
                return;
            }
            Reset();
            Loaded = true;
            Refresh(core);
        }

        #endregion


        #region Fields

        private readonly ProductsConfiguratorMetaInfos _metaInfos;
        private readonly Func<Device> _selectedDevice;
        private readonly Func<IUserSelectionConfiguratorCore> _userSelectionConfiguratorCore;
        private PageViewModel _mainPageViewModel;

        #endregion


    }
}
