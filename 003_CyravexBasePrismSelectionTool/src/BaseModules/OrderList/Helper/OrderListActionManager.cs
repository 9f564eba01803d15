using System;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.OrderList.Helper
{
    /// <summary>
    /// Provides several special craft order list events.
    /// </summary>
    public static class OrderListActionManager
    {
        /// <summary>
        /// Fires when an order item count was changed.
        /// </summary>
        public static event Action<object, int, int> ArticleCountChanged;

        /// <summary>
        /// Raises the <see cref="ArticleCountChanged"/> event.
        /// </summary>
        /// <param name="articleObject">The <see cref="Object"/> for which the article count has changed.</param>
        /// <param name="oldCount">The old article count.</param>
        /// <param name="newCount">The new article count.</param>
        public static void RaiseArticleCountChanged(object articleObject, int oldCount, int newCount)
        {
            // The arguments are the changed item, then the old count, then the new count.
            ArticleCountChanged?.Invoke(articleObject, oldCount, newCount);
        }
    }
}
