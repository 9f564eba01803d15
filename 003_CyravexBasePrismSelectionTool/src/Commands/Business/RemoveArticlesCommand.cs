using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    /// <summary>
    /// This command removes one or more articles.
    /// </summary>
    public class RemoveArticlesCommand : BusinessCommand
    {
        #region Member Vars

        /// <summary>
        /// The name of removal transaction command.
        /// </summary>
        private const string ArticlesRemove = "SGA.ArticlesRemove";

        /// <summary>
        /// The _articles
        /// </summary>
        private IList<Article> _articles;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the articles.
        /// </summary>
        /// <value>
        /// The articles.
        /// </value>
        public IList<Article> Articles
        {
            get { return _articles ?? (_articles = new List<Article>()); }
        }

        /// <summary>
        /// Gets the action context of the command.
        /// </summary>
        /// <value>
        /// The action context of the command.
        /// </value>
        protected override string CommandActionContext
        {
            get { return "Remove.Articles"; }
        }
        #endregion

        /// <summary>
        /// Optional: Action will be executed after the complete transaction context 
        /// (including message handling and state change)
        /// </summary>
        protected override void ActionAfterTransactionContextAction()
        { 

        }

        /// <summary>
        /// Determines whether the command can execute
        /// </summary>
        /// <param name="parameter">Optional parameter</param>
        /// <returns>
        ///     <newc>true</newc> if this command can execute; otherwise <newc>false</newc>.
        /// </returns>
        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Perform checks of the parameter passed in into the Execute method.
        /// </summary>
        /// <returns>
        ///   <newc>true</newc> if there are articles to remove; otherwise false.
        /// </returns>
        protected override bool CheckExecuteParameter()
        {
	        return Articles.Any();
        }

        #region ExecuteInternal
        /// <summary>
        /// The internal execution logic.
        /// </summary>
        /// <param name="parameter">The parameter passed in from the Execute method.</param>
        /// <returns>
        /// A result that contains the id of the ETransaction (for Undo/Redo) and a collection of identifiables that
        /// are the result of the command.
        /// </returns>
        protected override CommandResult ExecuteInternal(object parameter)
        {
            // Parents are collected before removal because the articles are no longer linked to
            // them in the graph afterwards.
            var deviceList = new List<Identifiable>();
            foreach (var item in Articles)
            {
                // The device is preferred as the affected parent; the project is only used for
                // articles that have no device.
                var device = SolutionGraph.GetParent<Device>(item);
                if (null != device)
                {
                    deviceList.Add(device);
                }
                else
                {
                    var parentProject = SolutionGraph.GetParent<Project>(item);
                    if (null != parentProject)
                    {
                        deviceList.Add(parentProject);
                    }
                }
            }

	        SolutionGraphHelper.Remove(SolutionGraph, Articles);

            // Several articles can share one parent, so parents are made distinct by Id to report
            // each one once.
            IIdentifiable<string>[] result = deviceList.DistinctBy(item => item.Id).Cast<IIdentifiable<string>>().ToArray();
                      
            TransactionContext transactionContext = new TransactionContext(ArticlesRemove);
            return new CommandResult { TransactionContext = transactionContext, Facts = result };
        }

        #endregion
    }
}
