/*
 * Records one property value for a named business object by adding a new input-element properties
 * entry under the single InputElements root of the change set. The root is created inside the
 * transaction when missing. Two or more roots throw before the transaction starts. The commit
 * reports the new entry as created, with a removed message for undo.
 */
using System.Collections.Generic;
using System.Linq;
using Business.ProductDefinition.Extension.Helper;
using Business.ProductDefinition.Extension.Messages;
using Business.ProductDefinition.Extension.Structure;
using Cyravex;
using Cyravex.Business.Messages;
using Business.ProductDefinition.Extension.Factories;
using Cyravex.IpcPromotionTool.Base;
using Cyravex.Transaction;

namespace IpcPromotionTool.Base.IpcPromotionTool.Commands
{
    public class PropertiesChangedCommand : ChangeSetCommand
    {
        public string BusinessObjectName { get; set; }
        public string PropertyKey { get; set; }
        public object PropertyValue { get; set; }
        
        public override void Execute(object parameter)
        {
            var inputElements = ChangeSetHelper.GetChangeSetRoots<InputElements>(ChangeSetGraph).ToList();
            if (inputElements.Count > 1)
            {
                throw new CommandException("More than one inputElements, This is not specified.");
            }

            BeginTransaction("OnPropertiesChangedCommandExcute");
            var inputElement = inputElements.FirstOrDefault();
            if (null == inputElement)
            {
                inputElement = BusinessFactory.CreateInputElements();
                ChangeSetHelper.AddChangeSetRoots(ChangeSetGraph, inputElement);
            }
            // A fresh properties object is created on each run. It is the only entry in the array
            // passed to the helper and to both messages.
            var properties = new List<InputElementProperties>();
            var property = BusinessFactory.CreateInputElementProperties(BusinessObjectName);
            property.SetProperty(PropertyKey, PropertyValue);
            properties.Add(property);
            InputElementsHelper.Add(ChangeSetGraph, inputElement, properties.ToArray());

            // The created message receives the entries as IIdentifiable<string>, while the removed
            // message receives the typed array.
            var transactionContext = new TransactionContext("TextIds.InputElementProperties.Create", new IdentifiableCreatedMessage(this, properties.OfType<IIdentifiable<string>>().ToArray()), new IdentifiableRemovedMessage(this, properties.ToArray()));
            CommitTransaction(transactionContext);
        }
    }
}
