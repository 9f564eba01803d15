/*
 * Creates articles, each with its accessories, under Device from the ArticleMetaInfo entries in
 * Articles. Each entry makes Multiplier copies. Each copy takes the device's IsOrder flag and gets
 * its network interfaces and ports set. CheckExecuteParameter throws CommandException instead of
 * returning false when the inputs are invalid. The transaction carries an ArticleCreatedMessage,
 * and its rollback message reports the same articles as removed. Only the device is returned as a
 * fact.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.Commands.Exceptions;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Transaction;

namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    public class CreateArticlesToDeviceCommand : BusinessCommand
    {
        /// <summary>
        /// This names the TransactionContext, while CommandActionContext returns a different
        /// string.
        /// </summary>
        private const string ModuleCreate = "SGA.ArticlesCreate";
        private IList<ArticleMetaInfo> _articleMetaInfos;

        /// <summary>
        /// The list is created on first read, so callers fill it by adding entries rather than
        /// assigning a new list.
        /// </summary>
        public IList<ArticleMetaInfo> Articles
        {
            get { return _articleMetaInfos ?? (_articleMetaInfos = new List<ArticleMetaInfo>()); }
        }

        protected override string CommandActionContext
        {
            get { return "Create.ArticlesToDevice"; }
        }

        public Device Device { get; set; }

        protected override void ActionAfterTransactionContextAction()
        {
        }

        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        protected override bool CheckExecuteParameter()
        {
            if (null == Device)
            {
                throw new CommandException("Device not set as command property");
            }
            // The list must not be empty. Every entry needs Multiplier ≥ 1, a non-empty Mlfb, and
            // non-null Properties and Accessories.
            if (!Articles.Any() || Articles.Any(a => a.Multiplier < 1 || string.IsNullOrEmpty(a.Mlfb) || a.Properties == null || a.Accessories == null))
            {
                throw new CommandException("Articles not set as command property");
            }
            return true;
        }

        /// <summary>
        /// Each copy gets its own new accessories. Example: Multiplier 2 with Accessories [A, B]
        /// gives 2 articles and 4 accessories. The device's last write time is updated once for
        /// each entry, not once per article.
        /// </summary>
        private IEnumerable<Article> CreateArticlesToDevice(ArticleMetaInfo metaInfo)
        {
            var articles = new List<Article>();
            for (int i = 0; i < metaInfo.Multiplier; i++)
            {
                var article = SolutionProductHelper.CreateArticle(metaInfo.Mlfb, ProductService, Device.DeviceTypeId);
                DeviceHelper.AddArticle(SolutionGraph, Device, article);
                article.IsOrder = Device.IsOrder;

                SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(article, SolutionGraph, ProductService);

                foreach (var accessoryMlfb in metaInfo.Accessories)
                {
                    var accessory = SolutionFactory.CreateAccessory(accessoryMlfb);
                    ArticleHelper.AddAccessory(SolutionGraph, article, accessory);
                    accessory.IsOrder = Device.IsOrder;

                    SolutionProductHelper.SetNetworkInterfacesAndPortsToArticle(accessory, SolutionGraph, ProductService);
                }

                articles.Add(article);
            }

            BusinessCommandHelper.UpdateLastWriteTime(SolutionGraph, Device);
            
            return articles;
        }

        protected override CommandResult ExecuteInternal(object parameter)
        {
            // ToList runs the creation once. Both messages then share the same article list.
            var articles = Articles.SelectMany(CreateArticlesToDevice).ToList();

            var message = new ArticleCreatedMessage(this, articles);
            var rollbackMesssage = new ArticleRemovedMessage(this, articles);

            var transactionContext = new TransactionContext(ModuleCreate, message, rollbackMesssage);
            var commandResult = new CommandResult {TransactionContext = transactionContext};
            commandResult.Facts = new[] {Device};
            return commandResult;
        }
    }
}
