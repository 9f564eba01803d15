/*
 * Moves an article to a new target in the solution graph. Replug first deletes accessories that
 * are plugged into the article, then unplugs the article. It then plugs the article into a device,
 * into a module (accessories only) or into a slot, and a slot is emptied first. The execution
 * updates the write time of the article's device and wraps one IdentifiablePluggedMessage, passed
 * twice, in the transaction context. Missing inputs throw, while articles in the "PseudoArticle"
 * group only make the parameter check return false.
 */
using System.Linq;

using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Messaging;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class ReplugArticleCommand : BusinessCommand
    {
        private const string ArticlePlug = "SGA.ArticlePlug";

        public Article Article { get; set; }

        protected override string CommandActionContext
        {
            get { return "Replug.Identifiable"; }
        }

        public IIdentifiable<string> Target { get; set; }

        protected override void ActionAfterTransactionContextAction()
        {
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        /// <summary>
        /// The two null cases throw a CommandException. A pseudo article is refused by returning
        /// false instead, so it does not raise an error.
        /// </summary>
        protected override bool CheckExecuteParameter()
        {
            if (Article == null)
            {
                throw new CommandException("Article is null");
            }

            if (Target == null)
            {
                throw new CommandException("Target is null");
            }

            if (ProductService.IsMemberOfArticleGroup(Article.Mlfb, "PseudoArticle"))
            {
                return false;
            }

            return true;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            Replug(Target, Article);

            // The device is looked up after Replug, so it is the device for the article's new
            // position and not the one it left.
            var device = SolutionGraph.GetDevice(Article);

            BusinessCommandHelper.UpdateLastWriteTime(SolutionGraph, device);

            var identifiablePluggedMessage = new IdentifiablePluggedMessage(this, Article, Target);

            var transactionContext = new TransactionContext(ArticlePlug, identifiablePluggedMessage, identifiablePluggedMessage);

            return new CommandResult{TransactionContext = transactionContext, Facts = new[] {device}};
        }

        private void RemovePluggedAccessories()
        {
            // ToList takes a snapshot of the accessories first, so SolutionGraph.Remove inside the
            // loop does not change a sequence that is still being enumerated.
            var accessoriesToRemove = SolutionGraph.GetAccessories(Article).ToList();
            foreach (var accessory in accessoriesToRemove)
            {
                var accessorySlot = SolutionGraph.GetSlot(accessory);
                // An accessory is removed only if its own slot targets that same accessory. An
                // accessory with no slot (null through ?.) or whose slot targets something else is
                // skipped.
                var articlePluggedInSlot = accessorySlot?.Target as Accessory;
                if (articlePluggedInSlot != accessory)
                {
                    continue;
                }

                SolutionGraph.Remove(accessory);
            }
        }
        
        /// <summary>
        /// The order is: clean up accessories, unplug, then choose a plug method by target type,
        /// with Device checked first. A Module target paired with an article that is not an
        /// Accessory fails the Module and Slot tests and reaches the exception after the unplug has
        /// already run.
        /// </summary>
        private void Replug(IIdentifiable<string> target, Article article)
        {
            RemovePluggedAccessories();

            SolutionGraph.UnPlug(Article);

            if (target is Device)
            {
                SolutionGraph.Plug(target as Device, article);
            }
            else if (target is Module && article is Accessory)
            {
                SolutionGraph.Plug(target as Module, article as Accessory);
            }
            else if (target is Slot)
            {
                var slot = target as Slot;

                // Articles already in the slot are removed from the graph, not just unplugged, so
                // afterwards the slot holds only the replugged article.
                var pluggedArticles = SlotHelper.GetArticles(SolutionGraph, slot, false, false);
                SolutionGraph.Remove(pluggedArticles);

                SolutionGraph.Plug(slot, article);
            }
            else
            {
                throw new CommandException("no valid plug method for target");
            }
        }
    }
}
