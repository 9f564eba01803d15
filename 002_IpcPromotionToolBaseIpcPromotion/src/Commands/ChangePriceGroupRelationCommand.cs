/*
 * Links or unlinks a headquarter price group and a regional price group inside the change-set
 * graph as one undoable transaction. Callers set both groups and the action on the properties
 * before calling Execute. The base class supplies the graph and the begin and commit calls. Both
 * groups are reported together in one relation-change message, which is used for both the do and
 * the undo side.
 */
using Cyravex.Business.ProductDefinition.Model.Prices;
using Business.ProductDefinition.Extension.Structure;
using Business.ProductDefinition.Extension.Helper;
using Business.ProductDefinition.Extension.Messages;
using Cyravex;
using Cyravex.IpcPromotionTool.Base;
using System.Collections.Generic;
using Cyravex.Transaction;

namespace IpcPromotionTool.Base.IpcPromotionTool.Commands
{
    public class ChangePriceGroupRelationCommand : ChangeSetCommand
    {
        public PriceGroup HeadquaterPriceGroup 
        {
            get;
            set;
        }
        public RegionalPriceGroup RegionalPriceGroup
        {
            get;
            set;
        }

        /// <summary>
        /// Chooses the branch in Execute. A value other than Add or Remove matches no case, so the
        /// transaction is opened and committed without any graph change.
        /// </summary>
        public RelationChangeActions RelationChangeAction
        {
            get;
            set;
        }

        public override void Execute(object parameter)
        {
            // Both groups are checked before BeginTransaction, so a missing one throws without
            // opening a transaction.
            if (null == RegionalPriceGroup)
            {
                throw new CommandException("RegionalPriceGroup is not set.");
            }
            if (null == HeadquaterPriceGroup)
            {
                throw new CommandException("HeadquaterPriceGroup is not set.");
            }
            BeginTransaction("ChangeSet -> change relation between regional and hq price group");
            switch(RelationChangeAction)
            {
                case RelationChangeActions.Add:
                    PriceGroupsHelper.Add(ChangeSetGraph, RegionalPriceGroup, HeadquaterPriceGroup); 
                    break;
                case RelationChangeActions.Remove:
                    // Remove is given only the headquarter group, yet RegionalPriceGroup is still
                    // required above and still listed in the message.
                    PriceGroupsHelper.Remove(ChangeSetGraph, HeadquaterPriceGroup); 
                    break;
            }
            var itemList = new List<IIdentifiable<string>> { HeadquaterPriceGroup, RegionalPriceGroup };
            var transactionContext = new TransactionContext("TextIds.PriceGroups.RelationChange", new PriceGroupsRelationChangeMessage(this, itemList), new PriceGroupsRelationChangeMessage(this, itemList));           
            
            CommitTransaction(transactionContext);
        }

    }
}
