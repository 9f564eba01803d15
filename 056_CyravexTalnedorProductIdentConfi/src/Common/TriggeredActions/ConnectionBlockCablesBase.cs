/*
 * Rebuilds the cable, plug and accessory lists of one cable group from the chosen connection block
 * article number. Execute does nothing unless the connection block option is visible and has a
 * value. Otherwise it hides every list of the group, then takes either the preassembled path or
 * the unassembled path, depending on the preassembled choice. Subclasses supply the group and
 * every article source, and the base routes them into list updates. The no-cables notice is
 * refreshed last, because it reads the final visibility of the lists.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions
{
    using System.Collections.Generic;

    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Graph;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Cyravex.Talnedor.Product.IdentConfigurator.Core;
    using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
    using Cyravex.Talnedor.Product.IdentConfigurator.ValueObjects;

    internal abstract class ConnectionBlockCablesBase : UpdateCableGroupBase
    {
        protected ConnectionBlockCablesBase(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice)
            : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        {
        }

        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var cableGroup = GetCableGroup(model);
            var connectionBlockOption = CommonStructureHelper.GetConnectionBlockMlfbOption(model);
            // Leaving here also skips the hide step and the notice update, so the group keeps
            // whatever it showed before.
            if (!connectionBlockOption.Visible || !connectionBlockOption.HasValue)
            {
                return;
            }

            var usePreassembledCableOption = CommonStructureHelper.GetUsePreassembledCableOption(model, cableGroup);

            // Hiding first resets the group, so lists the chosen path does not handle stay hidden.
            // For example, plugs stay hidden on the preassembled path.
            HideAllListsOfCableGroup(model, cableGroup);

            // if no selection for preassembled cables selected, neither show plugs nor cables
            if (usePreassembledCableOption.HasValue)
            {
                if (usePreassembledCableOption.Value)
                {
                    ShowPreassembledCables(model, cableGroup, connectionBlockOption.Value);
                }
                else
                {
                    ShowUnassembledCables(model, cableGroup, connectionBlockOption.Value);
                }
            }

            // This runs even when no preassembled choice is made; in that case it hides both
            // notice options.
            UpdateNoCablesInformation(model, cableGroup);
        }

        /// <summary>
        /// By default there are no foreign preassembled cables, so the foreign list gets an empty
        /// sequence unless a subclass overrides this.
        /// </summary>
        protected virtual IEnumerable<ForeignArticleData> GetForeignPreassembledCables(string connectionBlockMlfb)
        {
            yield break;
        }

        private void ShowPreassembledCables(IGraph model, UserSelectionConfiguratorComposition cableGroup, string connectionBlockMlfb)
        {
            // Accessories are updated on both paths, always after the cable lists.
            UpdatePreassembledCables(model, cableGroup, connectionBlockMlfb);
            UpdateAccessories(model, cableGroup, connectionBlockMlfb);
        }

        private void ShowUnassembledCables(IGraph model, UserSelectionConfiguratorComposition cableGroup, string connectionBlockMlfb)
        {
            UpdatePlugs(model, cableGroup, connectionBlockMlfb);
            UpdateUnassembledCables(model, cableGroup, connectionBlockMlfb);
            UpdateAccessories(model, cableGroup, connectionBlockMlfb);
        }

        private void UpdateAccessories(IGraph model, UserSelectionConfiguratorComposition cableGroup, string connectionBlockMlfb)
        {
            // The same ordered cable/accessory list serves both paths, and both no-cables checks
            // in the base read its visibility.
            var orderedCablesList = CommonStructureHelper.GetOrderedCableAccessoryList(model, cableGroup);
            var accessories = GetAccessories(connectionBlockMlfb);
            UpdateOrderedArticleList(model, orderedCablesList, accessories);
        }

        private void UpdatePlugs(IGraph model, UserSelectionConfiguratorComposition cableGroup, string connectionBlockMlfb)
        {
            var orderedPlugsList = CommonStructureHelper.GetOrderedPlugsList(model, cableGroup);
            var plugsMlfbs = GetPlugs(connectionBlockMlfb);
            UpdateOrderedArticleList(model, orderedPlugsList, plugsMlfbs);

            // Foreign plugs go to a separate list and use a different data type from the article
            // number plugs, so both lists are filled.
            var foreignPlugsList = CommonStructureHelper.GetForeignPlugList(model, cableGroup);
            var foreignPlugs = GetForeignPlugs(connectionBlockMlfb);
            UpdateForeignArticleList(model, foreignPlugsList, foreignPlugs);
        }

        private void UpdatePreassembledCables(IGraph model, UserSelectionConfiguratorComposition cableGroup, string connectionBlockMlfb)
        {
            var preassembledCablesOption = CommonStructureHelper.GetPreassembledCablesOption(model, cableGroup);
            var preassembledCables = GetPreassembledCables(connectionBlockMlfb);
            // Preassembled cables fill a single option through UpdateArticleList. Plugs and
            // accessories go through the ordered list updater instead.
            UpdateArticleList(preassembledCablesOption, preassembledCables);

            var foreignPreassembledCablesList = CommonStructureHelper.GetForeignPreassembledCableList(model, cableGroup);
            var foreignPreassembledCables = GetForeignPreassembledCables(connectionBlockMlfb);
            UpdateForeignArticleList(model, foreignPreassembledCablesList, foreignPreassembledCables);
        }

        private void UpdateUnassembledCables(IGraph model, UserSelectionConfiguratorComposition cableGroup, string connectionBlockMlfb)
        {
            var unassembledCablesOption = CommonStructureHelper.GetUnassembledCablesOption(model, cableGroup);
            var unassembledCables = GetUnassembledCables(connectionBlockMlfb);
            UpdateArticleList(unassembledCablesOption, unassembledCables);
        }

        /// <summary>
        /// Subclasses choose which cable group of the model this action works on; it is fetched at
        /// the start of every Execute.
        /// </summary>
        protected abstract UserSelectionConfiguratorComposition GetCableGroup(IGraph model);

        protected abstract IEnumerable<string> GetAccessories(string connectionBlockMlfb);

        /// <summary>
        /// Each article source is keyed by the connection block article number and called only on
        /// the path that needs it. Plugs and unassembled cables are used when not preassembled, and
        /// preassembled cables when preassembled.
        /// </summary>
        protected abstract IEnumerable<string> GetUnassembledCables(string connectionBlockMlfb);

        protected abstract IEnumerable<string> GetPlugs(string connectionBlockMlfb);

        protected abstract IEnumerable<ForeignArticleData> GetForeignPlugs(string connectionBlockMlfb);

        protected abstract IEnumerable<string> GetPreassembledCables(string connectionBlockMlfb);
    }
}
