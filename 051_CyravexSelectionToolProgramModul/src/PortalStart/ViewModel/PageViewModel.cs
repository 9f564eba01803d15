/*
 * Presents one portal start page: a localized text and a graphic, both looked up by the page id.
 * The constructor pulls its services from the global service locator. The graphic presenter is
 * built on first read and then cached. When the text provider reports a change, both bound
 * properties are announced again. Dispose detaches from the provider and drops the presenter.
 */
using System.Globalization;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.Text;
using Cyravex.Windows.Prism;

namespace Cyravex.SelectionTool.Program.Modules.PortalStart.ViewModel
{
    public class PageViewModel : ViewModelBase
    {
        private readonly string _pageId;
        private IGraphicPresenterArea _graphicPresenter;
        private ITextProvider<string> _textProvider;
        private IProductService _productService;
        private ILogger _logger;

        public bool OnlyGraphic { get; set; }

        #region c'tor
        public PageViewModel(string pageId, bool onlyGraphic)
        {
            OnlyGraphic = onlyGraphic;
            _pageId = pageId;
            DefineServices();
        }
        #endregion

        public IGraphicPresenterArea GraphicPresenter
        {
            get
            {
                // The cached presenter is reused until Dispose clears it; the next read after that
                // builds a new one with the same page id and settings.
                if (_graphicPresenter != null)
                    return _graphicPresenter;

                var graphicMetaInfos = new GraphicMetaInfos(_productService, _logger, ImageTypes.Unknown);
                graphicMetaInfos.StretchNone = true;
                _graphicPresenter = GraphicPresenterFactory.GetGraphicPresenter(_pageId, graphicMetaInfos);
                return _graphicPresenter;
            }
        }

        #region public Property Text: string - RO
        public string Text
        { get
            {
                return _textProvider.GetText(_pageId);
            }
        }
        #endregion

        public bool HasText
        {
            get
            {
                // A text equal to the page id counts as no text. For example, a page id
                // "Start.Intro" that the provider returns unchanged gives false.
                return Text != _pageId;
            }
        }

        #region private Method DefineServices(): void
        private void DefineServices()
        {
            var serviceLocator = ServiceLocator.Current;

            // Without a service locator all three services stay null and no text-change handler is
            // attached, so reading Text would then fail.
            if (serviceLocator == null)
                return;

            _textProvider = serviceLocator.GetInstance<ITextProvider<string>>();
            _textProvider.TextChanged += OnCultureChanged;

            _productService = serviceLocator.GetInstance<IProductService>();

            _logger = serviceLocator.GetInstance<ILogger>();
        }
        #endregion
        public override void Dispose()
        {
            base.Dispose();

            // Unsubscribing removes the text provider's reference to this view model that the
            // event handler holds.
            if (_textProvider != null)
                _textProvider.TextChanged -= OnCultureChanged;

            _graphicPresenter?.Dispose();
            _graphicPresenter = null;
        }


        #region private Method OnCultureChanged(CultureInfo): void
        private void OnCultureChanged(CultureInfo newCultureInfo)
        {
            RaisePropertyChanged(() => Text);
            // This only makes bindings read the property again; the getter hands back the cached
            // presenter unless Dispose has cleared it.
            RaisePropertyChanged(() => GraphicPresenter);
        }
        #endregion
    }
}
