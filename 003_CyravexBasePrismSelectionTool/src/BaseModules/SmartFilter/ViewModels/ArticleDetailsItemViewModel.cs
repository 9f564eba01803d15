/*
 * Wraps one article identifier as a selectable row in the filtered-article list.
 * SmartFilterViewModel sets IsSelected so that at most one row is selected. Text asks the product
 * service for localized article text on every read, through the shared SmartFilterCore.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Microsoft.Practices.Prism.Commands;
using Cyravex.Base.Prism.SelectionTool.BaseModules.SmartFilter.Models;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Windows.Prism;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.SmartFilter.ViewModels
{
    public class ArticleDetailsItemViewModel : ViewModelBase
    {
        #region Fields

        private bool _isSelected;

        #endregion

        #region Ctor

        public ArticleDetailsItemViewModel(string mlfb, SmartFilterCore core)
        {
            Core = core;

            Article = new Article(mlfb);

            // The click command only writes a log entry; selection is driven separately through
            // SmartFilterViewModel's SelectArticleCommand.
            LeftMouseClickCommand = new DelegateCommand(OnClicked);
        }

        private void OnClicked()
        {
            Core.Logger.Info("On clicked", this);
        }

        #endregion

        #region Properties

        public Article Article { get; private set; }

        private SmartFilterCore Core { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // The equality guard prevents a change notification when the same value is
                // assigned again.
                if (value.Equals(_isSelected)) return;
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        public string Mlfb { get { return null != Article ? Article.Mlfb : string.Empty; } }

        /// <summary>
        /// Text is not cached, so each binding read calls GetArticleText with the current culture.
        /// Once Dispose has cleared Article, both Mlfb and Text return an empty string.
        /// </summary>
        public string Text { get { return null != Article ? Core.ProductService.GetArticleText(Article.Mlfb, Core.LocaleAppComponent.CurrentCulture, null) : string.Empty; } }

        #endregion

        #region Overrides

        public override void Dispose()
        {
            base.Dispose();

            // Clearing Article after base disposal makes Mlfb and Text take their empty-string
            // branches from then on.
            Article = null;
        }
        #endregion


        public DelegateCommand LeftMouseClickCommand { get; set; }



        public IEnumerable<ArticleDetailsItemViewModel> FilteredArticles { get { return new List<ArticleDetailsItemViewModel>(); } }
    }
}
