/*
 * Changes an article's Mlfb along with its properties. The inherited set and remove steps run
 * first, then the new Mlfb is written onto the article. The IPC service then updates the article's
 * network interfaces, and the write time is updated. The result carries both the identifiable and
 * its device as facts. Parameter checks combine the base checks with a non-null Mlfb.
 */
using System;

using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class UpdateConfiguredIpcMlfbCommand : UpdateIdentifiablePropertiesCommand
    {
        private const string UpdateConfiguredIpcMlfb = "SGA.UpdateConfiguredIpcMlfbCommand";

        IIpcService _ipcService;

        /// <summary>
        /// Each access casts Identifiable again. It throws NullReferenceException, not
        /// CommandException, when Identifiable is null or is not an Article.
        /// </summary>
        Article Article
        {
            get
            {
                var article = Identifiable as Article;
                if (article == null)
                {
                    throw new NullReferenceException("article");
                }

                return article;
            }
        }

        protected override string CommandActionContext
        {
            get { return "Update.ConfiguredIpcMlfbProperties"; }
        }

        IIpcService IpcService
        {
            get { return _ipcService ?? (_ipcService = ServiceLocator.GetInstance<IIpcService>()); }
        }

        public string Mlfb { get; set; }

        public IXGraph ProductDefinitionGraph { get; set; }

        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        protected override bool CheckExecuteParameter()
        {
            // The base result can be ignored here: in the shown code the base either returns true
            // or throws for a missing Identifiable, PropertiesToSet or PropertiesToRemove.
            base.CheckExecuteParameter();

            // Only null is rejected; an empty string is accepted as an Mlfb.
            if (Mlfb == null)
            {
                throw new CommandException("Mlfb not set as command property");
            }

            return true;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            AddProperties();
            RemoveProperties();

            // The Mlfb is assigned before UpdateNetworkInterfaces, so the service receives an
            // article that already carries the new value.
            UpdateConfiguredMlfb();
            IpcService.UpdateNetworkInterfaces(SolutionGraph, Article);

            BusinessCommandHelper.UpdateLastWriteTime(SolutionGraph, Identifiable);

            var transactionContext = new TransactionContext(UpdateConfiguredIpcMlfb, null, null);
            return new CommandResult
            {
                TransactionContext = transactionContext,
                Facts = new Identifiable[]{Identifiable, SolutionGraph.GetDevice(Identifiable)},
            };
        }

        private void UpdateConfiguredMlfb()
        {
            Article.Mlfb = Mlfb;
        }
    }
}
