/*
 * Holds one named group of mall article view models for binding; assigning a new MallArticles list
 * raises a change notification, while GroupName is a plain property that notifies nothing when
 * changed.
 */
using System.Collections.Generic;
using Cyravex.Windows.Prism;

namespace Cyravex.Talnedor.Product.MallProductsConfigurator.ViewModels
{
    public class GroupedArticlesViewModel : ViewModelBase
    {
        private List<MallProductArticleViewModel> _mallArticles;

        public GroupedArticlesViewModel(string groupName, List<MallProductArticleViewModel> mallArticles)
        {
            GroupName = groupName;
            MallArticles = mallArticles;
        }

        public List<MallProductArticleViewModel> MallArticles
        {
            get
            {
                return _mallArticles;
            }
            set
            {
                _mallArticles = value;
                RaisePropertyChanged(() => MallArticles);
            }
        }

        public string GroupName { get; set; }
    }
}
