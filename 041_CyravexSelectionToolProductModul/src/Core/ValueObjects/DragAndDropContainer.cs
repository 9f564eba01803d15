using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core.ValueObjects
{
    /// <summary>
    /// Container that holds all necessary data for drag and drop events.
    /// 
    /// If not used set unused property to an empty list. The view models can then only
    /// rely on the relevant informations.
    /// </summary>
    public class DragAndDropContainer
    {
        /// <summary>
        /// Both collections start empty and their setters turn null into an empty list, so readers
        /// never see null.
        /// </summary>
        private IEnumerable<CatalogItem> _catalogItems = new List<CatalogItem>();
        private IEnumerable<Article> _existingArticles = new List<Article>();

        public DragAndDropContainer(DragAndDropSource source)
        {
            Source = source;
        }

        /// <summary>
        /// Articles or devices that are dragged from the catalog.
        /// </summary>
        public IEnumerable<CatalogItem> CatalogItems
        {
            get { return _catalogItems; }
            set { _catalogItems = value ?? new List<CatalogItem>(); }
        }

        /// <summary>
        /// Articles that are already added (e.g. that are dragged in the
        /// accessory list).
        /// </summary>
        public IEnumerable<Article> ExistingArticles
        {
            get { return _existingArticles; }
            set { _existingArticles = value ?? new List<Article>(); }
        }

        /// <summary>
        /// View model that is source of the drag event.
        /// </summary>
        public DragAndDropSource Source { get; private set; }
    }
}
