/*
 * Builds the configurator's graph model and supplies the actions the engine runs against it.
 * CreateRootGraph adds a root composition with Redundancy, Selectivity and Overview pages, and
 * only the Selectivity page gets options. The option names become the keys that StructureHelper
 * looks up and that the triggered actions list as triggers. One SitopAccessoryModelInitializer,
 * made in the constructor, is passed to every option and the list, and also to
 * SetSelectivityModules, so that action builds list elements the same way as the page.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Core.ArticlesActions;
using Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Core.TriggeredActions;
using Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Core.TriggeredActions.Visibilities;

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Core
{
    internal class SitopAccessoryConfiguratorFactory : IUserSelectionConfiguratorFactory
    {
        /// <summary>
        /// Held only to hand to the actions that need services; the factory itself never calls it.
        /// </summary>
        private readonly ServiceWrapper _serviceWrapper;

        public SitopAccessoryConfiguratorFactory(ServiceWrapper serviceWrapper)
        {
            _serviceWrapper = serviceWrapper;
            ModelInitializer = new SitopAccessoryModelInitializer();
        }

        /// <summary>
        /// Each enumeration yields a new CreateSelectivityModules instance, so no state carries
        /// over between reads of this property.
        /// </summary>
        public IEnumerable<IArticleAction> ArticleActions
        {
            get
            {
                yield return new CreateSelectivityModules();
            }
        }

        public IModelInitializer ModelInitializer
        {
            get;
        }

        /// <summary>
        /// Every enumeration constructs fresh action instances. Each action declares its own
        /// trigger names, which must match the option, list or page names created in
        /// CreateSelectivityPage.
        /// </summary>
        public IEnumerable<ITriggeredAction> TriggeredActions
        {
            get
            {
                // Its trigger is the Selectivity page name, and it gives CurrentDistribution,
                // CurrentDistributionCount and Monitoring a value when they have none.
                yield return new SetSelectivityModuleDefaultValues();

                yield return new SetCurrentDistributionCountVisibility();
                yield return new SetMonitoringVisibility(_serviceWrapper);
                yield return new SetSelectivityModulesVisibility();
                // Gets the same ModelInitializer as the page, so elements it adds to
                // SelectivityModules receive the ModuleMlfb and ModuleCount options.
                yield return new SetSelectivityModules(_serviceWrapper, ModelInitializer);
                yield return new SetAdviceVisibility();
                yield return new SetAdviceText(_serviceWrapper);
            }
        }

        private void CreateOverviewPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            UserSelectionConfiguratorCompositionHelper.AddComposition(model, "Overview", root);
        }

        private void CreateRedundancyPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            var redundancyPage = UserSelectionConfiguratorCompositionHelper.AddComposition(
                model,
                "Redundancy",
                root
            );
        }

        public IGraph CreateRootGraph()
        {
            var model = new GraphFactory().CreateGraph();
            model.RaiseAggregatesObjectChanged = true;

            var root = UserSelectionConfiguratorCompositionHelper.AddRoot(
                model,
                "SitopAccessoryConfigurator"
            );
            // Pages are added under the same root in this order: Redundancy, Selectivity,
            // Overview.
            CreateRedundancyPage(model, root);
            CreateSelectivityPage(model, root);
            CreateOverviewPage(model, root);

            return model;
        }

        private void CreateSelectivityPage(IGraph model, UserSelectionConfiguratorComposition root)
        {
            var selectivityPage = UserSelectionConfiguratorCompositionHelper.AddComposition(
                model,
                "Selectivity",
                root
            );

            UserSelectionConfiguratorCompositionHelper.AddOptionBool(
                model,
                "CurrentDistribution",
                selectivityPage,
                ModelInitializer,
                false
            );
            // The allowed range runs from Constants.MinCurrentDistributionCount up to 99.
            // SetSelectivityModuleDefaultValues later uses the option's MinValue as its default.
            UserSelectionConfiguratorCompositionHelper.AddOptionInt(
                model,
                "CurrentDistributionCount",
                selectivityPage,
                ModelInitializer,
                Constants.MinCurrentDistributionCount,
                99,
                false
            );
            UserSelectionConfiguratorCompositionHelper.AddOptionString(
                model,
                "Monitoring",
                selectivityPage,
                ModelInitializer,
                false
            );
            UserSelectionConfiguratorCompositionHelper.AddOptionString(
                model,
                "Advice",
                selectivityPage,
                ModelInitializer,
                false
            );

            // The name must stay "SelectivityModules", because the initializer's
            // InitializeListElement and CreateNewListElementViewModel switch on it and throw for
            // any other list name.
            UserSelectionConfiguratorCompositionHelper.AddList(
                model,
                "SelectivityModules",
                selectivityPage,
                ModelInitializer
            );
        }
    }
}
