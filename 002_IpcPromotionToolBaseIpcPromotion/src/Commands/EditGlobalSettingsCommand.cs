/*
 * Writes one key/value pair into the change set's global settings root. If that root does not yet
 * exist, it is created inside the same transaction. The text id picks a create or a change context
 * depending on whether the root was found.
 */
using Business.ProductDefinition.Extension.Factories;
using Business.ProductDefinition.Extension.Helper;
using Business.ProductDefinition.Extension.Messages;
using Business.ProductDefinition.Extension.Structure;
using Cyravex.Business.Messages;
using Cyravex.Transaction;
using System.Linq;


namespace IpcPromotionTool.Base.IpcPromotionTool.Commands
{
    public class EditGlobalSettingsCommand : ChangeSetCommand
    {
        public string Key { get; set; }
        public string Value { get; set; }

        public override void Execute(object parameter)
        {
            BeginTransaction("OnEditGlobalSettingsExecute");
            var globalSettings = ChangeSetHelper.GetChangeSetRoots<GlobaleSettings>(ChangeSetGraph).FirstOrDefault();
            // The context name is chosen before the root is created, because afterwards
            // globalSettings is never null.
            var context = null == globalSettings ? "TextIds.GlobalSettings.Create" : "TextIds.GlobalSettings.Change";
            if (null == globalSettings)
            {
                globalSettings = BusinessFactory.CreateGlobaleSettings();
                ChangeSetHelper.AddChangeSetRoots(ChangeSetGraph, globalSettings);
            }
            globalSettings.SetProperty(Key, Value, true);

            var identifiableChangedMessage = new IdentifiableChangedMessage(this, globalSettings);

            // One changed message instance serves as both the do and the undo message.
            var transactionContext = new TransactionContext(context, identifiableChangedMessage, identifiableChangedMessage);

            CommitTransaction(transactionContext);
        }
    }
}
