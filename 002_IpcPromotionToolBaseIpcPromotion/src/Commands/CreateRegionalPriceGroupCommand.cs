/*
 * Adds one new default regional price group under the single PriceGroups root of the change set,
 * creating that root first when none exists. The whole edit runs in one transaction whose context
 * holds a created message for redo and a removed message for undo.
 */
using Business.ProductDefinition.Extension.Messages;
using Business.ProductDefinition.Extension.Helper;
using Business.ProductDefinition.Extension.Structure;
using Business.ProductDefinition.Extension.Factories;
using Cyravex.Business.Messages;
using Cyravex.IpcPromotionTool.Base;
using Cyravex.Transaction;
using System.Linq;

namespace IpcPromotionTool.Base.IpcPromotionTool.Commands
{
    public class CreateRegionalPriceGroupCommand : ChangeSetCommand
    {
        public override void Execute(object parameter)
        {
            var priceGroups = ChangeSetHelper.GetChangeSetRoots<PriceGroups>(ChangeSetGraph).ToList();
            // Zero or one PriceGroups root is accepted; two or more throw before any transaction
            // begins.
            if (priceGroups.Count > 1)
            {
                throw new CommandException("More than one priceGroup, This is not specified.");
            }
           
            BeginTransaction("ChangeSet -> Create simple regional price group");

            var priceGroup = priceGroups.FirstOrDefault();
            // With no root, the new PriceGroups object is registered as a change-set root inside
            // the open transaction, so it belongs to the same commit as the regional group.
            if(!priceGroups.Any())
            {
                priceGroup = BusinessFactory.CreatePriceGroups();
                ChangeSetHelper.AddChangeSetRoots(ChangeSetGraph, priceGroup);
            }

            var regionalPriceGroup = BusinessFactory.CreateRegionalPriceGroup();
            PriceGroupsHelper.Add(ChangeSetGraph, priceGroup, regionalPriceGroup);

            var context = new TransactionContext("TextIds.PriceGroups.Create", new IdentifiableCreatedMessage(this,regionalPriceGroup), new IdentifiableRemovedMessage(this, regionalPriceGroup));
            
            CommitTransaction(context);
        }
    }
}
