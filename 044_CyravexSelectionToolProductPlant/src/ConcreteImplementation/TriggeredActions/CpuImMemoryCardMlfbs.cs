/*
 * Keeps the control memory card option on the CPU and IM page in step with the chosen CPU.
 * Whenever the control or the CPU choice changes, Execute asks ServiceWrapper for that CPU's
 * accessories, keeps those in the memory card article group and passes them to the inherited
 * SetAvailableValuesAndSelectValue. The option is shown exactly when at least one card is left.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
    /// <summary>
    /// Offers the memory cards among the accessories of the chosen CPU; the choice is hidden while
    /// no CPU is chosen or the CPU offers no memory card.
    /// </summary>
    internal class CpuImMemoryCardMlfbs : TriggeredAction
    {
        public CpuImMemoryCardMlfbs(ServiceWrapper serviceWrapper) : base(serviceWrapper)
        {
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return StructureHelper.NodeNames.Control;
                yield return StructureHelper.NodeNames.Cpu;
            }
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var cpuOption = StructureHelper.GetCpuMlfbOption(model);
            var memoryCardOption = StructureHelper.GetControlMemoryCardMlfbOption(model);
            // A hidden CPU option, or one without a value, gives an empty list. The memory card
            // option is then hidden, and SetAvailableValuesAndSelectValue still runs, with no
            // values.
            var availableMemoryCards = cpuOption.Visible && cpuOption.HasValue
                ? ServiceWrapper.GetAvailableAccessories(cpuOption.Value).Where(IsMemoryCard).ToList()
                : new List<string>();
            memoryCardOption.Visible = availableMemoryCards.Any();
            SetAvailableValuesAndSelectValue(memoryCardOption, availableMemoryCards);
        }

        /// <summary>
        /// Used as the Where predicate, so ServiceWrapper checks the article group once for every
        /// accessory MLFB of the CPU.
        /// </summary>
        private bool IsMemoryCard(string mlfb)
        {
            return ServiceWrapper.IsMemberOfArticleGroup(mlfb, ArticleProperties.Values.ArticleGroup.MemoryCard);
        }
    }
}
