/*
 * Offers memory cards for each selected outside IM. The IMs are walked in list order, and the
 * memory cards among the accessories of the selected article are collected. The IM's memory-card
 * option is shown only when at least one card exists, and only then are the cards written into it.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    internal class CpuImOutsidePeripheryMemoryCardMlfbs : TriggeredAction
    {
        public CpuImOutsidePeripheryMemoryCardMlfbs(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return StructureHelper.NodeNames.EqualOutsideIms;
                yield return StructureHelper.NodeNames.OutsideIms;
                yield return StructureHelper.NodeNames.ImMlfb;
                yield return StructureHelper.NodeNames.PeripheryOutside;
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var imList = StructureHelper.GetOutsideImsList(model);
            foreach (var im in UserSelectionConfiguratorListHelper.GetOrderedChildren(model, imList))
            {
                var imOption = StructureHelper.GetImMlfbOption(model, im);
                // An IM with no selected article, or one that is hidden, is skipped entirely, so
                // its memory-card option keeps its earlier visibility and values.
                if (!imOption.HasValue || !imOption.Visible) continue;
                var availableAccessories = ServiceWrapper.GetAvailableAccessories(imOption.Value);
                var availableMemoryCards = availableAccessories.Where(IsMemoryCard).ToList();
                var hasMemoryCards = availableMemoryCards.Any();

                var outsideMemoryCard = StructureHelper.GetPeripheryMemoryCardMlfbOption(model, im);
                // Visibility is set before the early exit, so an IM without cards hides its option
                // but leaves its old value list in place.
                outsideMemoryCard.Visible = hasMemoryCards;
                if (!hasMemoryCards) continue;
                SetAvailableValuesAndSelectValue(outsideMemoryCard, availableMemoryCards);
            }
        }

        private bool IsMemoryCard(string mlfb)
        {
            return ServiceWrapper.IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.MemoryCard);
        }
    }
}
