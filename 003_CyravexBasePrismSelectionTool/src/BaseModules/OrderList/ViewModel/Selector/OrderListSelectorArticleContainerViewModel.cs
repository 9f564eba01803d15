/*
 * A selector tree node for an article container. It has no children, its article count is taken
 * once at construction, and its order flag is written directly onto the container; it keeps the
 * base sort priority 9.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.ViewModel.Selector
{
    internal class OrderListSelectorArticleContainerViewModel : OrderListSelectorItemViewModel
    {
#pragma warning disable 1591 // Suppress missing xmldoc in ReSharper

        #region Fields
        private readonly int _articleCount;
        #endregion Fields

        #region Constructors & Destructors
        public OrderListSelectorArticleContainerViewModel(ArticleContainer articleContainer, OrderListModel orderListModel) : base(articleContainer, orderListModel)
        {
            // Counted only here, so later changes to the container's articles do not update
            // ArticleCount.
            _articleCount = ArticleContainerHelper.GetArticles<Article>(OrderListModel.SolutionGraph, ArticleContainer, false).Count();
        }
        #endregion Constructors & Destructors
        public ArticleContainer ArticleContainer => (ArticleContainer)Item;
        #region Properties
        public override int ArticleCount => _articleCount;
        /// <summary>
        /// Read live from the container, so the base IsSelected getter reflects the current flag.
        /// </summary>
        public override bool IsOrder => ArticleContainer.IsOrder;

        /// <summary>
        /// The display name is the localized text looked up by the container's type, not the item's
        /// name.
        /// </summary>
        public override string Name => OrderListModel.LocaleText.GetText(ArticleContainer.ContainerType);
        #endregion Properties

        #region Methods

        #region Protected Methods

        protected override IEnumerable<OrderListSelectorItemViewModel> GetChildren()
        {
            yield break;
        }

        /// <summary>
        /// Sets IsOrder directly on the container, while the device node uses an
        /// UpdatePropertyCommand. The comparison avoids assigning a value that has not changed.
        /// </summary>
        protected override void OnSelectionChanged(bool value)
        {
            if (ArticleContainer.IsOrder != value)
                ArticleContainer.IsOrder = value;
        }
        #endregion Protected Methods

        #endregion Methods

#pragma warning restore 1591 // Suppress missing xmldoc in ReSharper
    }
}
