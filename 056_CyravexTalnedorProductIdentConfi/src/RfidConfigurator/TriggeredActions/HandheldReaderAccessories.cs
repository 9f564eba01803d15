/*
 * Refreshes two article lists, accessories and spare parts, whenever the handheld reader selection
 * changes. Each list gets the articles of one group ("Accessory" or "SparePart") linked to the
 * selected reader. Those articles are ordered by the "RfidSystems" catalog and passed to
 * UpdateOrderedArticleList. The two private iterators follow the same pattern and differ only in
 * the group name. Without a reader value both yield nothing, so both lists receive empty
 * sequences.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions
{
    internal class HandheldReaderAccessories : IdentTriggeredActionBase
    {
        public HandheldReaderAccessories(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer) 
            : base(serviceWrapper, modelInitializer)
        { }

        public override IEnumerable<string> Triggers
        {
            get { yield return "HandheldReaderMlfb"; }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            // The accessory list is updated before the spare part list. Each update reads the
            // reader option separately, through its own iterator.
            var accessoryList = RfidStructureHelper.GetHandheldReaderAccessoryList(model);
            UpdateOrderedArticleList(model, accessoryList, 
                ServiceWrapper.OrderByCatalog(GetAccessories(model), "RfidSystems"));

            var sparePartList = RfidStructureHelper.GetHandheldReaderSparePartList(model);
            UpdateOrderedArticleList(model, sparePartList,
                ServiceWrapper.OrderByCatalog(GetSpareParts(model), "RfidSystems"));
        }

        /// <summary>
        /// Because this is an iterator, the reader option is read when the sequence is enumerated,
        /// not when Execute calls this method. Only HasValue is checked, so a hidden handheld
        /// reader that keeps a value still supplies accessories.
        /// </summary>
        private IEnumerable<string> GetAccessories(IGraph model)
        {
            var readerMlfb = RfidStructureHelper.GetHandheldReaderMlfbOption(model);
            if (!readerMlfb.HasValue)
            {
                yield break;
            }
            var mlfb = readerMlfb.Value;
            foreach (var accessory in ServiceWrapper.GetArticlesOfArticleGroupForSingleArticle(mlfb, "Accessory"))
            {
                yield return accessory;
            }
        }

        /// <summary>
        /// Mirrors GetAccessories with the SparePart group. The option read, the HasValue check and
        /// the empty result when no value is set are the same in both.
        /// </summary>
        private IEnumerable<string> GetSpareParts(IGraph model)
        {
            var readerMlfb = RfidStructureHelper.GetHandheldReaderMlfbOption(model);
            if (!readerMlfb.HasValue)
            {
                yield break;
            }
            var mlfb = readerMlfb.Value;
            foreach (var sparePart in ServiceWrapper.GetArticlesOfArticleGroupForSingleArticle(mlfb, "SparePart"))
            {
                yield return sparePart;
            }
        }
    }
}
