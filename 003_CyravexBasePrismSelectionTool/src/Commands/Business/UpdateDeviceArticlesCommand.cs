/*
 * Runs the inherited UpdateArticles, then the OnArticlesUpdated hook, which is empty here. It then
 * updates Device's write time and returns a result with the ArticlesUpdate transaction context and
 * Device as the only fact.
 */
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class UpdateDeviceArticlesCommand : UpdateArticlesCommand
    {
        public const string ArticlesUpdate = "SGA.ArticlesUpdate";

        protected override string CommandActionContext
        {
            get { return "UpdateDevice.ArticlesByMlfbs"; }
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            UpdateArticles();
            OnArticlesUpdated();

            BusinessCommandHelper.UpdateLastWriteTime(SolutionGraph, Device);

            var transactionContext = new TransactionContext(ArticlesUpdate, null, null);
            return new CommandResult
            {
                TransactionContext = transactionContext,
                Facts = new[] {Device}
            };
        }

        /// <summary>
        /// Left empty, so this command does nothing between updating the articles and updating the
        /// write time.
        /// </summary>
        protected override void OnArticlesUpdated()
        {
        }
    }
}
