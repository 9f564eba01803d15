using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectDeviceProperties.Model;
using Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectDeviceProperties.ValueObjects;
using Cyravex.Base.SelectionTool.Globalization;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific.StarterKits;
using Cyravex.Units;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.ProjectDeviceProperties.ViewModel
{
	/// <summary>
	/// Implements a <see cref="ViewModelBase" /> which provides a view independent solution description.
	/// Its used to support (dynamic) data binding in UI.
	/// </summary>
	public class DeviceDetailsViewModel : ViewModelBase
	{
        #region private fields

        private readonly ILocaleAppComponent _appComponent;
        private readonly Cyravex.Business.SelectionTool.Services.ICommercialService _commercialService;
        private readonly DeviceInformations _deviceInformations;
        private IArticle _article;
        private string _articlePrice;
        private Device _device;
        private string _graphicContent;
        private IGraphicPresenterArea _graphicPresenter;
        private string _identifiableDescription;
        private ProjectDevicePropertiesModel _projectDevicePropertiesModel;

        #endregion

        #region constants

        private const string CheckAvailabilityMessageId = "DDS.DV.CheckAvailabilityMessage";
        private const string PseudoArticleGroupName = "PseudoArticle";

        #endregion

        #region public properties

        /// <summary>
        /// Returns the mlfb of the master article (device or article) which should be displayed.
        /// This can differ if an whole IPC is selected but with ipc options (e.g. USV) the main device mlfb is different
        /// </summary>
        public string ArticleMlfb
        {
            // Only a concrete Article supplies its part number. A null or non-Article _article
            // falls back to the device type id.
            get
            {
                //Asp issue 161240: Not only if a primary article exists, the associated mlfb should be used
                //(e.g. if a single module e.g. 6AV6644-0AA01-2AA1 is selected and displayed in device details,
                //then the article mlfb (instead of the device) should be used (so: 6AV6644-0AA01-2AA1))
                if (_article is Article)
                {
                    return (_article as Article).Mlfb;
                }
                else
                {
                    //otherwise use the (current) device
                    return _device.DeviceTypeId;
                }
            }
        }

        /// <summary>
        /// Gets the list price of the current device.
        /// </summary>
        public string ArticlePrice => _articlePrice;

        /// <summary>
        /// Provides the text for the articles supporting the current identifiable (item).
        /// </summary>
        public string ArticleText
        {
            get
            {
                string resultText;

                // use specific meta informations if they are passed
                if (_deviceInformations != null && !string.IsNullOrEmpty(_deviceInformations.Text))
                {
                    resultText = _deviceInformations.Text;
                }
                else
                {
                    // After Reset this field is null, so bindings that are still live get null
                    // instead of throwing here.
                    if (_projectDevicePropertiesModel == null)
                    {
                        return null;
                    }

                    resultText = _projectDevicePropertiesModel.ProductService.GetArticleText(
                        ArticleMlfb, _projectDevicePropertiesModel.LocaleAppComponent.CurrentCulture, _device.DeviceTypeId);
                    //get selected IpcOptions as text if no article is available
                    if (_article == null && ArticleMlfb == _device.ProductType)
                    {
                        resultText += _projectDevicePropertiesModel.ProductService.GetSelectedIpcOptions(ArticleMlfb);
                    }
                }

                return resultText;
            }
        }

        public string GraphicContent
        {
            get => _graphicContent;
            set
            {
                _graphicContent = value;
                RaisePropertyChanged(() => GraphicContent);
            }
        }

        public IGraphicPresenterArea GraphicPresenter
        {
            get => _graphicPresenter;
            set
            {
                _graphicPresenter = value;
                RaisePropertyChanged(() => GraphicPresenter);
            }
        }

        /// <summary>
        /// Gets the device specific, articel depending description.
        /// </summary>
        public string IdentifiableDescription
        {
            get => _identifiableDescription;
            set
            {
                _identifiableDescription = value;
                RaisePropertyChanged(() => IdentifiableDescription);
            }
        }

        /// <summary>
        /// Gets the mlfb of the actual item.
        /// </summary>
        public string IdentifiableMlfb
        {
            get
            {
                //check for "Best" display in case StarterKit, see SR000022195
                if (ArticleMlfb != _device.DeviceTypeId)
                {
                    return ArticleMlfb;
                }
                //in case IPC basis selected, but IPC options exists, display actual mlfb (see SR000022875)
                return _projectDevicePropertiesModel.ProductService.GetMlfbByIpcDeviceType(_device.DeviceTypeId);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the template shows the identifiable description.
        /// </summary>
        /// <value>
        /// <c>True</c> in case the identifiable description should be displayed, <c>False</c> otherwise.
        /// </value>
        public bool ShowIdentifiableDescription =>
            (ArticleMlfb == null || IdentifiableDescription != ArticleMlfb) &&
            !string.IsNullOrEmpty(IdentifiableDescription);

        /// <summary>
        /// Returns a value indicating whether the template shows the article price.
        /// </summary>
        /// <value>
        /// <c>True</c>, if the pirce should be shown, <c>False</c> otherwise.
        /// </value>
        public bool ShowPrice =>
            !string.IsNullOrEmpty(ArticleMlfb) &&
            _projectDevicePropertiesModel.CommercialService != null &&
            _projectDevicePropertiesModel.CommercialService.IsMember();

        public DelegateCommand<string> StartUrlCommand { get; set; }

        #endregion

        #region constructor

        /// <summary>
        /// The order matters: GetArticle must run first, because the price, the graphic and the
        /// description all read ArticleMlfb, and ArticleMlfb depends on _article.
        /// </summary>
        public DeviceDetailsViewModel(
            ProjectDevicePropertiesModel projectDevicePropertiesModel, Device device, PropertiesPresenterMetaInfos metaInfos)
        {
            _projectDevicePropertiesModel = projectDevicePropertiesModel;
            _device = device;

            if (metaInfos != null)
            {
                // Meta infos are matched to this device by reference equality of Device, unless
                // Device overrides ==.
                _deviceInformations =
                    metaInfos.DeviceInformations.FirstOrDefault(info => info.Device == device);
                _commercialService = metaInfos.CommercialService;
                _appComponent = metaInfos.LocaleAppComponent;
            }

            GetArticle();
            DefineArticlePrice();
            DefinedentifiableGraphic();
            DefineIdentifiableDescription();

            RegisterCommands();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Tells if the article is a device creating article.
        /// </summary>
        /// <param name="article">The <see cref="Article"/> to check at.</param>
        /// <returns>
        /// True if the article is <b>not</b> an article for device creation.
        /// </returns>
        private bool AllowedForDeviceCreation(Article article)
        {
            return !_projectDevicePropertiesModel.ProductService
                .GetArticlePropertyValue(article.Mlfb, "ArticleNotForDeviceCreation").AsBool();
        }

        /// <summary>
        /// Defines the article price.
        /// </summary>
        private void DefineArticlePrice()
        {
            // A price given in the meta infos wins. Otherwise the price is loaded asynchronously
            // and arrives later through OnCommercialDataCallback.
            if (_deviceInformations != null && !string.IsNullOrEmpty(_deviceInformations.Price))
            {
                _articlePrice = _deviceInformations.Price;
            }
            else if (ShowPrice && !string.IsNullOrEmpty(ArticleMlfb))
            {
                // The response may belong to a different part number, so the callback checks it
                // against ArticleMlfb before using it.
                _projectDevicePropertiesModel.CommercialService.GetCommercialDataAsync(ArticleMlfb, OnCommercialDataCallback);
            }
        }

        /// <summary>
        /// Defines the device specific, articel depending graphic.
        /// </summary>
        private void DefinedentifiableGraphic()
        {
            // Priority: a static graphic from the meta infos, then a presenter from the meta
            // infos, then one built from ArticleMlfb that falls back to the device type id.
            if (_deviceInformations != null && null != _deviceInformations.Graphic)
            {
                GraphicContent = _deviceInformations.Graphic.GraphicContent;
            }
            else if (_deviceInformations != null && _deviceInformations.GraphicPresenter != null)
            {
                GraphicPresenter = _deviceInformations.GraphicPresenter;
            }
            else
            {
                var graphicMetaInfo = new GraphicMetaInfos(_projectDevicePropertiesModel.ProductService, _projectDevicePropertiesModel.Logger, ImageTypes.Normal)
                {
                    FallbackIdentifier = _device.DeviceTypeId
                };
                GraphicPresenter = GraphicPresenterFactory.GetGraphicPresenter(ArticleMlfb, graphicMetaInfo);
            }
        }

        /// <summary>
        /// Defines the identifiable description.
        /// </summary>
        private void DefineIdentifiableDescription()
        {
            // Priority: the meta info description, the UseArticleDescriptionInDeviceDetails flag,
            // a starter kit, then the NeedArticleForDeviceCreation property.
            if (!string.IsNullOrEmpty(_deviceInformations?.Description))
            {
                IdentifiableDescription = _deviceInformations.Description;
                return;
            }

            if (UseArticleDescriptionInDeviceDetails())
            {
                GetArticleDescription();
                return;
            }

            if (ArticleMlfb != null && StarterKitsHelper.IsStarterKit(ArticleMlfb, _projectDevicePropertiesModel.ProductService))
            {
                GetStarterKitsDescription();
                return;
            }

            var deviceFamily = _projectDevicePropertiesModel.ProductService.GetDeviceFamily(_device.DeviceTypeId);
            // The device family property takes precedence. The device type is asked only when the
            // family has no value. A missing value on both counts as false.
            var need = _projectDevicePropertiesModel.ProductService.GetPropertyValueById(deviceFamily.Name, "NeedArticleForDeviceCreation");
            if (need.IsNull)
            {
                need = _projectDevicePropertiesModel.ProductService.GetPropertyValueById(_device.DeviceTypeId, "NeedArticleForDeviceCreation");
            }

            if (!need.AsBool())
            {
                GetDeviceDescription();
                return;
            }

            GetArticleDescription();
        }

        /// <summary>
        /// Determines whether the description property "UseArticleDescriptionInDeviceDetails" exists and and is true.
        /// </summary>
        private bool UseArticleDescriptionInDeviceDetails()
        {
            return _projectDevicePropertiesModel.ProductService.GetPropertyValueById(
                _device.DeviceTypeId, "UseArticleDescriptionInDeviceDetails").AsBool();
        }

        /// <summary>
        /// Determines the article which is supporting the current identifiable (item).
        /// </summary>
        private void GetArticle()
        {
            // Meta infos skip the graph lookup entirely, even if the device is in the graph.
            if (_deviceInformations != null && _deviceInformations.MasterArticle != null)
            {
                // use meta informations if they exits
                _article = _deviceInformations.MasterArticle;
            }
            else
            {
                if (!_projectDevicePropertiesModel.SolutionGraph.ExistsIdentifiable(_device))
                {
                    return;
                }

                //Asp closed issue 161240: Rack is no longer reported as article -> include rack check
                var potentialArticles =
                    _projectDevicePropertiesModel.SolutionGraph.GetArticles<Rack>(_device)
                    .Where(rack => rack.RackType == "Central" && !_projectDevicePropertiesModel.ProductService.IsMemberOfArticleGroup(rack.Mlfb, PseudoArticleGroupName))
                    .Concat<Article>(
                    _projectDevicePropertiesModel.SolutionGraph.GetArticles<Module>(_device).Where(this.AllowedForDeviceCreation)).ToList();

                if (potentialArticles.Any())
                {
                    _article = potentialArticles[0];
                }
                else
                {
                    _article = _projectDevicePropertiesModel.SolutionGraph.GetArticles<Article>(_device).FirstOrDefault(this.AllowedForDeviceCreation);
                }
            }
        }

        /// <summary>
        /// Gets a standard text that the availability must be checked.
        /// </summary>
        private void GetArticleAvailabilityMessage()
        {
            var checkAvailabilityMessage = _projectDevicePropertiesModel.LocaleText.GetText(CheckAvailabilityMessageId);

            if (ArticleMlfb == null)
            {
                IdentifiableDescription = checkAvailabilityMessage;
                return;
            }

            var articleDescription = _projectDevicePropertiesModel.ProductService.GetDescription(
                ArticleMlfb, _projectDevicePropertiesModel.LocaleAppComponent.CurrentCulture, "DescriptionSpecific");

            // A specific description that only echoes the part number is treated as missing, and
            // the general description is used instead.
            if (!string.IsNullOrEmpty(articleDescription) && articleDescription != ArticleMlfb)
            {
                // Example: "Kit XY" followed by a newline and the localized check-availability
                // text.
                IdentifiableDescription = $"{articleDescription}\n{checkAvailabilityMessage}";
            }
            else
            {
                var description = _projectDevicePropertiesModel.ProductService.GetDescription(ArticleMlfb,
                    _projectDevicePropertiesModel.LocaleAppComponent.CurrentCulture);

                IdentifiableDescription = $"{description}\n{checkAvailabilityMessage}";
            }
        }

        /// <summary>
        /// Determines the description for the current article.
        /// </summary>
        private void GetArticleDescription()
        {
            // fast fail
            if (_article == null && null == _device)
            {
                return;
            }

            IdentifiableDescription = _projectDevicePropertiesModel.ProductService.GetDescription(
                ArticleMlfb, _projectDevicePropertiesModel.LocaleAppComponent.CurrentCulture, "DescriptionSpecific");
        }

        /// <summary>
        /// Determines the description for the current device.
        /// </summary>
        private void GetDeviceDescription()
        {
            var deviceDescription = _projectDevicePropertiesModel.ProductService.GetDescription(
                _device.DeviceTypeId, _projectDevicePropertiesModel.LocaleAppComponent.CurrentCulture, "DescriptionSpecific");

            // Same echo rule as for articles: when the specific text equals the type id, the
            // general description is used.
            if (!string.IsNullOrEmpty(deviceDescription) && deviceDescription != _device.DeviceTypeId)
            {
                IdentifiableDescription = deviceDescription;
            }
            else
            {
                IdentifiableDescription = _projectDevicePropertiesModel.ProductService.GetDescription(_device.DeviceTypeId,
                    _projectDevicePropertiesModel.LocaleAppComponent.CurrentCulture);
            }
        }

        /// <summary>
        /// Gets the starter kits description.
        /// </summary>
        private void GetStarterKitsDescription()
        {
            // An available starter kit shows its plain description. Otherwise the text asks the
            // user to check availability.
            if (StarterKitsHelper.IsStarterKitAvailable(_projectDevicePropertiesModel.ProductService, _projectDevicePropertiesModel.NonPersistentProductService, ArticleMlfb))
            {
                GetArticleDescription();
            }
            else
            {
                GetArticleAvailabilityMessage();
            }
        }

        private void OnCommercialDataCallback(CommercialData commercialData)
        {
            // fast fail
            if (_article == null && null == _device)
            {
                return;
            }

            if (string.IsNullOrEmpty(commercialData?.Mlfb))
            {
                return;
            }

            if (string.IsNullOrEmpty(ArticleMlfb))
            {
                return;
            }

            if (ArticleMlfb != commercialData.Mlfb)
            {
                return;
            }

            // _articlePrice is set directly, so the change must be raised by hand for the binding.
            _articlePrice = CurrencyHelper.GetDisplayedPrize(commercialData.Currency, commercialData.GetPrice(1));
            RaisePropertyChanged(() => ArticlePrice);
        }

        private bool OnStartUrlCommandCanExecute(string mlfb)
        {
            return !string.IsNullOrEmpty(mlfb);
        }

        private void OnStartuUrlCommandExecute(string mlfb)
        {
            if (string.IsNullOrEmpty(mlfb))
            {
                return;
            }

            if (_commercialService != null)
            {
                _commercialService.OpenSupportUrl(mlfb, _appComponent.CurrentCulture);
            }
        }

        private void RegisterCommands()
        {
            StartUrlCommand = new DelegateCommand<string>(
                OnStartuUrlCommandExecute,
                OnStartUrlCommandCanExecute);
        }


        /// <summary>
        /// Provides the viewModel reset functionality.
        /// </summary>
        public override void Reset()
        {
            // Disposes the presenter even when it came from the meta infos, which means the meta
            // infos' presenter is disposed here too. The backing fields are cleared without
            // raising change notifications.
            _projectDevicePropertiesModel = null;
            _device = null;
            _article = null;
            _identifiableDescription = null;
            if (_graphicPresenter != null)
            {
                _graphicPresenter.Dispose();
            }

            StartUrlCommand = null;
            _graphicPresenter = null;
        }

        #endregion
    }
}
