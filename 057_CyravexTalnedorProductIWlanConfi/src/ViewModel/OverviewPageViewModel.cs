/*
 * Shows the overview page: a preview of the current device's articles, merged by article number,
 * plus their prices. Refresh rebuilds the preview at once and subscribes to the core's
 * ModelChanged event, so each model change rebuilds it again and re-requests prices. Reset removes
 * that subscription and resets the current preview.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.ViewModel
{
    public class OverviewPageViewModel : IwlanPageViewModelBase
    {
        private readonly ISolutionGraph _solutionGraph;
        private PreviewDeviceViewModel _previewDevice;
        private bool _showPreviewDevice;

        public OverviewPageViewModel(IUserSelectionConfiguratorCore core, ISolutionGraph solutionGraph)
            : base(core, core.GetPage("OverviewPage"),
                "IwlanConfigurator", null)
        {
            _solutionGraph = solutionGraph;
        }

        public override string Description
        {
            get { return null; }
        }

        public PreviewDeviceViewModel PreviewDevice
        {
            get { return _previewDevice; }
            // The previous preview is reset before it is replaced, and setting an equal value does
            // nothing.
            private set
            {
                if (Equals(value, _previewDevice))
                {
                    return;
                }
                _previewDevice?.Reset();
                _previewDevice = value;
                RaisePropertyChanged(() => PreviewDevice);
            }
        }

        public bool ShowPreviewDevice
        {
            get { return _showPreviewDevice; }
            private set
            {
                if (value.Equals(_showPreviewDevice))
                {
                    return;
                }
                _showPreviewDevice = value;
                RaisePropertyChanged(() => ShowPreviewDevice);
            }
        }

        public bool ShowPrices
        {
            get { return Core.CanGetPrices; }
        }

        /// <summary>
        /// Merges articles by article number and sums their proposed order quantities; for example,
        /// two articles "A" with quantities 2 and 3 become one preview article "A" with quantity 5.
        /// </summary>
        private static IEnumerable<PreviewArticle> CreatePreviewArticles(IEnumerable<Article> articles)
        {
            return articles.GroupBy(article => article.Mlfb)
                .Select(
                    grouping =>
                        new PreviewArticle(grouping.Key,
                            grouping.Select(article => article.ProposedOrderQuantity).DefaultIfEmpty(0).Sum()));
        }

        private void OnModelChanged()
        {
            // Articles are taken from the solution graph for the core's current device, with false
            // passed to the helper.
            var currentConfigurationDevice = Core.GetCurrentDevice();
            var previewArticles =
                CreatePreviewArticles(DeviceHelper.GetArticles<Article>(_solutionGraph, currentConfigurationDevice, false))
                    .ToList();
            var devicePreview = new PreviewDevice(currentConfigurationDevice.DeviceTypeId,
                currentConfigurationDevice.Name, previewArticles);
            PreviewDevice = new PreviewDeviceViewModel(devicePreview, Core);
            // The preview is shown only when it has at least one article.
            ShowPreviewDevice = PreviewDevice.Articles.Any();
            // Prices are requested once for each distinct article number.
            Core.RequestPrices(previewArticles.Select(article => article.Mlfb));
        }

        public override void Refresh()
        {
            base.Refresh();
            OnModelChanged();
            // Removing the handler before adding it keeps one subscription however often Refresh
            // runs.
            Core.ModelChanged -= OnModelChanged;
            Core.ModelChanged += OnModelChanged;
        }

        public override void Reset()
        {
            // Unsubscribes first, so a model change cannot rebuild the preview during the reset.
            Core.ModelChanged -= OnModelChanged;
            _previewDevice?.Reset();
            base.Reset();
        }
    }
}
