/*
 * Backs the overview page, which previews the articles of the current device. Refresh rebuilds the
 * preview and subscribes OnModelChanged to the core's ModelChanged event, so every later model
 * change rebuilds it again; Reset unsubscribes and resets the preview. Each rebuild reads the
 * device's articles from the solution graph, merges them by article number, wraps the result in a
 * PreviewDeviceViewModel and asks the core for prices of those article numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Windows.Prism;

namespace Cyravex.Talnedor.Product.IdentConfigurator.ViewModels
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class OverviewPageViewModel : IdentPageViewModel
    {
        private readonly ISolutionGraph _solutionGraph;
        private PreviewDeviceViewModel _previewDevice;
        private bool _showPreviewDevice;

        public OverviewPageViewModel(IUserSelectionConfiguratorCore core, ISolutionGraph solutionGraph) : base(core, core.GetPage("OverviewPage"), "RfidConfigurator", "/Tst.Product.IdentConfigurator;component/Views/Icons/")
        {
            _solutionGraph = solutionGraph;
        }
        /// <summary>
        /// Replaces the base icon with a pack URI for the shopping cart icon in the fixed icons
        /// folder.
        /// </summary>
        public override string IconPath
        {
            get { return string.Format("pack://application:,,,{0}icon_shoppingcart_b32.svg", "/Tst.Product.IdentConfigurator;component/Views/Icons/"); }
        }

        /// <summary>
        /// The previous preview is reset before it is replaced, and an equal value leaves
        /// everything untouched.
        /// </summary>
        public PreviewDeviceViewModel PreviewDevice
        {
            get { return _previewDevice; }
            private set
            {
                if (Equals(value, _previewDevice))
                    return;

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
                    return;

                _showPreviewDevice = value;
                RaisePropertyChanged(() => ShowPreviewDevice);
            }
        }

        /// <summary>
        /// Merges articles sharing an Mlfb into one preview article carrying the summed proposed
        /// order quantity. For example, quantities 2 and 3 for the same Mlfb give one entry with 5.
        /// </summary>
        private static IEnumerable<PreviewArticle> CreatePreviewArticles(IEnumerable<Article> articles)
        {
            return articles.GroupBy(article => article.Mlfb).Select(grouping => new PreviewArticle(grouping.Key, grouping.Select(article => article.ProposedOrderQuantity).DefaultIfEmpty(0).Sum()));
        }

        private void OnModelChanged()
        {
            var device = Core.GetCurrentDevice();
            // ToList materialises the merged articles once, since they are used both for the
            // preview and for the price request.
            var previewArticles = CreatePreviewArticles(DeviceHelper.GetArticles<Article>(_solutionGraph, device, false)).ToList();
            var previewDevice = new PreviewDevice(device.DeviceTypeId, device.Name, previewArticles);
            PreviewDevice = new PreviewDeviceViewModel(previewDevice, Core);
            ShowPreviewDevice = PreviewDevice.Articles.Any();
            Core.RequestPrices(previewArticles.Select(article => article.Mlfb));
        }

        public override void Refresh()
        {
            base.Refresh();
            OnModelChanged();
            // Removing the handler before adding it keeps a single subscription however often
            // Refresh is called.
            Core.ModelChanged -= OnModelChanged;
            Core.ModelChanged += OnModelChanged;
        }

        public override void Reset()
        {
            // Unsubscribing first stops later model changes from rebuilding the preview after the
            // reset.
            Core.ModelChanged -= OnModelChanged;
            _previewDevice?.Reset();
            base.Reset();
        }
    }
}
