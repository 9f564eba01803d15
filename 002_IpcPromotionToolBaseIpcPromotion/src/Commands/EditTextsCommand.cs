/*
 * Saves the translated texts collected in TextList for one language through the text service. This
 * runs inside a change-set transaction whose do and undo messages both report the list as changed.
 */
using System.Collections.Generic;
using Business.ProductDefinition.Extension.Helper;
using Business.ProductDefinition.Extension.Structure;
using Cyravex.Business.Messages;
using Cyravex.Business.ProductDefinition.Helper;
using Cyravex.Business.ProductDefinition.Model.BaseObjects;
using Cyravex.ServiceLocation;
using Cyravex.Transaction;
using IpcPromotionTool.Base.IpcPromotionTool.Services;


namespace IpcPromotionTool.Base.IpcPromotionTool.Commands
{
    public class EditTextsCommand : ChangeSetCommand
    {
        public string Language { get; set; }

        private IList<TranslatedTextElement> _textList;
        /// <summary>
        /// Created empty on first read and never replaced, so callers fill it by adding to the
        /// returned list before Execute.
        /// </summary>
        public IList<TranslatedTextElement> TextList
        {
            get { return _textList ?? (_textList = new List<TranslatedTextElement>()); }
        }
        
        public override void Execute(object parameter)
        {
            BeginTransaction("OnEditTextsExecute");

            var textService = ServiceLocator.Current.GetInstance<ITextService>();
            // An empty list is still passed to the service and the transaction is still committed.
            textService.SaveChangedTexts(TextList, Language);
            var context = new TransactionContext("TextIds.Texts.Change", new IdentifiableChangedMessage(this, TextList), new IdentifiableChangedMessage(this, TextList));

            CommitTransaction(context);
        }
    }
}
