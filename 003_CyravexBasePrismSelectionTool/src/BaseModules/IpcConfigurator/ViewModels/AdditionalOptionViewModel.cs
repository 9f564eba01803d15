/*
 * Extends an option view model with an article count and a parent description, each raising a
 * property change notification only when its value actually changes. Changing the count also fires
 * ArticleCountChanged, passing this instance so that one listener can tell several options apart.
 */
using System;
using Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ValueObjects;
using Cyravex.Business.ProductDefinition.Model.Structure;

namespace Cyravex.Base.Prism.SelectionTool.BaseModules.IpcConfigurator.ViewModels
{
    public class AdditionalOptionViewModel : IpcOptionViewModel
    {
        private int _articleCount;
        private string _parentDescription;

        public AdditionalOptionViewModel(IpcConfiguratorMetaInfos ipcMetaInfos, OptionListValue option, OptionList parentOption) :
            base(ipcMetaInfos, option, parentOption)
        {
        }

        public int ArticleCount
        {
            get { return _articleCount; }
            set
            {
                // Assigning the current value returns early, so neither ArticleCountChanged nor
                // the property notification fires.
                if (value == _articleCount)
                    return;
                _articleCount = value;
                // Event subscribers run before the ArticleCount property notification is raised.
                OnArticleCountChanged();
                RaisePropertyChanged(() => ArticleCount);
            }
        }
        public int MaxArticleCount
        {
            // Fixed at 10 for every instance; the ArticleCount setter does not read it.
            get { return 10; }            
        }
        public string ParentDescription 
        {
            get { return _parentDescription; }
            set            
            {
                if (value == _parentDescription)
                    return;
                _parentDescription = value;                
                RaisePropertyChanged(() => ParentDescription);
            }
        }

        public event Action<AdditionalOptionViewModel> ArticleCountChanged;

        protected virtual void OnArticleCountChanged()
        {
            // Copying to a local keeps the null check and the call on the same delegate, even if a
            // handler unsubscribes in between.
            var handler = ArticleCountChanged;
            if (handler != null)
                handler(this);
        }

    }
}
