/*
 * Replaces the articles of a device with ones built from imported data. The imported save data,
 * completion flag and KMAT are first stored on the device, and all articles previously found on it
 * are removed. Each entry with a non-empty full MLFB then becomes an article: the first becomes a
 * module and the rest become accessories. The module goes into slot 0 of a new rack at index 0,
 * and the accessories are attached to the module. Every new article gets network interfaces and
 * ports. A transaction context pairing created and removed messages is returned with the device as
 * the only fact, and user input rows are copied onto each article as row dictionaries.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.ArticleProperties.Values;
using Cyravex.Collections.Generic;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class CreateOrUpdateMallProductsArticleCommand : BusinessCommand
    {
        /// <summary>
        /// Transaction context name handed to the TransactionContext built at the end of
        /// ExecuteInternal.
        /// </summary>
        protected const string ArticlesCreate = "SGA.ArticlesCreate";

        protected override string CommandActionContext
        {
            get { return "CreateOrUpdate.DtArticle"; }
        }

        public Device CurrentDevice { get; set; }
        public IEnumerable<DtMlfb> ExtractedMlfbs { get; set; }
        public string ExtractedSaveData { get; set; }
        public bool IsCompleted { get; set; }
        public string Kmat { get; set; } //KMAT
        public int Number { get; set; }

        /// <summary>
        /// Nothing runs after the transaction for this command.
        /// </summary>
        protected override void ActionAfterTransactionContextAction()
        {
        }

        /// <summary>
        /// A null article is a no-op and null inputs count as empty; e.g. inputs (ERow,"A","x") and
        /// (C,"B","y") give the article ERow {A:x} and CRow {B:y}, while any other row type is
        /// logged and skipped.
        /// </summary>
        protected void AddEcRowInformation(Article article, IEnumerable<DtUserInput> userInputs)
        {
            if (null == article)
            {
                return;
            }

            var userInputsList = userInputs != null ? userInputs.ToList() : null;
            if (userInputsList == null)
            {
                userInputsList = new List<DtUserInput>();
            }

            foreach (var item in userInputsList)
            {
                string fieldName;

                switch (item.RowType)
                {
                    case RowTypes.ERow:
                    case RowTypes.E:
                        fieldName = "ERow";
                        break;

                    case RowTypes.CRow:
                    case RowTypes.C:
                        fieldName = "CRow";
                        break;

                    default:
                        Logger.Warning(string.Format("invalid format of 'DtUserInput':\r\nData: {0}", item), this);
                        continue;
                }

                // An existing row dictionary on the article is extended; otherwise a fresh one is
                // created and then stored.
                var rowInfo = article.GetProperty(fieldName) as ScalarTypeDictionary<string, object> ??
                              new ScalarTypeDictionary<string, object>();
                rowInfo.Add(item.KagName, item.UserText);
                article.SetProperty(fieldName, rowInfo, false);
            }
        }

        /// <summary>
        /// Always enabled; the device check happens in CheckExecuteParameter.
        /// </summary>
        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        protected override bool CheckExecuteParameter()
        {
            if (null == CurrentDevice)
            {
                throw new CommandException("device not set as command property");
            }

            return true;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            // At least one entry must have a non-empty full MLFB, since only such entries become
            // articles below.
            if (!ExtractedMlfbs.Any(dtMlfb => !string.IsNullOrEmpty(dtMlfb.GetFullMlfb())))
            {
                throw new CommandException("no article with a full MLFB in the imported data");
            }

            // save imported data to device
            CurrentDevice.SetProperty(DevicePropertyKeys.DtSavedData, ExtractedSaveData, true);
            CurrentDevice.SetProperty(DevicePropertyKeys.IsDtCompleted, IsCompleted, true);
            CurrentDevice.SetProperty(DevicePropertyKeys.Kmat, Kmat, true);

            // remove previously created articles
            var oldArticles = DeviceHelper.GetArticles<Article>(SolutionGraph, CurrentDevice, false);
            // Old articles go before new ones are added, so the device ends with only the imported
            // set.
            SolutionGraph.Remove(oldArticles);

            // Counts created articles only, because skipped entries do not increment it; e.g.
            // MLFBs ["", "A", "B"] make A the module and B an accessory.
            var numberOfSlot = 0;
            var articlesToAdd = new List<Article>();

            // create and set articles
            foreach (var dtMlfb in ExtractedMlfbs)
            {
                var fullMlfb = dtMlfb.GetFullMlfb();

                if (string.IsNullOrEmpty(fullMlfb))
                {
                    continue;
                }

                var article = numberOfSlot == 0
                    ? SolutionFactory.CreateModule(fullMlfb)
                    : (Article) SolutionFactory.CreateAccessory(fullMlfb);
                // Order flag comes from the device, quantity from the imported entry.
                article.IsOrder = CurrentDevice.IsOrder;
                article.ProposedOrderQuantity = dtMlfb.Quantity;
                AddEcRowInformation(article, dtMlfb.UserInputs);
                articlesToAdd.Add(article);
                numberOfSlot++;
            }

            var rack = new Rack("Rack");
            DeviceHelper.AddRack(SolutionGraph, CurrentDevice, rack, 0);

            // First() finds the module, as the check at the start ensures at least one entry has a
            // non-empty MLFB.
            var mainArticle = articlesToAdd.OfType<Module>().First();
            var slot = new Slot();
            RackHelper.AddSlot(SolutionGraph, rack, 0, slot);
            SlotHelper.AddArticle(SolutionGraph, slot, mainArticle);

            // Accessories hang off the main module, not off a slot of their own.
            foreach (var accessory in articlesToAdd.OfType<Accessory>())
            {
                ArticleHelper.AddAccessory(SolutionGraph, mainArticle, accessory);
            }

            // Runs for the module and every accessory.
            articlesToAdd.ForEach(article => SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(article, SolutionGraph, ProductService));
            
            // transaction
            var articlesCreatedTriggerMessage = new ArticleCreatedMessage(this, articlesToAdd);
            // Both messages carry the same article list and form the created/removed pair of the
            // transaction.
            var articlesRemovetTriggerMessage = new ArticleRemovedMessage(this, articlesToAdd);

            var transactionContext = new TransactionContext(ArticlesCreate, articlesCreatedTriggerMessage,
                articlesRemovetTriggerMessage);

            // The device is the only fact, even though many articles changed.
            return new CommandResult {TransactionContext = transactionContext, Facts = new[] {CurrentDevice}};
        }
    }
}
