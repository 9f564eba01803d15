/*
 * Keeps the memory card option of each inside interface module in step with that module's MLFB. It
 * runs when the equal-IMs flag, the IM list, an IM MLFB or the inside periphery changes. Execute
 * walks the IMs in list order, asks ServiceWrapper for each IM's accessories, keeps those in the
 * memory card article group and shows that IM's memory card option only when something is left.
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
    /// <summary>
    /// Shows the memory card choice for each inside interface module that has a value and is
    /// visible, and hides it when the module offers no memory card accessory.
    /// </summary>
    internal class CpuImPeripheryMemoryCardMlfbs : TriggeredAction
    {
        public CpuImPeripheryMemoryCardMlfbs(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return StructureHelper.NodeNames.EqualIms;
                yield return StructureNames.CpuIm.Ims;
                yield return StructureHelper.NodeNames.ImMlfb;
                yield return StructureHelper.NodeNames.Periphery;
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var imList = StructureHelper.GetImsList(model);
            foreach (var im in UserSelectionConfiguratorListHelper.GetOrderedChildren(model, imList))
            {
                var imOption = StructureHelper.GetImMlfbOption(model, im);
                // An IM that is hidden or has no MLFB is skipped, so its memory card option keeps
                // its current visibility and values.
                if (!imOption.HasValue || !imOption.Visible) continue;
                var availableMemoryCards = ServiceWrapper.GetAvailableAccessories(imOption.Value).Where(IsMemoryCard).ToList();
                var memoryCardOption = StructureHelper.GetPeripheryMemoryCardMlfbOption(model, im);
                // Visibility comes from the filtered list alone; e.g. an IM whose accessories
                // include no memory card hides the option.
                memoryCardOption.Visible = availableMemoryCards.Any();
                // Available values are set only while the option is shown.
                if (!memoryCardOption.Visible) continue;
                SetAvailableValuesAndSelectValue(memoryCardOption, availableMemoryCards);
            }
        }

        private bool IsMemoryCard(string mlfb)
        {
            return ServiceWrapper.IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.MemoryCard);
        }
    }
}
