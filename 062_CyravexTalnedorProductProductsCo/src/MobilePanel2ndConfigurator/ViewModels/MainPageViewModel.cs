/*
 * Backs the main page of the mobile panel second configurator with two text options, a picture and
 * description of the chosen compatible connection box article, and a command that creates that
 * connection box. Refresh registers the view model with the change-tracking manager, so later
 * updates call ObserverSubjectUpdated, which refreshes it again. Reset unregisters it. The create
 * command reads the selected article and resolves its device type and the current project before
 * it runs.
 */
using System;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.DesignPatterns;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.ProductsConfigurator.ValueObjects;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.MobilePanel2ndConfigurator.ViewModels
{
    public class MainPageViewModel : PageViewModel, IObserver
    {
        private readonly ProductsConfiguratorMetaInfos _metaInfos;

        #region Constructors

        /// <summary>
        /// The page is looked up by the name MainPage, which must match the composition that the
        /// factory adds.
        /// </summary>
        public MainPageViewModel(
            IUserSelectionConfiguratorCore core,
            ProductsConfiguratorMetaInfos metaInfos) : base(core, core.GetPage("MainPage"), "MobilePanel2ndConfigurator")
        {
            _metaInfos = metaInfos;
            // The command's enabled state depends only on whether compatible articles are
            // available, not on whether one is selected.
            CreateNewConnectionBoxCommand = new DelegateCommand(OnCreateNewConnectionBoxCommandExecute, OnCreateNewConnectionBoxCommandCanExecute);
        }

        #endregion

        #region Properties

        /// <summary>
        /// ViewModel for the CompatibleConnectionBoxArticles option.
        /// </summary>
        [UserSelectionTextOption("CompatibleConnectionBoxArticles", OptionStringDisplayTypes.DropDown)]
        public TextOptionViewModel CompatibleConnectionBoxArticlesOption { get; set; }

        /// <summary>
        /// ViewModel for the ExistingConnectionBoxDevices option.
        /// </summary>
        [UserSelectionTextOption("ExistingConnectionBoxDevices", OptionStringDisplayTypes.Hyperlink)]
        public TextOptionViewModel ExistingConnectionBoxDevicesOption { get; set; }

        public DelegateCommand CreateNewConnectionBoxCommand { get; private set; }

        /// <summary>
        /// Computed on every read from the selected device's type id and the current culture;
        /// nothing is cached.
        /// </summary>
        public string DeviceTypeText
        {
            get { return GetDeviceTypeText(); }
        }

        private IGraphicPresenterArea _graphicPresenter;
        public IGraphicPresenterArea GraphicPresenter
        {
            get { return _graphicPresenter; }
            set
            {
                _graphicPresenter = value;
                RaisePropertyChanged(() => GraphicPresenter);
            }
        }

        public string SelectedCompatibleConnectionBoxArticleDescription
        {
            get
            {
                // Returns null when no article is selected, so the description is empty until a
                // choice exists.
                if (string.IsNullOrEmpty(CompatibleConnectionBoxArticlesOption.SelectedValue))
                    return null;

                var currentCulture = _metaInfos.LocaleAppComponent.CurrentCulture;
                return _metaInfos.ProductService.GetDescription(CompatibleConnectionBoxArticlesOption.SelectedValue, currentCulture);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds a picture presenter for the selected article from JPG master-data images, or
        /// clears it when nothing is selected. Assigning the property raises its change
        /// notification.
        /// </summary>
        private void DefineCompatibleArticlesGraphicPresenter()
        {
            if (!string.IsNullOrEmpty(CompatibleConnectionBoxArticlesOption.SelectedValue))
            {
                GraphicMetaInfos graphicMetaInfos = new GraphicMetaInfos(_metaInfos.ProductService, _metaInfos.Logger, ImageTypes.JpgMasterData);
                GraphicPresenter = GraphicPresenterFactory.GetGraphicPresenter(CompatibleConnectionBoxArticlesOption.SelectedValue, graphicMetaInfos);
            }
            else GraphicPresenter = null;
        }

        /// <summary>
        /// Takes the name of the first device type the product service lists for the article. The
        /// ?. gives null when the list is empty.
        /// </summary>
        private string GetConnectionBoxDeviceType(string mlfb)
        {
            return _metaInfos.ProductService
                .GetDeviceTypesForArticle(mlfb)
                .FirstOrDefault()
                ?.Name;
        }

        /// <summary>
        /// The target project is the parent Project of the core's current device in the solution
        /// graph.
        /// </summary>
        private Project GetCurrentProject()
        {
            var currentDevice = Core.GetCurrentDevice();
            return _metaInfos.SolutionGraph.GetParent<Project>(currentDevice);
        }

        private string GetDeviceTypeText()
        {
            var currentCulture = _metaInfos.LocaleAppComponent.CurrentCulture;
            string deviceTypeId = _metaInfos.SelectedDevice.DeviceTypeId;
            return _metaInfos.ProductService.GetText(deviceTypeId, currentCulture);
        }

        public void ObserverSubjectUpdated(object sender, object arg)
        {
            // Updates that arrive while no composition model is bound are ignored.
            if (null != CompositionModel)
                Refresh();
        }

        #region Command Methods

        private bool OnCreateNewConnectionBoxCommandCanExecute()
        {
            // Enabled as soon as any compatible article exists, even with none selected, which is
            // why the execute handler checks HasValue.
            return CompatibleConnectionBoxArticlesOption.AvailableValues.Any();
        }

        private void OnCreateNewConnectionBoxCommandExecute()
        {
            // Does nothing until a compatible article is chosen.
            if (!CompatibleConnectionBoxArticlesOption.HasValue)
                return;

            CreateConnectionBoxToMobilePanel2NdCommand createConnectionBoxCommand = new CreateConnectionBoxToMobilePanel2NdCommand();
            createConnectionBoxCommand.ArticleMlfb = CompatibleConnectionBoxArticlesOption.SelectedValue;
            // DeviceType is null when the product service returns no device type for the article.
            createConnectionBoxCommand.DeviceType = GetConnectionBoxDeviceType(CompatibleConnectionBoxArticlesOption.SelectedValue);
            createConnectionBoxCommand.MobilePanel2NdDevice = _metaInfos.SelectedDevice;
            createConnectionBoxCommand.Target = GetCurrentProject();
            // The command is run directly with a null parameter once all four properties are set.
            createConnectionBoxCommand.Execute(null);
        }

        #endregion

        public override void Refresh()
        {
            // The base refresh runs first, so the option view models are current before the
            // picture and description read the selected value.
            base.Refresh();
            // Registering here makes later change-tracking updates call ObserverSubjectUpdated,
            // which calls Refresh again.
            _metaInfos.ChangeTrackingService.Manager.Attach(this);
            DefineCompatibleArticlesGraphicPresenter();
            RefreshProperties();
        }

        private void RefreshProperties()
        {
            RaisePropertyChanged(() => SelectedCompatibleConnectionBoxArticleDescription);
        }

        /// <summary>
        /// Unregistering before the base reset stops change-tracking updates from refreshing a page
        /// that is being reset.
        /// </summary>
        public override void Reset()
        {
            _metaInfos.ChangeTrackingService.Manager.Detach(this);
            GraphicPresenter = null;

            base.Reset();
        }

        #endregion
    }
}
