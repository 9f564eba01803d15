/*
 * Shared base for triggered actions that keep the article lists of a cable group's model in step
 * with computed article numbers. Derived actions pass a fresh sequence to one of the Update
 * methods. Each method resizes the target list through
 * UserSelectionConfiguratorListHelper.UpdateCount and shows the list only when the sequence is
 * non-empty. It then writes the values into the list's ordered children by position.
 * HideAllListsOfCableGroup switches off every list and option it fetches through
 * CommonStructureHelper for the group.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.ValueObjects;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Core
{
    internal abstract class IdentTriggeredActionBase : TriggeredActionBase
    {
        /// <summary>
        /// Passed to each UpdateCount call below and used nowhere else here.
        /// </summary>
        private readonly IModelInitializer _modelInitializer;

        protected IdentTriggeredActionBase(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer)
        {
            ServiceWrapper = serviceWrapper;
            _modelInitializer = modelInitializer;
        }

        protected ServiceWrapper ServiceWrapper { get; private set; }



        /// <summary>
        /// Hides the assembled-cable lists, then the unassembled ones, then both accessory lists,
        /// and sets each one's Visible to false.
        /// </summary>
        protected void HideAllListsOfCableGroup(IGraph model, UserSelectionConfiguratorComposition cableGroup) {
            HideAssembledCableLists(model, cableGroup);
            HideUnassembledCableLists(model, cableGroup);

            CommonStructureHelper.GetOrderedCableAccessoryList(model, cableGroup).Visible = false;
            CommonStructureHelper.GetForeignCableAccessoryList(model, cableGroup).Visible = false;
        }

        private static void HideAssembledCableLists(IGraph model, UserSelectionConfiguratorComposition cableGroup) {
            CommonStructureHelper.GetPreassembledCablesOption(model, cableGroup).Visible = false;
            CommonStructureHelper.GetExtensionCablesOption(model, cableGroup).Visible = false;
            CommonStructureHelper.GetAdaptingCablesOption(model, cableGroup).Visible = false;
            CommonStructureHelper.GetForeignPreassembledCableList(model, cableGroup).Visible = false;
            CommonStructureHelper.GetForeignExtensionCableList(model, cableGroup).Visible = false;
        }

        private static void HideUnassembledCableLists(IGraph model, UserSelectionConfiguratorComposition cableGroup) {
            CommonStructureHelper.GetOrderedPlugsList(model, cableGroup).Visible = false;
            CommonStructureHelper.GetUnassembledCablesOption(model, cableGroup).Visible = false;
            CommonStructureHelper.GetForeignPlugList(model, cableGroup).Visible = false;
            CommonStructureHelper.GetForeignUnassembledCableList(model, cableGroup).Visible = false;
        }

        /// <summary>
        /// Every id is reported as not preferred, whatever its value.
        /// </summary>
        protected override bool IsPrefered(string id) {
            return false;
        }

        protected void UpdateArticleList(
            IGraph model,
            UserSelectionConfiguratorList articleList,
            IEnumerable<string> mlfbs) {
            // A sequence that is already a list is reused; any other sequence is copied once, so
            // it is enumerated a single time and can be indexed by position.
            var mlfbList = mlfbs as IList<string> ?? mlfbs.ToList();
            bool anyMlfbFound = mlfbList.Any();
            articleList.Visible = anyMlfbFound;
            // The list is resized before its children are read, because the loop indexes the
            // children by i. It therefore relies on this call leaving at least mlfbList.Count
            // elements.
            UserSelectionConfiguratorListHelper.UpdateCount(model, articleList, mlfbList.Count, _modelInitializer);
            List<UserSelectionConfiguratorListElement> articleListElements =
                UserSelectionConfiguratorListHelper.GetOrderedChildren(model, articleList).ToList();
            for (int i = 0; i < mlfbList.Count; i++) {
                var mlfbOption = CommonStructureHelper.GetArticleMlfbOption(model, articleListElements[i]);
                // An unchanged entry is skipped so that its count stays as the user set it. When a
                // position gets a different article, that position's count is cleared. For
                // example, going from [A, B] to [A, C] keeps A's count and clears the count at
                // position 1.
                if (mlfbOption.ValueIsEqualTo(mlfbList[i])) {
                    continue;
                }
                mlfbOption.Value = mlfbList[i];
                // The count option may be missing from an element, so the clear is skipped when
                // the getter returns null.
                CommonStructureHelper.GetArticleCountOption(model, articleListElements[i])?.ClearValue();
            }
        }

        /// <summary>
        /// Offers the given values through the inherited SetAvailableValuesAndTrySelectValue. The
        /// option is then hidden if no available values remain after that call.
        /// </summary>
        protected void UpdateArticleList(UserSelectionConfiguratorOptionalString list, IEnumerable<string> mlfbs) {
            SetAvailableValuesAndTrySelectValue(list, mlfbs);
            list.Visible = list.AvailableValues.Any();
        }

        protected void UpdateForeignArticleList(
            IGraph model,
            UserSelectionConfiguratorList articleList,
            IEnumerable<ForeignArticleData> textDescriptionPairs) {
            // Same reuse-or-copy step as above, so the pairs are enumerated once and indexed by
            // position.
            var pairsList = textDescriptionPairs as IList<ForeignArticleData> ??
                            textDescriptionPairs.ToList();
            bool anyArticleFound = pairsList.Any();
            articleList.Visible = anyArticleFound;
            UserSelectionConfiguratorListHelper.UpdateCount(model, articleList, pairsList.Count, _modelInitializer);
            List<UserSelectionConfiguratorListElement> articleListElements =
                UserSelectionConfiguratorListHelper.GetOrderedChildren(model, articleList).ToList();
            // Unlike the mlfb lists, no entry is skipped here: the text id is rewritten at every
            // position, even when it is unchanged.
            for (int i = 0; i < pairsList.Count; i++) {
                string textId = pairsList[i].TextId;
                string descriptionId = pairsList[i].DescriptionId;
                string imageId = pairsList[i].ImageId;
                CommonStructureHelper.GetForeignArticleTextIdOption(model, articleListElements[i]).Value = textId;
                var descriptionIdOption = CommonStructureHelper.GetForeignArticleDescriptionIdOption(model, articleListElements[i]);
                // A null description hides its option but leaves the option's previous value in
                // place. The image id below is handled the same way.
                descriptionIdOption.Visible = descriptionId != null;
                if (descriptionId != null) {
                    descriptionIdOption.Value = descriptionId;
                }

                var imageIdOption = CommonStructureHelper.GetForeignArticleImageIdOption(model, articleListElements[i]);
                imageIdOption.Visible = imageId != null;
                if (imageId != null) {
                    imageIdOption.Value = imageId;
                }
            }
        }

        /// <summary>
        /// Same flow as UpdateArticleList, except that a changed article clears the element's
        /// ordered option instead of its count option. Unchanged positions keep their ordered
        /// state.
        /// </summary>
        protected void UpdateOrderedArticleList(
            IGraph model,
            UserSelectionConfiguratorList articleList,
            IEnumerable<string> mlfbs) {
            var mlfbList = mlfbs as IList<string> ?? mlfbs.ToList();
            bool anyMlfbFound = mlfbList.Any();
            articleList.Visible = anyMlfbFound;
            UserSelectionConfiguratorListHelper.UpdateCount(model, articleList, mlfbList.Count, _modelInitializer);
            List<UserSelectionConfiguratorListElement> articleListElements =
                UserSelectionConfiguratorListHelper.GetOrderedChildren(model, articleList).ToList();
            for(int i = 0; i < mlfbList.Count; i++) {
                var mlfbOption = CommonStructureHelper.GetArticleMlfbOption(model, articleListElements[i]);
                if(mlfbOption.ValueIsEqualTo(mlfbList[i])) {
                    continue;
                }
                mlfbOption.Value = mlfbList[i];
                CommonStructureHelper.GetOrderedArticleOrderedOption(model, articleListElements[i])?.ClearValue();
            }
        }
    }
}
