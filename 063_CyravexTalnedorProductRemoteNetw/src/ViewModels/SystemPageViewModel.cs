/*
 * Backs the system page, exposing the connection type and remote networks options, the list of
 * product units, localized description texts and a customer services link. Adding a unit first
 * lets the user choose a product, then creates a list element and hands the product to
 * RemoteNetworksHelper. CanRemoveSinemaRemoteConnectUnit keeps at least one unit in the list.
 */
using System;
using System.Collections.Generic;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Helpers;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.ViewModels
{
    public class SystemPageViewModel : PageViewModel
    {
        /// <summary>
        /// These constants are text keys resolved through GetProgramText, not displayed strings.
        /// </summary>
        private const string RemoteNetworkTypeScalance = "RemoteNetworksConfigurator.SystemPage.RemoteNetworksType.Scalance";
        private const string RemoteNetworkTypeScalanceInfo = "RemoteNetworksConfigurator.SystemPage.RemoteNetworksType.Scalance.Info";

        private const string LinkText = "RemoteNetworksConfigurator.SystemPage.LinkText";

        private readonly ServiceWrapper _serviceWrapper;

        public SystemPageViewModel(IUserSelectionConfiguratorCore core, ServiceWrapper serviceWrapper)
            : base(core, core.GetPage("System"), "RemoteNetworksConfigurator", null)
        {
            _serviceWrapper = serviceWrapper;
            CreateNewSinemaConnectCommand = new DelegateCommand(OnCreateNewSinemaConnectCommandExecute);
        }

        #region Properties

        [UserSelectionTextOption("RemoteNetworksType", OptionStringDisplayTypes.StandardText)]
        public TextOptionViewModel ConnectionTypeOption { get; set; }

        public DelegateCommand CreateNewSinemaConnectCommand { get; private set; }

        [UserSelectionTextOption("RemoteNetworks", OptionStringDisplayTypes.StandardText)]
        public TextOptionViewModel RemoteNetworksOption { get; set; }

        /// <summary>
        /// Rebuilt on every read, so the link follows the current culture; it holds exactly one
        /// pair of link text and address.
        /// </summary>
        public IEnumerable<Tuple<string, string>> CustomerServicesLinks
        {
            get
            {
                string link = CreateLink();
                string linkText = _serviceWrapper.GetProgramText(LinkText);
                return new List<Tuple<string, string>>
                           {new Tuple<string, string>(linkText, link)};
            }
        }

        /// <summary>
        /// Places the locale component's current culture as the last path segment of the service
        /// address.
        /// </summary>
        private string CreateLink()
        {
            return string.Format("http://www.industry.example/services/global/{0}",_serviceWrapper.LocaleAppComponent.CurrentCulture );
        }

        public string RemoteNetworkTypeDescription
        {
            get { return _serviceWrapper.GetProgramText(RemoteNetworkTypeScalanceInfo); }
        }

        public string RemoteNetworkTypeText
        {
            get { return _serviceWrapper.GetProgramText(RemoteNetworkTypeScalance); }
        }

        [UserSelectionListAttribute("SinemaProductUnits")]
        public ObservableUserSelectionList SinemaRemoteConnectUnits { get; set; }

        #endregion

        #region Methoden

        /// <summary>
        /// Returns early when no product was chosen, so no empty element is added. The new element
        /// is created before SetSinemaRemoteConnectItem runs with the chosen product.
        /// </summary>
        private void OnCreateNewSinemaConnectCommandExecute()
        {
            var productMlfb = RemoteNetworksHelper.ChooseSinemaRemoteConnect(_serviceWrapper);

            if (productMlfb == null ) 
                return;


            SinemaRemoteConnectUnits.CreateNewElement();

            RemoteNetworksHelper.SetSinemaRemoteConnectItem(Core, Core.Model, CompositionModel, productMlfb);
        }

        /// <summary>
        /// False for a missing list or a single unit. Example: Count 1 gives false, and Count 2
        /// gives true.
        /// </summary>
        public bool CanRemoveSinemaRemoteConnectUnit
        {
            get { return SinemaRemoteConnectUnits != null && SinemaRemoteConnectUnits.Count > 1; }
        }
        #endregion

    }
}
