/*
 * Rebuilds the handheld antenna cable list each time the handheld antenna selection changes. Cable
 * article numbers come from the selected antenna's "Cable" article group. They are ordered by the
 * "RfidSystems" catalog and handed to UpdateArticleList for the handheld antenna cable list. When
 * the antenna option is hidden or empty, an empty sequence is passed instead.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
    internal class HandheldAntennaCables : IdentTriggeredActionBase
    {
        public HandheldAntennaCables(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
            : base(serviceWrapper, modelInitializer)
        {}

        public override IEnumerable<string> Triggers
        {
            get { yield return "HandheldAntennaMlfb"; }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var cables = ServiceWrapper.OrderByCatalog(GetCableMlfbs(model), "RfidSystems");
            UpdateArticleList(RfidStructureHelper.GetHandheldAntennaCableList(model), cables);
        }

        /// <summary>
        /// This is a lazy iterator, so the option is read only when the ordering or the list update
        /// enumerates it. A hidden option and a visible option without a value both end the
        /// sequence with no items.
        /// </summary>
        private IEnumerable<string> GetCableMlfbs(IGraph model)
        {
            var antennaMlfbOption = RfidStructureHelper.GetHandheldAntennaMlfbOption(model);
            if (antennaMlfbOption.Visible)
            {
                if (!antennaMlfbOption.HasValue)
                {
                    yield break;
                }

                var mlfb = antennaMlfbOption.Value;
                foreach (var cable in ServiceWrapper.GetArticlesOfArticleGroupForSingleArticle(mlfb, "Cable"))
                {
                    yield return cable;
                }
            }
        }
    }
}
