/*
 * Feeds a details panel with facts about whichever result node the shared AssistentModel holds as
 * SelectedDeviceType: family, device, description, image, article number, text and price. Most
 * values are computed on every read from that selection; only the price and the graphic presenter
 * are held in fields. RaisePropertiesChanged refreshes everything at once when the panel is
 * opened, or when the selection changes while it is open. It clears the price, starts an
 * asynchronous commercial-data request and notifies each bound property. Reset detaches from the
 * model and disposes the presenter.
 */
using System.ComponentModel;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.Assistent.Model;
using Cyravex.Windows.Prism;
using Microsoft.Practices.Prism.Commands;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Base.SelectionTool.Globalization;
using Cyravex.Text;

namespace Cyravex.SelectionTool.Product.Assistent.ViewModel.Assistent
{
    public class PropertiesViewModel : ViewModelBase
    {
        private string _articlePrice;
        private AssistentModel _assistentModel;
        private IGraphicPresenterArea _graphicPresenter;
        private bool _isAdditionalInfoOpen;
        private bool _shouldArticleShow;

        /// <summary>
        /// ShouldArticleShow is set before ShowPrice is read because ShowPrice depends on it. Only
        /// then is the price requested.
        /// </summary>
        public PropertiesViewModel(AssistentModel assistentModel)
        {
            _assistentModel = assistentModel;
            _assistentModel.PropertyChanged += OnAssitentModelPropertyChanged;

            CloseTechnicalCompareCommand = new DelegateCommand(OnCloseTechnicalCompareCommandExceute, OnCloseTechnicalCompareCommandCanExecute);
            OpenSupportUrlCommand = new DelegateCommand(OnOpenSupportUrlExecute, OnOpenSupportUrlCanExecute);

            if (_assistentModel.SelectedDeviceType == null)
            {
                return;
            }
            if (_assistentModel.ProductService.IdIsArticle(((AssistentResultItemViewModel) _assistentModel.SelectedDeviceType).Identifiable))
            {
                ShouldArticleShow = true;
            }
            if (ShowPrice)
            {
                _assistentModel.CommercialService.GetCommercialDataAsync(ArticleMlfb, OnCommercialDataCallback);
            }
        }

        public string ArticleMlfb
        { 
            // Reading this also sets ShouldArticleShow and raises its change. Any read therefore
            // updates the flag that ShowPrice and ArticleText depend on.
            get
            {
                if (_assistentModel == null || _assistentModel.SelectedDeviceType == null || !(_assistentModel.SelectedDeviceType is AssistentResultItemViewModel) || string.IsNullOrEmpty(((AssistentResultItemViewModel) _assistentModel.SelectedDeviceType).Identifiable))
                {
                    return null;
                }
                if (_assistentModel.ProductService.IdIsArticle(((AssistentResultItemViewModel) _assistentModel.SelectedDeviceType).Identifiable))
                {
                    ShouldArticleShow = true;
                    return ((AssistentResultItemViewModel) _assistentModel.SelectedDeviceType).Identifiable;
                }
                ShouldArticleShow = false;
                return null;
            }
        }

        public string ArticlePrice
        {
            get { return _articlePrice; }
        }

        public string ArticleText
        {
            // Depends on the ShouldArticleShow value left by the last read of ArticleMlfb or by
            // the constructor.
            get
            {
                if (_assistentModel == null || _assistentModel.SelectedDeviceType == null || string.IsNullOrEmpty(((AssistentResultItemViewModel) _assistentModel.SelectedDeviceType).Identifiable) || !ShouldArticleShow)
                {
                    return null;
                }
                return _assistentModel.ProductService.GetIdText(((AssistentResultItemViewModel) _assistentModel.SelectedDeviceType).Identifiable, _assistentModel.LocaleAppComponent.CurrentCulture);
            }
        }

        public DelegateCommand CloseTechnicalCompareCommand { get; private set; }

        public string DeviceFamilyName
        {
            get
            {
                if (null != _assistentModel.CurrentDeviceFamily)
                {
                    return _assistentModel.CurrentDeviceFamily.Name;
                }
                return null;
            }
        }

        public string DeviceName
        {
            // For a nested node this returns the device node's identifier. Articles inside folders
            // also have the device as Parent, so they resolve to the device rather than to the
            // folder.
            get
            {
                if (_assistentModel == null || _assistentModel.SelectedDeviceType == null || string.IsNullOrEmpty(((AssistentResultItemViewModel) _assistentModel.SelectedDeviceType).Identifiable))
                {
                    return null;
                }
                if (((AssistentResultItemViewModel) _assistentModel.SelectedDeviceType).Parent != null)
                {
                    return ((AssistentResultItemViewModel) _assistentModel.SelectedDeviceType).Parent.Identifiable;
                }
                return ((AssistentResultItemViewModel) _assistentModel.SelectedDeviceType).Identifiable;
            }
        }

        public IGraphicPresenterArea GraphicPresenter
        {
            // Every read disposes the previous presenter and builds a new one.
            get { return UpdateGraphicPresenter(); }
        }

        public string IdentifiableDescription
        {
            get
            {
                if (_assistentModel == null || _assistentModel.SelectedDeviceType == null || string.IsNullOrEmpty(((AssistentResultItemViewModel) _assistentModel.SelectedDeviceType).Identifiable))
                {
                    return null;
                }
                return _assistentModel.ProductService.GetDescription(((AssistentResultItemViewModel) _assistentModel.SelectedDeviceType).Identifiable, _assistentModel.LocaleAppComponent.CurrentCulture);
            }
        }

        public bool IsAdditionalInfoOpen
        {
            get { return _isAdditionalInfoOpen; }
            set
            {
                _isAdditionalInfoOpen = value;
                // Opening the panel refreshes all values. Closing it raises only this property, so
                // the other values stay as they were until the next opening.
                if (_isAdditionalInfoOpen)
                {
                    RaisePropertiesChanged();
                }
                RaisePropertyChanged(() => IsAdditionalInfoOpen);
            }
        }

        public bool IsIdentifiableSelected
        {
            get { return _assistentModel.SelectedDeviceType != null; }
        }

        public DelegateCommand OpenSupportUrlCommand { get; private set; }

        public bool ShouldArticleShow
        {
            get { return _shouldArticleShow; }
            private set
            {
                _shouldArticleShow = value;
                RaisePropertyChanged(() => ShouldArticleShow);
            }
        }

        public bool ShowPrice
        {
            // Reads the field, not ArticleMlfb, so it reflects the last evaluation rather than the
            // current selection.
            get { return _shouldArticleShow && _assistentModel.CommercialService.IsMember(); }
        }

        public override void Dispose()
        {
            // Teardown is delegated entirely to Reset.
            Reset();
        }

        private void OnAssitentModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SelectedDeviceTypeChanged":
                    // While the panel is closed, selection changes are ignored. Opening the panel
                    // later runs the refresh through the IsAdditionalInfoOpen setter.
                    if (IsAdditionalInfoOpen)
                    {
                        RaisePropertiesChanged();
                    }
                    break;
            }
        }

        private static bool OnCloseTechnicalCompareCommandCanExecute()
        {
            return true;
        }

        private void OnCloseTechnicalCompareCommandExceute()
        {
            IsAdditionalInfoOpen = false;
        }

        private void OnCommercialDataCallback(CommercialData commercialData)
        {
            if (commercialData == null)
            {
                return;
            }
            // Drops late answers. Example: article A is selected and requested, then B is
            // selected; when A's data arrives, ArticleMlfb is B, so A's price is not shown.
            if (ArticleMlfb != commercialData.Mlfb)
            {
                return;
            }
            _articlePrice = CurrencyHelper.GetDisplayedPrize(commercialData.Currency, commercialData.GetPrice(1));
            RaisePropertyChanged(() => ArticlePrice);
        }

        private bool OnOpenSupportUrlCanExecute()
        {
            return !string.IsNullOrEmpty(ArticleMlfb);
        }

        private void OnOpenSupportUrlExecute()
        {
            // Checked again because the command can be executed without CanExecute being queried
            // first.
            if (OnOpenSupportUrlCanExecute())
            {
                _assistentModel.CommercialService.OpenSupportUrl(ArticleMlfb, _assistentModel.LocaleAppComponent.CurrentCulture);
            }
        }

        private void RaisePropertiesChanged()
        {
            // The old price is cleared and announced first, so it is not shown while the new
            // request is pending.
            _articlePrice = null;
            RaisePropertyChanged(() => ArticlePrice);

            // Read before ShowPrice because the read refreshes ShouldArticleShow, so ShowPrice
            // reflects the current selection.
            var articleMlfb = ArticleMlfb;
            if (ShowPrice && !string.IsNullOrEmpty(articleMlfb))
            {
                _assistentModel.CommercialService.GetCommercialDataAsync(articleMlfb, OnCommercialDataCallback);
            }

            RaisePropertyChanged(() => DeviceFamilyName);
            RaisePropertyChanged(() => DeviceName);
            RaisePropertyChanged(() => IdentifiableDescription);
            RaisePropertyChanged(() => GraphicPresenter);

            RaisePropertyChanged(() => ArticleMlfb);
            RaisePropertyChanged(() => ArticleText);
            RaisePropertyChanged(() => IsIdentifiableSelected);

            RaisePropertyChanged(() => ShowPrice);
        }

        public override void Reset()
        {
            // Unhooking the event removes the model's reference to this view model through its
            // handler. Afterwards every getter that reads _assistentModel without a null check can
            // no longer be used.
            if (_assistentModel != null)
            {
                _assistentModel.PropertyChanged -= OnAssitentModelPropertyChanged;
            }
            _assistentModel = null;

            if (_graphicPresenter != null)
            {
                _graphicPresenter.Dispose();
            }
            _graphicPresenter = null;
        }

        private IGraphicPresenterArea UpdateGraphicPresenter()
        {
            // The previous presenter is disposed even when the selection is now empty, in which
            // case null is returned and nothing is kept.
            if (_graphicPresenter != null)
            {
                _graphicPresenter.Dispose();
                _graphicPresenter = null;
            }

            if (_assistentModel == null || _assistentModel.SelectedDeviceType == null || string.IsNullOrEmpty(((AssistentResultItemViewModel) _assistentModel.SelectedDeviceType).Identifiable))
            {
                return null;
            }
            var identifiable = ((AssistentResultItemViewModel) _assistentModel.SelectedDeviceType).Identifiable;
            var meta = new GraphicMetaInfos(_assistentModel.ProductService, _assistentModel.Logger);

            _graphicPresenter = GraphicPresenterFactory.GetGraphicPresenter(identifiable, meta);

            return _graphicPresenter;
        }
    }
}
