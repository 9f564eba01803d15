/*
 * Shows one product unit of the remote networks list as a tile. Its quantity and product options
 * are bound by attributes to the list element's UnitFactor and UnitProducts options. The tile
 * image is built lazily from the selected product value and then cached. The change command
 * replaces that value with a product picked through RemoteNetworksHelper.
 */
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Helpers;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.ViewModels
{
    public class SinemaRemoteConnectItemViewModel : TileNumericListElementBaseViewModel
    {
        /// <summary>
        /// Stays null until a product value is available, then holds the presenter built on the
        /// first successful access.
        /// </summary>
        private IGraphicPresenterArea _imagePresenter;

        public SinemaRemoteConnectItemViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorListElement listElementModel, ServiceWrapperBase serviceWrapper)
            : base(core, listElementModel, serviceWrapper)
        {
            ChangeCommand = new DelegateCommand(OnChangeCommandExecute);
        }

        #region Eigenschaften

        public override ObservableUserSelectionList Accessories { get; set; }

        [UserSelectionIntegerOption("UnitFactor", NumberOptionDisplayTypes.FactorWithoutButtons)]
        public override NumberOptionViewModel FactorOption { get; set; }

        /// <summary>
        /// Returns null while MlfbsOption has no value or an empty value; nothing is cached then,
        /// so a later access can still build a presenter. Once built, the same presenter is
        /// returned on every access from the value selected at that time.
        /// </summary>
        public override object ImagePresenter
        {
            get
            {
                if (_imagePresenter != null)
                    return _imagePresenter;

                if (!MlfbsOption.HasValue)
                    return null;

                string mlfb = MlfbsOption.SelectedValue;

                if (string.IsNullOrEmpty(mlfb))
                    return null;

                var metaInfos = new GraphicMetaInfos(ServiceWrapper.ProductService, ServiceWrapper.Logger,
                                                    ImageTypes.FrontalOverview);

                _imagePresenter = GraphicPresenterFactory.GetGraphicPresenter(mlfb, metaInfos);

                return _imagePresenter;
            }
        }

        [UserSelectionTextOption("UnitProducts", OptionStringDisplayTypes.MlfbInText)]
        public override TextOptionViewModel MlfbsOption { get; set; }

        public override bool ShowRemoveButton
        {
            get { return true; }
        }

        #endregion


        #region Methoden

        /// <summary>
        /// A null from ChooseSinemaRemoteConnect leaves the selected product unchanged.
        /// </summary>
        private void OnChangeCommandExecute()
        {
            var productMlfb = RemoteNetworksHelper.ChooseSinemaRemoteConnect(ServiceWrapper);
            if (productMlfb == null)
                return;

            MlfbsOption.SelectedValue = productMlfb;
        }

        #endregion
    }
}
