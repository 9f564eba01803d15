/*
 * Creates, changes or removes the single price stored in the change set for one business object.
 * Which of these happens depends on whether a price already exists there and whether NewPrice has
 * a value. Prices are kept as whole cents under a Prices root, which is created inside the
 * transaction when missing. Each branch builds a context whose undo message is the inverse of its
 * do message.
 */
using System;
using System.Linq;
using Business.ProductDefinition.Extension.Factories;
using Business.ProductDefinition.Extension.Helper;
using Business.ProductDefinition.Extension.Structure;
using Cyravex.Business.Messages;
using Cyravex.Business.Model;
using Cyravex.IpcPromotionTool.Base;
using Cyravex.ServiceLocation;
using Cyravex.Transaction;

namespace IpcPromotionTool.Base.IpcPromotionTool.Commands
{
    public class EditLPriceCommand : ChangeSetCommand
    {
        /// <summary>
        /// Referenz auf das Objekt, dessen L-Price zu ändern ist
        /// </summary>
        public IBusinessObject BasisBusinessObject { get; set; }
 
        /// <summary>
        /// Der neue L-Price als double angegeben
        /// </summary>
        public double? NewPrice { get; set; }

        public override void Execute(object parameter)
        {
            if(null == BasisBusinessObject)
            {
                throw new CommandException("business object is not set");
            }

            IBusinessObject businessObject = BasisBusinessObject;
            var newPrice = NewPrice;

            var oldSinglePrice = PricesHelper.GetChangedSinglePrice(ChangeSetGraph, businessObject);
            // When there is neither an existing price nor a new one, there is nothing to do, and
            // the command returns before opening a transaction.
            if ((oldSinglePrice == null) && (newPrice == null))
            {
                return;
            }

            // Only the first Prices root is used; additional roots do not throw here.
            var prices = ChangeSetHelper.GetChangeSetRoots<Prices>(ChangeSetGraph).FirstOrDefault();
            BeginTransaction("ChangeSet -> edit L-price of business object"); 

            if (null == prices)
            {
                prices = BusinessFactory.CreatePrices();
                ChangeSetHelper.AddChangeSetRoots(ChangeSetGraph, prices);
            }

            TransactionContext context;
            if (null == oldSinglePrice)
            {
                // Conversion to cents: 12.34 times 100 gives about 1234.0, and Convert.ToInt64
                // rounds to the nearest whole number, giving 1234; exact halves round to even.
                var singlePrice = BusinessFactory.CreateSinglePrice(Convert.ToInt64(newPrice*100),businessObject.Id);
                PricesHelper.Add(ChangeSetGraph, prices, singlePrice);
                context = new TransactionContext("TextIds.SinglePrice.Create", new IdentifiableCreatedMessage(this, singlePrice), new IdentifiableRemovedMessage(this, singlePrice));
            }
            else if(newPrice != null)
            {
                // An existing price with a new value is overwritten in place, so the do and undo
                // messages both refer to the same object.
                oldSinglePrice.PriceCents = Convert.ToInt64(newPrice*100);
                context = new TransactionContext("TextIds.SinglePrice.Change", new IdentifiableChangedMessage(this, oldSinglePrice), new IdentifiableChangedMessage(this, oldSinglePrice));
            }
            else 
            {
                // An existing price with NewPrice null is removed from the graph, and the undo
                // message is a created message for that same object.
                PricesHelper.Remove(ChangeSetGraph, oldSinglePrice);
                context = new TransactionContext("TextIds.SinglePrice.Remove", new IdentifiableRemovedMessage(this, oldSinglePrice), new IdentifiableCreatedMessage(this, oldSinglePrice));
            }

            if(null == context)
            {
                throw new CommandException(string.Format("incorrect constellation of objects: {0}, {1}", businessObject.Name, newPrice));
            }
            CommitTransaction(context);

        }
    }
}
