#region using

using System.Collections.ObjectModel;
using Cyravex.Windows.Prism;

#endregion

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.Compare.ViewModels
{
    /// <summary>
    /// UI model that represents a comparable product group
    /// </summary>
    internal class ProductGroupViewModel : ViewModelBase
    {


        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ProductGroupViewModel"/> class.
        /// </summary>
        public ProductGroupViewModel(string groupId, int number)
        {
            this.GroupId = groupId;
            // The collection is created empty here and the setter is private, so callers fill it
            // in place and bindings keep the same instance.
            this.Articles = new ObservableCollection<ArticleViewModel>();
            // Number tells groups apart when one service returns several groups, so it is taken as
            // given and not checked for uniqueness.
            this.Number = number;
        }
        #endregion // constructor
        #region Properties
        /// <summary>
        /// List of articles that are automatically created for the product group
        /// </summary>
        public ObservableCollection<ArticleViewModel> Articles { get; private set; }

        /// <summary>
        /// The id of the product group
        /// </summary>
        public string GroupId { get; private set; }

        /// <summary>
        /// The number of the group to identify the group if the services has more than one group
        /// </summary>
        public int Number { get; private set; }
        #endregion // Properties

    }
}
