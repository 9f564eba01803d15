/*
 * Adds an article, identified by its order-number string, to a device and then opens the
 * configurator for that device. The work goes through a device modifier that DeviceFactoryService
 * returns for the solution graph and target device. The two-argument constructor resolves it at
 * once; the parameterless constructor needs a later SetFactory call once TargetDevice is set.
 * CanExecuteInternal and ExecuteInternal both depend on that modifier. ExecuteInternal returns the
 * device as the fact, with a transaction context named by the same action id as
 * CommandActionContext.
 */
using Cyravex.Base.Prism.SelectionTool.Commands.Business;
using Cyravex.Base.Prism.SelectionTool.Commands.Helpers;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class AddArticleToDeviceCommand : BusinessCommand
    {
        /// <summary>
        /// Used both as the command's action context and as the name of the transaction context
        /// built in ExecuteInternal.
        /// </summary>
        private const string CreateArticle = "SGA.ArticlesCreate";

        public Device TargetDevice;
        public string ArticleMlfb;

        private IDeviceModifier _factory;

        public AddArticleToDeviceCommand(Device targetDevice, string articleMlfb) : base()
        {
            TargetDevice = targetDevice;
            ArticleMlfb = articleMlfb;
            _factory = DeviceFactoryService.GetDeviceModifier(SolutionGraph, TargetDevice);
        }

        /// <summary>
        /// Leaves the modifier null, so CheckExecuteParameter returns false until TargetDevice is
        /// assigned and SetFactory is called.
        /// </summary>
        public AddArticleToDeviceCommand() : base()
        {
        }

        public void SetFactory()
        {
            _factory = DeviceFactoryService.GetDeviceModifier(SolutionGraph, TargetDevice);
        }

        protected override string CommandActionContext
        {
            get
            {
                return CreateArticle;
            }
        }

        protected override void ActionAfterTransactionContextAction()
        {
            var productApplicationService = ServiceLocator.GetInstance<IProductApplicationService>();
            GoToAppModuleHelper.GoToConfigurator(this, TargetDevice, SolutionGraph, productApplicationService, StateMachineClientBusiness, StateMachineClientApplication);
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            // The && short-circuits, so CanAddArticle is reached only when the modifier exists and
            // the article string is non-empty.
            return CheckExecuteParameter() && _factory.CanAddArticle(ArticleMlfb);
        }

        protected override bool CheckExecuteParameter()
        {
            return null != _factory && !string.IsNullOrEmpty(ArticleMlfb);
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            var newArticle = _factory.AddArticleToAnySlot(ArticleMlfb);
            // No slot could take the article, so an empty result is returned with no facts and no
            // transaction context.
            if (newArticle == null)
            {
                return new CommandResult();
            }

            // Default accessories are added only when the new article sits in a slot of the graph.
            if (null != SolutionGraph.GetSlot(newArticle))
            {
                _factory.AddDefaultAccessories(newArticle);
            }

            BusinessCommandHelper.UpdateLastWriteTime(SolutionGraph, TargetDevice);
            // The context carries both a created message and a removed message for the same new
            // article.
            var transactionContext = new TransactionContext(CreateArticle, new ArticleCreatedMessage(this, newArticle), new ArticleRemovedMessage(this, newArticle));
            return new CommandResult { Facts = new[] { TargetDevice }, TransactionContext = transactionContext };
        }
    }
}
