/*
 * Serves one participant (device) of the link, identified by "0" or "1", through option properties
 * whose attributes name model options such as the device order number. Refresh pushes the
 * completion status, the enabled flag, the display name and the article image, and repeats this on
 * every Core.ModelChanged while subscribed. The change command opens a modal selection dialog
 * whose view model reports closing through a "CloseSignal" property change. On a close that is not
 * cancelled, the chosen number is written to the device option; in every case the dialog model is
 * detached and disposed, and the name and image are rebuilt. The view model owns its current
 * article image, disposing each replaced image and the last one on Reset.
 */
using System.Windows;
using Cyravex.ServiceLocation;
using Microsoft.Practices.Prism.Commands;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.Windows.Prism.Dialogs;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ViewModels.Controls;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ViewModels.Dialog;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Views.Dialogs;
using Cyravex.Talnedor.Base.UserSelection.Engine.Attributes;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Helper;
using System.Collections.Generic;
using System.ComponentModel;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ViewModels.Details
{
    public class PropertiesParticipantViewModel : PageViewModel
    {
        #region Variables

        /// <summary>
        /// Used to build article images and read article texts, and handed on to the selection
        /// dialog.
        /// </summary>
        private readonly IProductService _productService;
        private IGraphicPresenterArea _articleImage;
        /// <summary>
        /// Only passed through to the selection dialog view model.
        /// </summary>
        private readonly Dictionary<string, List<RadioLicenceObject>> _radioLicences;
        /// <summary>
        /// Non-null only while a selection dialog is open: set in OpenParticipantChangeDialog,
        /// cleared again when CloseSignal arrives.
        /// </summary>
        private SelectWlanDistanceConfiguratorViewModel _selectWlanDistanceConfiguratorViewModel;
        private string _participantName;
        /// <summary>
        /// "0" selects the DevicePage1 status; any other value selects DevicePage2.
        /// </summary>
        private readonly string _wlanParticipantId;
        #endregion

        #region Constructor

        public PropertiesParticipantViewModel(string wlanParticipant, IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition pageModel, IProductService productService, Dictionary<string, List<RadioLicenceObject>> radioLicences)
            : base(core, pageModel, "WlanDistanceConfigurator", "/Product.WlanDistanceConfigurator;component/Views/Icons/")
        {
            _wlanParticipantId = wlanParticipant;
            _productService = productService;
            _radioLicences = radioLicences;
            ChangeParticipantCommand = new DelegateCommand(OnChangeParticipantExecuted);
            
        }

        #endregion

        #region Properties

        /// <summary>
        /// These property initializers run before the constructor body, so the services are
        /// resolved from the service locator at construction.
        /// </summary>
        private ILocaleAppComponent LocaleAppComponent { get; } = ServiceLocator.Current.GetInstance<ILocaleAppComponent>();

        private ILogger Logger { get; } = ServiceLocator.Current.GetInstance<ILogger>();

        private ISolutionGraph SolutionGraph { get; } = ServiceLocator.Current.GetInstance<ISolutionGraph>();

        public IGraphicPresenterArea ArticleImage
        {
            get { return _articleImage; }
            set
            {
                if (_articleImage == value) return;
                _articleImage = value;
                RaisePropertyChanged(() => ArticleImage);
            }
        }

        public DelegateCommand ChangeParticipantCommand { get; }

        /// <summary>
        /// Read without a null check by GetParticipantName, SetArticleImage and the dialog code, so
        /// it must be assigned before Refresh or the change command runs.
        /// </summary>
        [UserSelectionTextOption("DeviceMlfb", OptionStringDisplayTypes.ComboBox)]
        public TextOptionViewModel DeviceMlfbOption { get; set; }

        public string ParticipantName
        {
            get { return _participantName; }
            set
            {
                if (_participantName == value) return;
                _participantName = value;
                RaisePropertyChanged(() => ParticipantName);
            }
        }

        /// <summary>
        /// Recomputed from the model on every read; RefreshProperties raises the notification that
        /// makes bindings read it again.
        /// </summary>
        public bool PropertiesEnabled
        {
            get { return WlanDistanceStructureHelper.GetSettingsCompleted(Core.Model); }
        }

        public PropertiesStatusViewModel PropertiesStatus
        {
            get
            {
                // Example: id "1" gives "DevicePage2", and the helper's completion result for that
                // key is turned into a status view model.
                var participantKey = _wlanParticipantId == "0" ? "DevicePage1" : "DevicePage2";
                return PropertiesStatusViewModel.GetStatusViewModel(WlanDistanceStructureHelper.GetParticipantCompleted(Core.Model, participantKey));
            }
        }

        [UserSelectionTextOption("SignalStrength", OptionStringDisplayTypes.TextBlockWithLabel)]
        public TextOptionViewModel SignalStrengthOption { get; set; }

        [UserSelectionTextOption("Streams", OptionStringDisplayTypes.TextBlockWithLabel)]
        public TextOptionViewModel StreamsOption { get; set; }

        [AttenuationOption("TransmitPowerAttenuation", OptionStringDisplayTypes.ControlList, NullableDefaultValue = "WlanDistanceCalculator.DefaultValues.PleaseSelect")]
        public TextOptionWithUnitControlViewModel TransmitPowerOption { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns null for a null or empty number. A non-empty number yields a presenter from the
        /// factory, built with metadata for the article image type.
        /// </summary>
        private IGraphicPresenterArea CreateImage(string mlfb)
        {
            var atts = new GraphicMetaInfos(SolutionGraph, _productService, Logger, ImageTypes.ArticleImage);

            if (!string.IsNullOrEmpty(mlfb))
                return GraphicPresenterFactory.GetGraphicPresenter(mlfb, atts);
            return null;
        }

        /// <summary>
        /// With no device selected this returns the localized "no participant" text; otherwise it
        /// returns the product service's article text in the current culture.
        /// </summary>
        private string GetParticipantName()
        {
            if (string.IsNullOrEmpty(DeviceMlfbOption.SelectedValue))
                return Core.TextAppComponent.GetText("WlanDistanceCalculator.Properties.NoParticipantSelected");
            return _productService.GetArticleText(DeviceMlfbOption.SelectedValue, LocaleAppComponent.CurrentCulture);
        }

        private void OnChangeParticipantExecuted()
        {
            OpenParticipantChangeDialog();
        }

        private void OnModelChanged()
        {
            RefreshProperties();
        }

        /// <summary>
        /// Only "CloseSignal" is handled; every other property change from the dialog is ignored.
        /// </summary>
        private void OnSelectWlanDistanceCalculatorViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "CloseSignal":
                    {
                        // A cancelled dialog leaves the selection unchanged, but the name and
                        // image below are still rebuilt.
                        if (!_selectWlanDistanceConfiguratorViewModel.IsCancel)
                        {
                            DeviceMlfbOption.SelectedValue = _selectWlanDistanceConfiguratorViewModel.Mlfb;
                        }

                        // The handler is detached before disposal and the field is nulled, so the
                        // next open creates a fresh dialog view model.
                        _selectWlanDistanceConfiguratorViewModel.PropertyChanged -= OnSelectWlanDistanceCalculatorViewModelChanged;
                        _selectWlanDistanceConfiguratorViewModel.Dispose();
                        _selectWlanDistanceConfiguratorViewModel = null;

                        ParticipantName = GetParticipantName();

                        SetArticleImage();
                    }
                    break;
            }
        }

        /// <summary>
        /// The current selection is passed both to the constructor and to SetCurrentObject. The
        /// handler is attached before the dialog is shown, so the close signal is caught.
        /// </summary>
        private void OpenParticipantChangeDialog()
        {
            _selectWlanDistanceConfiguratorViewModel = new SelectWlanDistanceConfiguratorViewModel(SelectionModeArticleType.Device, Core, CompositionModel, DeviceMlfbOption.SelectedValue, _productService, _radioLicences);
            _selectWlanDistanceConfiguratorViewModel.PropertyChanged += OnSelectWlanDistanceCalculatorViewModelChanged;
            _selectWlanDistanceConfiguratorViewModel.SetCurrentObject(DeviceMlfbOption.SelectedValue);

            var dialog = ServiceLocator.Current.GetInstance<IDialogService>();
            dialog.ShowModalDialog<SelectWlanDistanceConfiguratorView>(this, _selectWlanDistanceConfiguratorViewModel, DialogResizeModus.SizeToContent);
        }


        /// <summary>
        /// Removing the handler before adding it keeps exactly one subscription, however often
        /// Refresh is called.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();

            RefreshProperties();

            Core.ModelChanged -= OnModelChanged;
            Core.ModelChanged += OnModelChanged;
        }

        /// <summary>
        /// Raises the status and enabled notifications first, then sets the name and the image.
        /// </summary>
        private void RefreshProperties()
        {
            RaisePropertyChanged(() => PropertiesStatus);
            RaisePropertyChanged(() => PropertiesEnabled);
            ParticipantName = GetParticipantName();
            SetArticleImage();
        }

        /// <summary>
        /// The image is disposed and cleared here; an open dialog view model is not touched.
        /// </summary>
        public override void Reset()
        {
            Core.ModelChanged -= OnModelChanged;

            ArticleImage?.Dispose();
            ArticleImage = null;

            base.Reset();
        }

        /// <summary>
        /// If the selection is empty, the old image is disposed and the property becomes null.
        /// Otherwise a new presenter is created even for an unchanged number and the old one is
        /// disposed. The ReferenceEquals check skips disposal when the factory returns the same
        /// instance.
        /// </summary>
        private void SetArticleImage()
        {
            var previousImage = ArticleImage;
            if (!string.IsNullOrEmpty(DeviceMlfbOption.SelectedValue))
                ArticleImage = CreateImage(DeviceMlfbOption.SelectedValue);
            else ArticleImage = null;
            if (!ReferenceEquals(previousImage, ArticleImage)) previousImage?.Dispose();
        }

        #endregion
    }
}
