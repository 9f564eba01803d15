namespace Cyravex.Base.Prism.SelectionTool.Commands.Business
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Exceptions;

    using Cyravex.Base.Prism.SelectionTool.Commands.Business.ValueObjects;
    using Cyravex.Business.Services;
    using Cyravex.Business.SelectionTool.Messages;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Business.SelectionTool.Services;
    using Cyravex.Messaging;
    using Cyravex.Transaction;

    /// <summary>
    /// Create a module command.
    /// </summary>
    /// <seealso cref="Cyravex.Base.Prism.SelectionTool.Commands.Business.BusinessCommand"/>
    public class CreateModuleCommand : BusinessCommand
    {
        #region Constants and Fields

        /// <summary>
        /// The create module action context
        /// </summary>
        private const string ModuleCreate = "SGA.ModuleCreate";

        /// <summary>
        /// The article meta infos
        /// </summary>
        private IList<ArticleMetaInfo> _articleMetaInfos;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the article meta infos.
        /// </summary>
        /// <value>The article meta infos.</value>
        public IList<ArticleMetaInfo> ArticleMetaInfos
        {
            get
            {
                // The list is created on first read and is never null afterwards, so callers add
                // to it rather than assign it.
                return this._articleMetaInfos ?? (this._articleMetaInfos = new List<ArticleMetaInfo>());
            }
        }

        /// <summary>
        /// Gets the action context.
        /// </summary>
        /// <value>
        /// The action context.
        /// </value>
        protected override string CommandActionContext => ModuleCreate;

        /// <summary>
        /// Gets or sets the slot.
        /// </summary>
        /// <value>The slot.</value>
        public Slot Slot { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Action after the transaction context
        /// </summary>
        protected override void ActionAfterTransactionContextAction()
        {
        }

        /// <summary>
        /// Determines whether this instance can execute internal the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        /// Determine whether the command can execute.
        /// </returns>
        protected override bool CanExecuteInternal(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Checks the execute parameter.
        /// </summary>
        /// <returns>
        /// Check command relevant parameters.
        /// </returns>
        protected override bool CheckExecuteParameter()
        {
            if (null == this.Slot)
            {
                throw new CommandException("slot not set as command property");
            }

            // This check never fires because the getter always returns a list; an empty list is
            // accepted and creates no modules.
            if (this.ArticleMetaInfos == null)
            {
                throw new CommandException("ArticleMetaInfos not set as command property");
            }

            // Execution looks the device up again by this parent link, so a slot outside a device
            // must fail here and not later.
            if (null == this.SolutionGraph.GetParent<Device>(this.Slot))
            {
                throw new CommandException("Device for Slot not found");
            }

            return true;
        }

        /// <summary>
        /// Creates modules.
        /// </summary>
        /// <param name="info">The <see cref="ArticleMetaInfo" />.</param>
        /// <returns>The related <see cref="Article"/>s.</returns>
        private IEnumerable<Article> CreateModules(ArticleMetaInfo info)
        {
            // One meta info can produce several articles, for example a multiplier of 3 gives up
            // to three; null entries are dropped.
            return this.Slot
                       .CreateArticlesToSlot(
                           this.ProductService,
                           this.SolutionGraph,
                           info.Mlfb,
                           info.Properties,
                           info.Accessories,
                           info.Multiplier)
                       .Where(item => null != item);
        }

        /// <summary>
        /// Executes the internal command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        /// The execution result of the command.
        /// </returns>
        protected override CommandResult ExecuteInternal(object parameter)
        {
            var device = this.SolutionGraph.GetParent<Device>(this.Slot);
            // This must run before the modules are created because it changes the properties that
            // are passed to creation.
            this.SetGeneratedByMultiplierProperty(device.DeviceTypeId);

            // Only created articles that are modules are reported; other article kinds still go
            // into the slot but are not in the messages.
            var modules = ArticleMetaInfos.SelectMany(this.CreateModules).OfType<Module>().ToList();

            var createdMessage = new ModuleCreatedMessage(this, modules);
            // The removed message holds the same list as the created one so that undo removes
            // exactly the modules this run added.
            var removedMessage = new ModuleRemovedMessage(this, modules);

            var context = new TransactionContext(ModuleCreate, createdMessage, removedMessage);

            return new CommandResult { Facts = new[] { device }, TransactionContext = context };
        }

        /// <summary>
        /// Sets the generated by multiplier property.
        /// </summary>
        /// <param name="deviceTypeId">The device type identifier.</param>
        private void SetGeneratedByMultiplierProperty(string deviceTypeId)
        {
            // The flag is read from the device type and defaults to false when the product data
            // does not define it.
            var isActivated = this.ProductService.GetPropertyValueById(deviceTypeId, "EditArticlesGeneratedByMultiplier", false)
                                  .AsBool();
            foreach (var articleMetaInfo in this.ArticleMetaInfos)
            {
                if (isActivated && articleMetaInfo.Multiplier > 1)
                {
                    // Dictionary Add throws if the key is already there, so running the command
                    // again on the same meta infos fails.
                    articleMetaInfo.Properties.Add("GeneratedByMultiplier", true);
                }
            }
        }

        #endregion
    }
}
