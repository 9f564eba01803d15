/*
 * Removes one regional price group, by its Id, from the single PriceGroups root of the change set.
 * Once no regional group remains under the root, the root is removed too. CanExecute requires
 * RegionalPriceGroup to be set. With no root there is nothing to remove, and no transaction is
 * opened.
 */
using System.Linq;
using Business.ProductDefinition.Extension.Messages;
using Business.ProductDefinition.Extension.Helper;
using Business.ProductDefinition.Extension.Structure;
using Cyravex.Business.Messages;
using Cyravex.IpcPromotionTool.Base;
using Cyravex.Transaction;

namespace IpcPromotionTool.Base.IpcPromotionTool.Commands
{
    public class RemoveRegionalPriceGroupCommand : ChangeSetCommand
    {
        public RegionalPriceGroup RegionalPriceGroup { get; set; }

        public override bool CanExecute(object parameter)
        {
            return null != RegionalPriceGroup;
        }

        public override void Execute(object parameter)
        {
            var priceGroups = ChangeSetHelper.GetChangeSetRoots<PriceGroups>(ChangeSetGraph).ToList();
            if (priceGroups.Count > 1)
            {
                throw new CommandException("More than one priceGroup, This is not specified.");
            }
            var priceGroup = priceGroups.FirstOrDefault();
            if (null == priceGroup)
            {
                return;
            }

            BeginTransaction("OnRemoveRegionalPriceGroupCommandExecute"); 

            PriceGroupsHelper.Remove(ChangeSetGraph, priceGroup , RegionalPriceGroup.Id);
            // After the removal, the root's outgoing edges are checked. If none of them targets a
            // RegionalPriceGroup, the root is removed as well; for example, removing the only
            // regional group leaves no PriceGroups root.
            if (!priceGroup.GetOutgoingEdges().Select(edge => edge.Target).OfType<RegionalPriceGroup>().Any())
            {
                PriceGroupsHelper.Remove(ChangeSetGraph, priceGroup);
            }
            var transactionContext = new TransactionContext("TextIds.PriceGroups.Create", new IdentifiableRemovedMessage(this,RegionalPriceGroup), new IdentifiableCreatedMessage(this, RegionalPriceGroup));
            CommitTransaction(transactionContext);            
        }
    }
}
