/*
 * Backs the redundancy page. It reads and writes the auto-redundancy flag on the core's current
 * device, and it lists the redundancy modules that the global solution graph holds for that
 * device. The constructor subscribes to the core's CurrentIdentifiableUpdated event, so each
 * update of the current item runs Refresh again. Reset removes that handler before the base reset,
 * after which updates no longer refresh this page.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Core;

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Configurator.ViewModels
{
    public class RedundancyPageViewModel : PageViewModel
    {
        private readonly ServiceWrapper _serviceWrapper;

        public RedundancyPageViewModel(IUserSelectionConfiguratorCore core,
                                       UserSelectionConfiguratorComposition compositionModel,
                                       ServiceWrapper serviceWrapper)
            : base(core, compositionModel, "SitopAccessoryConfigurator",
                   @"/Product.SitopAccessoryConfigurator;component/Configurator/Views/Icons/")
        {
            _serviceWrapper = serviceWrapper;
            Core.CurrentIdentifiableUpdated += OnCurrentIdentifiableUpdated;
        }

        public int RedundancArticleCount { get; private set; }
        public Article RedundancArticle { get; private set; }

        /// <summary>
        /// There is no backing field: each get and set goes straight to whichever device the core
        /// holds at that moment.
        /// </summary>
        public bool UseRedundancy
        {
            get { return Dc24VoltNetworkHelper.GetHasAutoRedundancyProperty(Core.GetCurrentDevice()); }
            set { Dc24VoltNetworkHelper.SetHasAutoRedundancyProperty(Core.GetCurrentDevice(), value); }
        }

        private IEnumerable<Article> GetRedundancyModules()
        {
            return
                DeviceHelper.GetArticles<Article>(_serviceWrapper.GlobalSolutionGraph, Core.GetCurrentDevice(), false)
                    .Where(Dc24VoltNetworkHelper.IsRedundancyModule);
        }

        private void OnCurrentIdentifiableUpdated()
        {
            Refresh();
        }

        public override void Refresh()
        {
            base.Refresh();
            // The list is built once, so the first module and the count come from the same
            // enumeration. With modules A and B the page shows A and a count of 2; with none it
            // shows null and 0.
            List<Article> redundancyModules = GetRedundancyModules().ToList();
            RedundancArticle = redundancyModules.FirstOrDefault();
            RedundancArticleCount = redundancyModules.Count;
            RaisePropertyChanged(() => RedundancArticle);
            RaisePropertyChanged(() => RedundancArticleCount);
            // This is raised too, because a change of current device can change the flag even
            // though nothing on this page set it.
            RaisePropertyChanged(() => UseRedundancy);
        }

        public override void Reset()
        {
            Core.CurrentIdentifiableUpdated -= OnCurrentIdentifiableUpdated;
            base.Reset();
        }
    }
}
