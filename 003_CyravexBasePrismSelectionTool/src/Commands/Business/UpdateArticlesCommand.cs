/*
 * Abstract command that rebuilds a device's articles from Mlfb/count pairs, lets the subclass
 * react through OnArticlesUpdated, stamps the device's last write time and returns the device as
 * the single fact under the "SGA.ArticlesCreate" transaction context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Base.Prism.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Messaging;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public abstract class UpdateArticlesCommand : BusinessCommand
    {
        public const string ArticlesCreate = "SGA.ArticlesCreate";

        protected override string CommandActionContext => "Create.ArticlesByMlfbs";
        public Device Device { get; set; }
        public IEnumerable<Tuple<string, int>> Mlfbs { get; set; }
        public IEnumerable<string> MlfbsToKeep { get; set; }

        protected abstract void OnArticlesUpdated();

        protected override void ActionAfterTransactionContextAction()
        {
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Missing inputs throw a CommandException instead of returning false; MlfbsToKeep is
        /// optional and is not checked.
        /// </summary>
        protected override bool CheckExecuteParameter()
        {
            if (null == Device)
                throw new CommandException("Device not set as command property");

            if (Mlfbs == null)
                throw new CommandException("mlfbs is null.");
            
            return true;
        }

        /// <summary>
        /// Articles are updated before OnArticlesUpdated, so the subclass sees the new article set;
        /// the write time is stamped last.
        /// </summary>
        protected override CommandResult ExecuteInternal(object parameter)
        {
            UpdateArticles();
            OnArticlesUpdated();
            BusinessCommandHelper.UpdateLastWriteTime(SolutionGraph, Device);
            var transactionContext = new TransactionContext(ArticlesCreate);
            return new CommandResult
            {
                TransactionContext = transactionContext,
                Facts = new[] { Device },
            };
        }

        protected void UpdateArticles()
        {
            // Each pair is expanded into repeated Mlfbs, and negative counts are clamped to zero:
            // ("A",2),("B",-1) gives "A","A".
            var mlfbList = Mlfbs.SelectMany(tuple => Enumerable.Repeat(tuple.Item1, Math.Max(0, tuple.Item2)));
            // A null MlfbsToKeep is passed on as an empty sequence.
            var mlfbsToKeep = MlfbsToKeep ?? Enumerable.Empty<string>();
            UpdateArticlesHelper.UpdateArticles(SolutionGraph, ProductService, Device, mlfbList, mlfbsToKeep);
        }
    }
}
