/*
 * Presents the possible order list optimizations and applies the ones the user keeps ticked.
 * Refresh asks the helper which articles in the solution graph can be optimized and adds one item
 * view model per article number whose replacement has a preferred packaging unit.
 * ExecuteSelectedOptimizations then has the model copy the order items, apply the ticked
 * replacements and refresh commercial data, and the result is read from OptimizedOrderItems. Reset
 * empties both lists so the next Refresh and Execute start from nothing.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OptimizeOrderList.Models;
using Cyravex.Base.SelectionTool.Settings;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;
using Cyravex.Windows.Prism;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OptimizeOrderList.ViewModels
{
    internal class OptimizeOrderListViewModel : ViewModelBase, IOptimizeOrderListPresenter
    {
        private readonly OptimizeOrderListModel _optimizeOrderListModel;

        private ObservableCollection<OptimizeOrderListItemViewModel> _optimizations;

        public OptimizeOrderListViewModel(ISolutionGraph solutionGraph,
            IProductService productService, IEnumerable<OrderItem> orderItems)
        {
            // The locale, commercial and settings services come from the service locator, so it
            // must be configured before this view model is created.
            ILocaleAppComponent localeAppComponent = ServiceLocator.Current.GetInstance<ILocaleAppComponent>();
            ICommercialService commercialService = ServiceLocator.Current.GetInstance<ICommercialService>();
            IAppSettings appSettings = ServiceLocator.Current.GetInstance<IAppSettings>();
            _optimizeOrderListModel = new OptimizeOrderListModel(commercialService, localeAppComponent, productService,
                solutionGraph, orderItems, appSettings);
        }

        public ObservableCollection<OptimizeOrderListItemViewModel> Optimizations
        {
            get { return _optimizations ?? (_optimizations = new ObservableCollection<OptimizeOrderListItemViewModel>()); }
        }

        public IList<OrderItem> OptimizedOrderItems
        {
            get { return _optimizeOrderListModel.OptimizedOrderItems; }
        }

        /// <summary>
        /// Adds to Optimizations without clearing it, so repeated refreshes without a Reset add the
        /// same proposals again.
        /// </summary>
        private void CheckOptimizationForMlfbs(IEnumerable<string> originalMlfbs)
        {
            foreach (string originalMlfb in originalMlfbs)
            {
                string optimizeMlfb = OptimizeOrderListHelper.GetOptimizeMlfb(originalMlfb);
                // A result of -1 from the packaging unit lookup marks a replacement that cannot be
                // offered, so no item is created for it.
                if (OptimizeOrderListHelper.GetArticlePreferredPackagingUnit(_optimizeOrderListModel.ProductService, optimizeMlfb) == -1)
                    continue;

                var optimizationVm =
                    new OptimizeOrderListItemViewModel(_optimizeOrderListModel.LocaleAppComponent, _optimizeOrderListModel.ProductService)
                    {
                        OriginalMlfb = originalMlfb,
                        OptimizationMlfb = optimizeMlfb
                    };

                Optimizations.Add(optimizationVm);
            }
        }

        private void DefinePossibleOptimizations()
        {
            // The second Distinct keeps each article number once; for example, two entries
            // carrying the same number yield a single proposal.
            IEnumerable<string> mlfbs = OptimizeOrderListHelper.GetArticlesForOptimizeOrderQuantity(_optimizeOrderListModel.SolutionGraph, _optimizeOrderListModel.ProductService)
                    .Distinct()
                    .Select(mod => mod.Mlfb)
                    .Distinct();

            CheckOptimizationForMlfbs(mlfbs);
        }

        public void ExecuteSelectedOptimizations()
        {
            // Where is deferred, so the ticked state is read only when the model enumerates the
            // sequence, after the copies are made.
            IEnumerable<OptimizeOrderListItemViewModel> selectedOptimizations =
                Optimizations.Where(optimizationVm => optimizationVm.IsChecked);

            // Order matters: the changes need the copies to exist, and commercial data must be
            // read after the article numbers have changed.
            _optimizeOrderListModel.CloneOrderItems();
            _optimizeOrderListModel.ChangeOrderItems(selectedOptimizations);
            _optimizeOrderListModel.SetOptimizeOrderItemsCommercialDatas();
        }

        public override void Refresh()
        {
            base.Refresh();

            DefinePossibleOptimizations();
        }

        public override void Reset()
        {
            // The list is cleared in place, so a view bound to the collection sees the change.
            Optimizations.Clear();
            // Clears the model's working list so a later Execute starts from fresh copies instead
            // of adding to the previous result.
            OptimizedOrderItems.Clear();
            base.Reset();
        }
    }
}
