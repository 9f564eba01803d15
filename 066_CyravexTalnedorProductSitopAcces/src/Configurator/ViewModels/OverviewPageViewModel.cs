/*
 * Builds a read-only preview of the current device's articles for the overview page and asks the
 * core for their prices. Refresh rebuilds the preview immediately and subscribes to the core's
 * CurrentIdentifiableUpdated, so every later update rebuilds it again. Reset removes that
 * subscription and resets the current preview.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Core.ArticlesActions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Configurator.ViewModels
{
    public class OverviewPageViewModel : PageViewModel
    {
        private readonly ISolutionGraph _solutionGraph;
        private PreviewDeviceViewModel _previewDevice;
        private bool _showPreviewDevice;

        public OverviewPageViewModel(IUserSelectionConfiguratorCore core, ISolutionGraph solutionGraph)
            : base(core, core.GetPage("Overview"), "SitopAccessoryConfigurator",
                "/Product.SitopAccessoryConfigurator;component/Configurator/Views/Icons/")
        {
            _solutionGraph = solutionGraph;
        }

        public PreviewDeviceViewModel PreviewDevice
        {
            get { return _previewDevice; }

            private set
            {
                // The outgoing preview is reset before it is replaced. Setting an equal value does
                // nothing and raises no change notification.
                if (Equals(value, _previewDevice)) return;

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

        private static IEnumerable<PreviewArticle> CreatePreviewArticles(IEnumerable<Article> articles)
        {
            // Articles that share an MLFB collapse into one preview entry whose quantity is the
            // sum of their proposed order quantities; for example, two articles with MLFB A and
            // quantities 2 and 3 give one entry A with 5.
            return articles
                .GroupBy(article => article.Mlfb)
                .Select(grouping => new PreviewArticle(grouping.Key,
                    grouping.Select(article => article.ProposedOrderQuantity).DefaultIfEmpty().Sum()));
        }

        private void OnModelChanged()
        {
            var device = Core.GetCurrentDevice();
            var pricesArticles = DeviceHelper.GetArticles<Article>(_solutionGraph, device).ToList();
            var previewArticles = CreatePreviewArticles(pricesArticles).ToList();

            var previewDevice = new PreviewDevice(device.DeviceTypeId, device.Name, previewArticles);
            PreviewDevice = new PreviewDeviceViewModel(previewDevice, Core);

            // The preview is shown only when the device has at least one article.
            ShowPreviewDevice = PreviewDevice.Articles.Any();

            //request prices for given device
            Core.RequestPrices(previewArticles.Select(article => article.Mlfb));
        }

        public override void Refresh()
        {
            base.Refresh();

            OnModelChanged();
            // Removing the handler before adding it keeps exactly one subscription even when
            // Refresh is called repeatedly, since removing a handler that is not attached does
            // nothing.
            Core.CurrentIdentifiableUpdated -= OnCurrentIdentifiableUpdated;
            Core.CurrentIdentifiableUpdated += OnCurrentIdentifiableUpdated;
        }

        private void OnCurrentIdentifiableUpdated()
        {
            OnModelChanged();
        }

        public override void Reset()
        {
            // Detaching first stops further updates from rebuilding the preview of a page that is
            // being reset.
            Core.CurrentIdentifiableUpdated -= OnCurrentIdentifiableUpdated;
            _previewDevice?.Reset();
            base.Reset();                         
        }
    }
}
