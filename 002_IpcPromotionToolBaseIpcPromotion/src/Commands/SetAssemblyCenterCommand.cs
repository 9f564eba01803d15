/*
 * Sets the change set's assembly center to the given one, or removes all assembly centers when
 * AssemblyCenter is null, within one transaction.
 */
using System.Collections.Generic;
using Business.ProductDefinition.Extension.Helper;
using Business.ProductDefinition.Extension.Structure;
using Business.ProductDefinition.Extension.Messages;
using Cyravex;
using Cyravex.IpcPromotionTool.Base;
using Cyravex.Transaction;

namespace IpcPromotionTool.Base.IpcPromotionTool.Commands
{
    public class SetAssemblyCenterCommand : ChangeSetCommand
    {
        public AssemblyCenter AssemblyCenter { get; set; }

        public override void Execute(object parameter)
        {
            BeginTransaction("ChangeSet -> change AssemblyCenter");

            if (null == AssemblyCenter)
            {
                AssemblyCenterHelper.RemoveAssemblyCenters(ChangeSetGraph);
            }
            else
            {
                AssemblyCenterHelper.SetAssemblyCenter(ChangeSetGraph, AssemblyCenter);
            }
            // The item list holds AssemblyCenter even when it is null. The same relation-change
            // message instance serves both do and undo.
            var itemList = new List<IIdentifiable<string>>{AssemblyCenter};
            var transactionContext = new TransactionContext("TextIds.PriceGroups.RelationChange", new PriceGroupsRelationChangeMessage(this, itemList), new PriceGroupsRelationChangeMessage(this, itemList));
            CommitTransaction(transactionContext);
        }
    }
}
